/*
 * Tests the sale data-access classes against the databases that DbTest prepares, with each test
 * starting from the lookup rows the constructor writes through MainSql. Most tests save a whole
 * bill through SaveBill, which writes one header, two lines and one payment in a single call. They
 * then read the bill back through the header, line and payment classes, checking state flags, bill
 * numbering, inclusive date ranges and reports. Some rows are written straight into the retail
 * tables with OleDbRetailHelp.ExecuteNonQuery to set up cases SaveBill cannot. BillRows counts
 * what is left, to show that a whole-bill save or delete either fully happens or leaves every row
 * as it was.
 */
using System;
using System.Data;
using pos.ClientDataAccess.DABase;
using pos.ClientDataModel;
using Xunit;

namespace pos.ClientDataAccess.Tests
{
    public class SaleTests : DbTest
    {
        /// <summary>
        /// Fixed posting day, so date filters and reports never depend on the clock; the other test
        /// dates are offsets of it, such as two or three days later.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2026, 3, 10);

        /// <summary>
        /// xUnit builds a new instance for every test, so these style, colour, size, payment method
        /// and user rows are in place before each test; the reports later show them, as in
        /// "[M]Medium", "[RD]Red", "Cash" and "[U01]Ana".
        /// </summary>
        public SaleTests()
        {
            MainSql("insert into tc_style(style,style_name,attrib1,unit) values('ST1','Shirt','A1','pcs')");
            MainSql("insert into TDefClr(Clr,ClrName) values('RD','Red')");
            MainSql("insert into TDefSize([Size],SizeName) values('M','Medium')");
            MainSql("insert into tc_payway(payway,describ) values('01','Cash')");
            MainSql("insert into sys_user(user_id,user_name) values('U01','Ana')");
        }

        /// <summary>Saves a bill of two lines and one payment, as a till does; a second line of 1 repeats the first line's key.</summary>
        private static bool SaveBill(string refNo, DateTime postDate, int secondLine = 2)
        {
            // An empty bill number is passed so the set only gives the table shape for NewRow; the
            // same pattern is used for the lines and the payments.
            DataSet main = new td_saledDA().GetDataByRefNo("");
            // The header totals agree with the rows below: line amounts 90 + 60 = 150 and one
            // payment of 150. State 1 is what GetByState("1") and SumQty("where state = 1") select
            // on.
            NewRow(main, "td_saled", "ref_no", refNo, "op_date", postDate.AddHours(10), "post_date", postDate, "store", "S01", "opr", "U01",
                "state", 1, "t_qty", 2, "t_amount", 150.0, "payamount", 150.0);
            DataSet lines = new td_saled_dtDA().GetRetailAddStyleNameData("");
            NewRow(lines, "td_saled_dt", "ref_no", refNo, "line", 1, "sku", "ST1RDM", "style", "ST1", "clr", "RD", "size", "M", "qty", 1, "price", 100.0, "amount", 90.0, "sales", "U01");
            // With the default of 2 the two lines differ only by line number; passing 1 repeats
            // ref_no and line, which makes the line insert fail on its unique constraint.
            NewRow(lines, "td_saled_dt", "ref_no", refNo, "line", secondLine, "sku", "ST1RDM", "style", "ST1", "clr", "RD", "size", "M", "qty", 1, "price", 100.0, "amount", 60.0, "sales", "U01");
            DataSet payments = new td_saled_dt1DA().GetPayWay("");
            NewRow(payments, "td_saled_dt1", "ref_no", refNo, "line", 1, "payway", "01", "paynum", 150.0);
            return new td_saledBillDA().SaveBillData(main, lines, payments);
        }

        /// <summary>
        /// Counts header, line and payment rows for one bill: a full SaveBill gives 1 + 2 + 1 = 4,
        /// and a complete delete gives 0.
        /// </summary>
        private static int BillRows(string refNo)
        {
            return Rows(new td_saledDA().GetDataByRefNo(refNo), "td_saled").Count
                + Rows(new td_saled_dtDA().GetRetailAddStyleNameData(refNo), "td_saled_dt").Count
                + Rows(new td_saled_dt1DA().GetPayWay(refNo), "td_saled_dt1").Count;
        }

        #region Sale headers
        [Fact]
        public void TdSaled_QueriesBillsByDateStateAndNumber_SetsFlagsAndReportsTheDay()
        {
            Assert.True(SaveBill("S0100001", Day));
            td_saledDA da = new td_saledDA();
            Assert.Equal("S0100001", Rows(da.GetDataRefNo(Day, Day, "S01"), "td_saled")[0]["ref_no"]);
            Assert.Equal(Day, Rows(da.GetByState("1"), "td_saled")[0]["post_date"]);
            Assert.Equal(150.0, Rows(da.GetDaySale(Day.ToShortDateString(), "S01"), "td_saled")[0]["t_amount"]);
            // SumQty returns text, so the expected value is built with ToString and uses the same
            // number formatting as the current culture.
            Assert.Equal(150.0.ToString(), da.SumQty("where state = 1"));

            // A newly saved bill is expected to be listed by GetUpData until UpdateFlag marks it.
            // Fresh instances read after each update, so every check goes back to the database.
            Assert.Single(Rows(da.GetUpData(), "td_saled"));
            Assert.True(da.UpdateFlag("S0100001"));
            Assert.Empty(Rows(new td_saledDA().GetUpData(), "td_saled"));
            Assert.True(da.UpdateTransState(1, "S0100001"));
            Assert.Single(Rows(new td_saledDA().GetDataByTransState(1), "td_saled"));
            Assert.True(da.UpdateHdState("S0100001"));
            Assert.Empty(Rows(new td_saledDA().GetHDAllState(), "td_saled"));

            // This extra line of quantity 2 has no header or payment of its own, so the day report
            // must sum 1 + 1 + 2 = 4 line units while still returning one header row.
            OleDbRetailHelp.ExecuteNonQuery("insert into td_saled_dt(ref_no,line,sku,qty,price) values('S0100001',3,'ST1RDM',2,100)", false);
            // The set returned here is passed into GetRetialDataPayWayBydt, which adds the payment
            // table to the same report; the summed quantity comes back as a long.
            td_RetailData report = new td_saledDA().GetRetialDataBydt(new td_RetailData(), Day);
            new td_saledDA().GetRetialDataPayWayBydt(report, Day);
            Assert.Equal(4L, Rows(report, "td_saled")[0]["t_qty"]);
            Assert.Single(Rows(report, "td_saled"));
            Assert.Equal(150.0, Rows(report, "td_saled_dt1")[0]["paynum"]);
        }

        [Fact]
        public void TdSaled_NumbersComeFromRetailParameter2000AndFromBillsOfTheSamePrefix()
        {
            td_saledDA da = new td_saledDA();
            // With no parameter row 2000 the method is expected to return "0", not null or an
            // empty string.
            Assert.Equal("0", da.GetMaxRefNoFromParms());
            OleDbRetailHelp.ExecuteNonQuery("insert into sys_parm(pid,pvalue) values('2000','S0100042')", false);
            Assert.Equal("S0100042", da.GetMaxRefNoFromParms());
            Assert.False(da.IsHasRows("S01", 5));
            Assert.True(SaveBill("S0100007", Day));
            Assert.True(SaveBill("S0200009", Day.AddHours(1)));
            // Only numbers that start with the given prefix count, so the S02 bill is skipped even
            // though its number is higher. An unknown prefix gives an empty string and IsHasRows
            // returns false.
            Assert.Equal("S0100007", da.GetLocalMaxRefNo("S01", 5));
            Assert.Equal("S0200009", Rows(new td_saledDA().GetRecBill(), "td_saled")[0]["ref_no"]);
            Assert.True(da.IsHasRows("S01", 5));
            Assert.False(da.IsHasRows("S03", 5));
            Assert.Equal("", da.GetLocalMaxRefNo("S03", 5));
        }

        [Fact]
        public void DateRanges_IncludeBothEndDaysAndLeaveOutTheDayAfter_InEveryDateFormTheCodeWrites()
        {
            // The bills fall on Day, Day + 2 and Day + 3. A range from Day to last must hold the
            // first two and leave out the third, which lies one day past the end.
            DateTime last = Day.AddDays(2);
            Assert.True(SaveBill("S0100001", Day));
            Assert.True(SaveBill("S0100002", last));
            Assert.True(SaveBill("S0100003", last.AddDays(1)));
            Assert.Equal(2, Rows(new td_saledDA().GetDataRefNo(Day, last, "S01"), "td_saled").Count);
            Assert.Equal("S0100002", Rows(new td_saledDA().GetBillDataToMart(last), "td_saled")[0]["ref_no"]);
            Assert.Single(Rows(new td_saledDA().GetBillDataToMart(last), "td_saled"));
            // 300 is two bills in range times the single 150 payment each; this method takes dates
            // as "yyyy-MM-dd" text.
            Assert.Equal(300.0, Rows(new td_saled_dt1DA().GetPayWayAmount(Day.ToString("yyyy-MM-dd"), last.ToString("yyyy-MM-dd"), "S01"), "td_saled_dt1")[0]["paynum"]);
            // 4 is two bills times two lines of quantity 1; this method takes dates as short date
            // strings in the current culture.
            Assert.Equal(4L, Rows(new td_saled_dtDA().GetSalesRecordByDate(Day.ToShortDateString(), last.ToShortDateString()), "td_saled_dt")[0]["TQty"]);
        }
        #endregion

        #region Sale and payment lines
        [Fact]
        public void TdSaledDt_InsertsLinesInOneTransactionAndReportsWithTheMainDatabasesNames()
        {
            DataSet lines = new td_saled_dtDA().GetDataAll();
            NewRow(lines, "td_saled_dt", "ref_no", "S0100001", "line", 1, "sku", "ST1RDM", "style", "ST1", "clr", "RD", "size", "M", "qty", 2, "price", 100.0, "amount", 180.0);
            Assert.True(new td_saled_dtDA().InsertData(lines));
            MainSql("insert into TDefEmp(EmpId) values('E01')");
            DataRow line = Rows(new td_saled_dtDA().GetRetailData("S0100001"), "td_saled_dt")[0];
            // Unit and attrib1 are not stored on the line; they come from the tc_style row that
            // the constructor seeded.
            Assert.Equal("pcs", line["unit"]);
            Assert.Equal("A1", line["attrib1"]);

            Assert.True(SaveBill("S0100002", Day));
            string day = Day.ToShortDateString();
            DataRow sku = Rows(new td_saled_dtDA().GetSkuRecordByDate(day, day), "td_saled_dt")[0];
            Assert.Equal("[M]Medium", sku["size"]);
            Assert.Equal("[RD]Red", sku["clr"]);
            // 0.75 is bill S0100002's line amounts of 150 over its prices times quantities of 2 ×
            // 100 = 200.
            Assert.Equal(0.75, sku["discount"]);
            // A zero-price line is added, and it is expected to give a discount of 0.0. The row is
            // picked by sku because the report's row order is not relied on.
            OleDbRetailHelp.ExecuteNonQuery("insert into td_saled_dt(ref_no,line,sku,style,qty,price,amount) values('S0100002',3,'ST1RDS','ST1',1,0,0)", false);
            DataRow gift = new td_saled_dtDA().GetFakeSkuRecordByDate(day, day, 0.5).Tables["td_saled_dt"].Select("sku = 'ST1RDS'")[0];
            Assert.Equal(0.0, gift["discount"]);
            Assert.Equal("[U01]Ana", Rows(new td_saled_dtDA().GetReportDCRetail(day, day), "RetailQuery")[0]["opr"]);
        }

        [Fact]
        public void TdSaledDt1_ReadsPaymentsAndReportsThemByMethodWithTheMainDatabasesNames()
        {
            Assert.True(SaveBill("S0100001", Day));
            DataRow payment = Rows(new td_saled_dt1DA().GetPayWay("S0100001"), "td_saled_dt1")[0];
            Assert.Equal(150.0, payment["paynum"]);
            string day = Day.ToString("yyyy-MM-dd");
            DataRow total = Rows(new td_saled_dt1DA().GetPayWayAmount(day, day, "S01"), "td_saled_dt1")[0];
            Assert.Equal("Cash", total["describ"]);
            Assert.Equal(150.0, total["paynum"]);
            // The row read back is deleted directly, with no separate lookup by number.
            Assert.True(new td_saled_dt1DA().DeleteRow(payment));
            Assert.Empty(Rows(new td_saled_dt1DA().GetPayWay("S0100001"), "td_saled_dt1"));
        }

        [Fact]
        public void TdSaledDt1ys_KeepsPaymentLinesWithFees()
        {
            Assert.True(SaveBill("S0100001", Day));
            td_saled_dt1ysDA da = new td_saled_dt1ysDA();
            Assert.True(da.InsertRow(NewRow(da.GetPayWay(""), "td_saled_dt1ys", "ref_no", "S0100001", "line", 1, "payway", "01", "paynum", 150.0,
                "payContrlType", "F", "feeDis", 0.006, "countMult", 1.0)));
            Assert.Equal(0.006, Rows(new td_saled_dt1ysDA().GetPayWay("S0100001"), "td_saled_dt1ys")[0]["feeDis"]);
            // This payment line is given only a payment method and amount; the TicketAmount read
            // back for it is expected to be 0.0.
            Assert.True(da.InsertTicketPayRow(NewRow(da.GetPayWay(""), "td_saled_dt1ys", "ref_no", "S0100001", "line", 2, "payway", "01", "paynum", 10.0), "09", false));
            Assert.Equal(0.0, new td_saled_dt1ysDA().GetPayWay("S0100001").Tables["td_saled_dt1ys"].Select("line = 2")[0]["TicketAmount"]);
            string day = Day.ToString("yyyy-MM-dd");
            Assert.Equal("Cash", Rows(new td_saled_dt1ysDA().GetPayWayAmount(day, day, "S01"), "td_saled_dt1ys")[0]["describ"]);
            // Deleting by bill number must clear every fee payment line of the bill, so the whole
            // table ends up empty.
            Assert.True(new td_saled_dt1ysDA().DeleteByRefNo("S0100001", false));
            Assert.Empty(Rows(new td_saled_dt1ysDA().GetDataAll(), "td_saled_dt1ys"));
        }

        [Fact]
        public void UpdateRow_ChangesTheMatchedRecordAndNoOther()
        {
            tp_stockDA stock = new tp_stockDA();
            DataSet data = stock.GetDataAll();
            // Both stock rows have the same store and differ only in sku, so an update matched on
            // store alone would also change row B.
            Assert.True(stock.InsertRow(NewRow(data, "tp_stock", "store", "S01", "sku", "A", "qty", 5)));
            Assert.True(stock.InsertRow(NewRow(data, "tp_stock", "store", "S01", "sku", "B", "qty", 5)));
            data.Tables["tp_stock"].Rows[0]["qty"] = 2;
            Assert.True(new tp_stockDA().UpdateRow(data.Tables["tp_stock"].Rows[0]));
            DataRowCollection saved = Rows(new tp_stockDA().GetDataAll(), "tp_stock");
            Assert.Equal(2L, saved[0]["qty"]);
            Assert.Equal(5L, saved[1]["qty"]);

            Assert.True(SaveBill("S0100001", Day));
            DataSet lines = new td_saled_dtDA().GetRetailAddStyleNameData("S0100001");
            lines.Tables["td_saled_dt"].Rows[0]["amount"] = 80.0;
            Assert.True(new td_saled_dtDA().UpdateRow(lines.Tables["td_saled_dt"].Rows[0]));
            DataRowCollection updated = Rows(new td_saled_dtDA().GetRetailAddStyleNameData("S0100001"), "td_saled_dt");
            Assert.Equal(80.0, updated[0]["amount"]);
            Assert.Equal(60.0, updated[1]["amount"]);
        }
        #endregion

        #region Whole bills
        [Fact]
        public void TdSaledBill_SavesABillInOneTransactionAndDeletesItByNumber()
        {
            Assert.True(SaveBill("S0100001", Day));
            Assert.Equal(4, BillRows("S0100001"));
            Assert.True(new td_saledBillDA().DeleteBillByRefNo("S0100001"));
            Assert.Equal(0, BillRows("S0100001"));
        }

        [Fact]
        public void TdSaledBill_KeepsTheWholeBillWhenOneOfItsDeletesFails()
        {
            Assert.True(SaveBill("S0100001", Day));
            // Renaming the header table makes the header part of the delete fail. The line and
            // payment rows must then survive too, showing that the whole delete is rolled back.
            OleDbRetailHelp.ExecuteNonQuery("alter table td_saled rename to td_saled_kept", false);
            Assert.False(new td_saledBillDA().DeleteBillByRefNo("S0100001"));
            // The name is restored before counting, because BillRows reads td_saled.
            OleDbRetailHelp.ExecuteNonQuery("alter table td_saled_kept rename to td_saled", false);
            Assert.Equal(4, BillRows("S0100001"));
            MainSql("insert into TDefClr(Clr,ClrName) values('BL','Blue')");
        }

        [Fact]
        public void TdSaledBill_LeavesNoRowOfABillWhoseInsertFails()
        {
            // The log length is taken before the save, so only text written by this failed save is
            // searched.
            int logged = LogText().Length;
            Assert.False(SaveBill("S0100001", Day, 1));
            Assert.Equal(0, BillRows("S0100001"));
            Assert.Contains("UNIQUE constraint failed: td_saled_dt", LogText().Substring(logged));
            // A later save must succeed and write all four rows, so a failed insert leaves nothing
            // that blocks the next bill.
            Assert.True(SaveBill("S0100002", Day));
            Assert.Equal(4, BillRows("S0100002"));
        }
        #endregion
    }
}
