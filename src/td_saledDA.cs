/*
 * Reads and writes the td_saled receipt-header table through OLE DB and, for a few reports, the
 * td_saled_dt line table and the td_saled_dt1 payment table. Text filters are built as literal
 * SQL, with EscapeText doubling single quotes, and dates are written as #...# literals from
 * ToShortDateString. Most reads fill a td_saled table in td_saledData. Three flags are cycled as
 * work lists: GetUpData with UpdateFlag for PrintState, GetTransData with UpdateTransState for
 * transstate, and the GetHDAll methods with UpdateHdState for HDstate. InsertData wraps InsertRow
 * calls in one helper transaction.
 */
namespace pos.ClientDataAccess
{
    using pos.ClientDataAccess.DABase;
    using pos.ClientDataModel;
    using pos.ClientConfig;
    using System;
    using System.Data;
    using System.Data.OleDb;

    /// <summary>
    /// Reads go through the base FillDataSet. Writes and scalar reads call OleDbRetailHelp
    /// directly.
    /// </summary>
    public class td_saledDA : _OleDbRetailDABase
    {
        private const string mGetAll = "select * from td_saled";
        /// <summary>
        /// Selects completed (state 1) rows with PrintState 0. UpdateFlag sets PrintState to 1,
        /// which takes a receipt out of this set.
        /// </summary>
        private string mgetupdtstring = "select * from td_saled where state = 1 and  PrintState= 0";
        /// <summary>
        /// Selects completed rows with transstate 0. UpdateTransState takes a receipt out of this
        /// set once it writes a different value.
        /// </summary>
        private string mgettrandtstring = "select * from td_saled where state = 1 and transstate = 0";

        /// <summary>
        /// Defaults the fill flag to true and stores the td_saled parameter list from GetParms.
        /// </summary>
        public td_saledDA() : base(true)
        {
            _parms = GetParms();
        }

        /// <summary>
        /// Doubles every single quote so a value stays inside one '...' literal; for example, ab'c
        /// becomes ab''c. Null is returned as null, and null concatenates as empty text.
        /// </summary>
        private static string EscapeText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        public td_saledData GetUpData()
        {
            return (td_saledData)FillDataSet(new td_saledData(), mgetupdtstring, "td_saled");
        }
        public td_saledData GetByState(string stateId)
        {
            // The state value is written inside quotes, so callers pass it as text.
            string commandText = "select * from td_saled where state = '" + EscapeText(stateId) + "'";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }

        public td_saledDA(bool isFill) : base(isFill)
        {
            _parms = GetParms();

        }
        public bool UpdateFlag(string refor)
        {
            // Any non-negative count is success, so a ref_no that updates no row still returns
            // true.
            string commandText = "update td_saled set PrintState = 1 where ref_no = '" + EscapeText(refor) + "'";
            int num = OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, commandText, true);
            return num >= 0;
        }
        public td_saledData GetDataAll()
        {
            return (td_saledData)FillDataSet(new td_saledData(), mGetAll, "td_saled");
        }
        public td_saledData GetDaySale(string date, string store)
        {
            // Every # is removed from date so the value stays within the #...# date literal. date
            // must already be text the database accepts as a date. Only completed rows of that
            // store are returned.
            string commandText = "select * from td_saled where post_date=#" + (date == null ? date : date.Replace("#", string.Empty)) + "# and Store='" + EscapeText(store) + "' and state=1";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }
        public td_saledData GetTransData()
        {
            return (td_saledData)FillDataSet(new td_saledData(), mgettrandtstring, "td_saled");
        }
        public td_saledData GetDataRefNo(DateTime sd, DateTime ed, string storeId)
        {
            // Returns completed receipts of one store with post_date from sd through ed inclusive,
            // highest ref_no first. Only the date part of each DateTime, in the current culture's
            // short format, goes into the literal.
            string commandText = "select td_saled.* from td_saled where post_date >=#" + sd.ToShortDateString() + "# and post_date <= #" + ed.ToShortDateString() + "#  and state=1 and store = '" + EscapeText(storeId) + "'order by ref_no desc";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");

        }
        public string SumQty(string time)
        {

            // Sums payamount rather than a quantity. time is appended verbatim after FROM
            // td_saled, so it must be a complete clause such as a WHERE condition, or empty to sum
            // every row.
            string commandText = "SELECT Sum(td_saled.payamount)  FROM td_saled ";
            commandText += time;

            OleDbDataReader dr_return = OleDbRetailHelp.ExecuteReader(commandText);
            // The result stays empty when the reader is null or returns no row. A null sum also
            // prints as empty text.
            string result = string.Empty;
            try
            {
                if (dr_return == null)
                {
                    return string.Empty;
                }
                if (dr_return.HasRows)
                {
                    if (dr_return.Read())
                    {
                        result = dr_return[0].ToString();
                    }
                }
            }
            finally
            {
                // The finally block closes the reader on every path, including the early return
                // inside the try.
                if (dr_return != null)
                {
                    dr_return.Close();
                }
            }
            return result;

        }
        public td_saledData GetRecBill()
        {
            // TOP 1 with op_date descending picks the most recently entered receipt, whatever its
            // state.
            string commandText = "select top 1 td_saled.* from td_saled order by op_date desc";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }
        //获取交易流水refno hdstate state
        public td_saledData GetHDAllState()
        {
            // Selects sales, identified by positive t_qty, that UpdateHdState has not yet marked.
            // Only ref_no, op_date and Hdstate are returned.
            string commandText = "select ref_no,op_date, Hdstate from td_saled where HDstate = 0 and t_qty > 0";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }
        public td_saledData GetHDAllReturned()
        {
            // Selects returns the same way, picked out by negative t_qty. A receipt with t_qty 0
            // falls into neither this list nor the sales list.
            string commandText = "select ref_no, Hdstate,op_date from td_saled where t_qty < 0 and hdstate = 0";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }

        //根据流水号 查询dt表的数量
        public td_saledData GetHDALLDT(string refNo)
        {
            // Reads line items from td_saled_dt but fills them under the td_saled table name.
            // Callers therefore read sku, qty, price, amount and discount from that table.
            string commandText = "select sku,qty,price,amount,discount from td_saled_dt where ref_no = '" + EscapeText(refNo) + "'";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }

        public td_saledData QueryHdRefNoBy(string refNo)
        {
            // Reads the payment lines of one receipt from td_saled_dt1, also filled under the
            // td_saled table name.
            string commandText = "SELECT payway,paynum FROM td_saled_dt1  WHERE ref_no = '" + EscapeText(refNo) + "'";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }

        //更新hdstate
        public bool UpdateHdState(string refNo)
        {
            string commandText = "UPDATE td_saled SET HDstate='1' where ref_no='" + EscapeText(refNo) + "'";
            int num = OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, commandText);
            // Unlike most updates here, success needs at least one changed row, so an unknown
            // ref_no returns false.
            if (num > 0)
            {
                return true;
            }
            return false;
        }

        public td_saledData GetTranDataByDate(DateTime sd, DateTime ed)
        {
            // Returns completed rows from all stores with transstate 1 and post_date within sd
            // through ed, highest ref_no first.
            string commandText = "select td_saled.* from td_saled where post_date >=#" + sd.ToShortDateString() + "# and post_date <= #" + ed.ToShortDateString() + "#  and state=1 and transstate = 1 order by ref_no desc";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");

        }
        public td_saledData GetDataQueryRefNo(DateTime sd, DateTime ed, string refno, string StoreId)
        {
            // Narrows the store date-range query to one ref_no. The bracketed date test is ANDed
            // with the other filters.
            string commandText = "select td_saled.* from td_saled where (post_date >= #" + sd.ToShortDateString() + "# and post_date <= #" + ed.ToShortDateString() + "#) and ref_no='" + EscapeText(refno) + "' and state=1 and store ='" + EscapeText(StoreId) + "' order by ref_no desc";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");

        }
        public td_saledData GetDataRefNo(DateTime sd, DateTime ed, string oprator, string refno, string storeId)
        {
            // Adds both an operator filter on opr and a single ref_no to the store date-range
            // query. All conditions must hold.
            string commandText = "select td_saled.* from td_saled  where( post_date >= #" + sd.ToShortDateString() + "# AND post_date <= #" + ed.ToShortDateString() + "#) AND (opr='" + EscapeText(oprator) + "') AND (ref_no = '" + EscapeText(refno) + "') and state=1 and store = '" + EscapeText(storeId) + "' order by ref_no desc";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");

        }
        public td_saledData GetDataRefNo(DateTime sd, DateTime ed, string oprator, string storeId)
        {
            // Filters the store date-range query by operator only, across all of that operator's
            // receipts in the range.
            string commandText = "select td_saled.* from td_saled  where( post_date >= #" + sd.ToShortDateString() + "# AND  post_date <= #" + ed.ToShortDateString() + "#) AND (opr='" + EscapeText(oprator) + "') and state=1  and store = '" + EscapeText(storeId) + "' order by ref_no desc";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");

        }
        public td_saledData GetVipData(string vip)
        {

            // No state filter is applied, so a VIP's state 0 receipts are listed too, with header
            // totals only.
            string commandText = "select op_date,ref_no,store,t_qty,t_amount from td_saled where vipno= '" + EscapeText(vip) + "'";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }

        public td_saledData GetHangUpData()
        {
            // Returns every state 0 row of any date. The overload that takes a DateTime limits
            // this to one post_date.
            string commandText = "SELECT td_saled.*  FROM td_saled  WHERE [td_saled].[state]=0";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }
        public td_saledData GetDataByRefNo(string refno)
        {
            string commandText = "select * from td_saled where ref_no='" + EscapeText(refno) + "'";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }
        public bool GetDataByReMark(string refno, string remark)
        {
            // Builds the remark as remark followed by fixed text that embeds refno. Returns true
            // only when some receipt's remark equals it exactly; a null reader gives false.
            string commandText = @"select ref_no from td_saled where remark ='" + EscapeText(remark) + "(由" + EscapeText(refno) + "冲红生成)'";
            OleDbDataReader dr_return = OleDbRetailHelp.ExecuteReader(commandText);
            bool result = false;
            try
            {
                if (dr_return == null)
                {
                    return false;
                }
                if (dr_return.HasRows)
                {
                    result = true;
                }
            }
            finally
            {
                if (dr_return != null)
                {
                    dr_return.Close();
                }
            }
            return result;
        }
        public td_saledData GetHangUpData(DateTime dt)
        {
            // Returns state 0 rows whose post_date equals dt's date.
            string commandText = "select * from td_saled where state=0 and post_date=#" + dt.ToShortDateString() + "#";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }

        public td_saledData GetRetialData(DateTime dt)
        {
            // Returns completed rows whose post_date equals dt's date.
            string commandText = "select * from td_saled where state=1 and post_date=#" + dt.ToShortDateString() + "#";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }

        public td_saledData GetDataByTransState(int trans)
        {
            // trans is written as a bare number, so transstate is compared numerically, and only
            // completed rows are returned.
            string commandText = "select * from td_saled where transstate=" + trans.ToString() + " and state=1";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }
        public td_saledData GetBillDataToMart(DateTime dt)
        {
            // Uses a half-open range from midnight of dt to midnight of the next day. Every
            // op_date time on dt matches; for example, 23:59 on dt is in and 00:00 of the next day
            // is out.
            string commandText = @"select ref_no , op_date , t_amount from td_saled where state=1 and op_date >= #" + dt.ToShortDateString() + " 00:00:00 # and op_date < #" + dt.AddDays(1).ToShortDateString() + " 00:00:00 # ";
            return (td_saledData)FillDataSet(new td_saledData(), commandText, "td_saled");
        }

        /// <summary>
        /// These three methods fill the DataSet the caller passes in. One td_RetailData set can
        /// therefore collect the SKU summary (table td_saled), the line detail (td_saled_dt) and
        /// the payment totals (td_saled_dt1) for one day. The filled set is cast to td_RetailData.
        /// </summary>
        public td_RetailData GetRetialDataBydt(DataSet ds, DateTime dt)
        {
            // Groups by both sku and price, so one SKU sold at two prices yields two rows, each
            // with its summed qty.
            string commandText = "SELECT b.sku as t_sku,sum(b.qty) as t_qty, b.price as t_price FROM td_saled a,td_saled_dt b WHERE a.ref_no=b.ref_no and a.state=1 and a.post_date=#" + dt.ToShortDateString() + "# group by b.sku , b.price";
            return (td_RetailData)FillDataSet(ds, commandText, "td_saled");
        }

        public td_RetailData GetRetialDataDtBydt(DataSet ds, DateTime dt)
        {
            string commandText = "SELECT b.ref_no,b.sku,b.qty,b.price,b.amount  FROM td_saled a,td_saled_dt b WHERE a.ref_no=b.ref_no and a.state=1 and a.post_date=#" + dt.ToShortDateString() + "#";
            return (td_RetailData)FillDataSet(ds, commandText, "td_saled_dt");
        }
        public td_RetailData GetRetialDataPayWayBydt(DataSet ds, DateTime dt)
        {
            // Totals paynum for each payway across all completed receipts of that day.
            string commandText = "SELECT b.payway,sum(b.paynum) as paynum FROM td_saled a,td_saled_dt1 b WHERE a.ref_no=b.ref_no and a.state=1 and a.post_date=#" + dt.ToShortDateString() + "# group by b.payway";
            return (td_RetailData)FillDataSet(ds, commandText, "td_saled_dt1");
        }

        public bool InsertRow(DataRow row)
        {
            // Passes false for hasTrans when no caller transaction is involved.
            return this.InsertRow(row, false);
        }

        public bool InsertRow(DataRow row, bool hasTrans)
        {
            // Every value is taken from the row as text, so DBNull becomes an empty string.
            // ref_no, store, vipno, opr, remark, ref_box and payway get their quotes doubled.
            string ref_no = EscapeText(row["ref_no"].ToString());
            string op_date = row["op_date"].ToString();
            string store = EscapeText(row["store"].ToString());
            string vipno = EscapeText(row["vipno"].ToString());
            string disc_type = row["disc_type"].ToString();
            string t_qty = row["t_qty"].ToString();
            string t_amount = row["t_amount"].ToString();
            string opr = EscapeText(row["opr"].ToString());
            string checker = row["checker"].ToString();
            string check_date = row["check_date"].ToString();
            string charger = row["charger"].ToString();
            string post_date = row["post_date"].ToString();
            string state = row["state"].ToString();
            string remark = EscapeText(row["remark"].ToString());
            string flag = row["flag"].ToString();
            string ref_box = EscapeText(row["ref_box"].ToString());
            string transstate = row["transstate"].ToString();
            string t_preqty = row["t_preqty"].ToString();
            string payway = EscapeText(row["payway"].ToString());
            string payamount = row["payamount"].ToString();
            string ticketamount = row["ticketamount"].ToString();
            string disModified = row["DisModified"].ToString();
            string ticketfamount = row["ticketfamount"].ToString(); 
            // An empty check date falls back to op_date, so the check_date date literal gets
            // op_date's text.
            if (check_date.Length == 0)
            {
                check_date = op_date;
            }
            // These columns ignore the row: disc_type, flag and t_preqty are stored as 0, and
            // checker and charger take the operator's value.
            disc_type = "0";
            flag = "0";
            t_preqty = "0";
            checker = opr;
            charger = opr;
            // Dates go into #...# literals. Every other value, numeric or not, goes into quotes,
            // in the order the column list names.
            string sql = "insert into td_saled(ticketfamount,ref_no,op_date,store,vipno,disc_type,t_qty,t_amount,opr,checker,check_date,charger,post_date,state,remark,flag,ref_box,transstate,t_preqty,payway,payamount,ticketamount) values('" + ticketfamount + "','" + ref_no + "',#" + op_date + "#,'" + store + "','" + vipno + "','" + disc_type + "','" + t_qty + "','" + t_amount + "','" + opr + "','" + checker + "',#" + check_date + "#,'" + charger + "',#" + post_date + "#,'" + state + "','" + remark + "','" + flag + "','" + ref_box + "','" + transstate + "','" + t_preqty + "','" + payway + "','" + payamount + "','" + ticketamount + "')";
            // When XmlPosConfig.IsTonyBalance is set, the row's own flag replaces the forced 0 and
            // the statement is rebuilt. The other forced values stay.
            if (XmlPosConfig.IsTonyBalance)
            {
                flag = row["flag"].ToString();
                sql = "insert into td_saled(ticketfamount,ref_no,op_date,store,vipno,disc_type,t_qty,t_amount,opr,checker,check_date,charger,post_date,state,remark,flag,ref_box,transstate,t_preqty,payway,payamount,ticketamount) values('" + ticketfamount + "','" + ref_no + "',#" + op_date + "#,'" + store + "','" + vipno + "','" + disc_type + "','" + t_qty + "','" + t_amount + "','" + opr + "','" + checker + "',#" + check_date + "#,'" + charger + "',#" + post_date + "#,'" + state + "','" + remark + "','" + flag + "','" + ref_box + "','" + transstate + "','" + t_preqty + "','" + payway + "','" + payamount + "','" + ticketamount + "')";
            }
            // hasTrans is handed to the helper as its third argument; InsertData passes true.
            // Success needs at least one inserted row.
            return (OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, sql, true) > 0);
        }

        public bool UpdateRow(DataRow row)
        {
            // OleDb binds ? markers by position, so the names passed below follow the same order
            // as the markers, with ref_no last for the WHERE clause. disc_type, checker, charger,
            // flag and t_preqty are left unchanged.
            string commandText = "update td_saled set ticketfamount=?,op_date=?,store=?,vipno=?,t_qty=?,t_amount=?,opr=?,check_date=?,post_date=?,state=?,remark=?,ref_box=?,transstate=?,payway=?,payamount=?,ticketamount=? where ref_no=?";
            return ExecuteRowCommand(commandText, row, "ticketfamount", "op_date", "store", "vipno", "t_qty", "t_amount", "opr", "check_date", "post_date", "state", "remark", "ref_box", "transstate", "payway", "payamount", "ticketamount", "ref_no") >= 0;
        }

        public bool DeleteRow(DataRow row)
        {
            string ref_no = EscapeText(row["ref_no"].ToString());
            // Deletes by ref_no alone. Any non-negative count is success, including zero rows.
            string commandText = "delete from td_saled where ref_no='" + ref_no + "'";
            int num = OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, commandText);
            return num >= 0;

        }
        public bool UpdateQtyAmountRow(DataRow row)
        {
            object ref_no = row["ref_no"];
            object t_qty = row["t_qty"];
            object t_amount = row["t_amount"];
            object payamount = row["payamount"];
            object ticketamount = row["ticketamount"];
            object ticketfamount = row["ticketfamount"];
            // Rewrites only the quantity, amount and payment totals of one receipt, each written
            // as quoted text. Returns true only when a row changed.
            string commandText = "update td_saled set t_qty='" + t_qty.ToString() + "',t_amount='" + t_amount.ToString() + "',payamount='" + payamount.ToString() + "',ticketamount='" + ticketamount.ToString() + "',ticketfamount='" + ticketfamount.ToString() + "' where ref_no='" + EscapeText(ref_no.ToString()) + "' ";

            return (OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, commandText) > 0);
        }
        public bool DeleteAll()
        {
            // Removes every row of td_saled. Only this table is addressed.
            string commandText = "delete from td_saled";
            int num = OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, commandText);
            return num >= 0;
        }

        public bool InsertData(DataSet data)
        {
            // A null set, or one without a td_saled table, returns false before any transaction is
            // begun.
            if (data == null || data.Tables["td_saled"] == null)
            {
                return false;
            }
            // Begin, commit and rollback go through OleDbRetailHelp, and each InsertRow call below
            // passes true for hasTrans.
            OleDbRetailHelp.BeginTransaction();
            try
            {
                // Deleted rows are skipped because their current values cannot be read.
                // InsertRow's bool result is not checked, so only an exception leads to the
                // rollback.
                foreach (DataRow row in data.Tables["td_saled"].Rows)
                    if (row.RowState != DataRowState.Deleted)
                        InsertRow(row, true);

                OleDbRetailHelp.CommitTransaction();

                return true;
            }
            catch
            {
                // Any exception rolls back the inserts of this call and is turned into a false
                // return.
                OleDbRetailHelp.RollbackTransaction();
                return false;
            }
        }
        public bool DeleteByRefNo(string refno, bool hasTrans)
        {
            string commandText = "delete from td_saled where ref_no='" + EscapeText(refno) + "' ";
            // hasTrans is forwarded unchanged as the helper's third argument. Zero deleted rows
            // still count as success.
            int num = OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, commandText, hasTrans);
            return num >= 0;
        }

        //根据前缀和长度，查询数据库中单号的个数是否大于0
        public bool IsHasRows(string sprefix, int ilength)
        {
            // Builds the range bounds as prefix plus ilength zeros and prefix plus ilength Zs; for
            // example, prefix A and length 3 give 'A000' to 'AZZZ'. Because the comparison is on
            // text, longer numbers such as A0001 also fall inside, and ilength 0 matches the bare
            // prefix only.
            string sZero = string.Empty;
            string sEnd = string.Empty;
            for (int i = 0; i < ilength; i++)
            {
                sZero += "0";
                sEnd += "Z";
            }
            string commandText = @"select ref_no from td_saled WHERE ref_no between '" + EscapeText(sprefix) + sZero + @"' and '" + EscapeText(sprefix) + sEnd + "' ";
            OleDbDataReader dr_return = OleDbRetailHelp.ExecuteReader(commandText);
            bool result = false;
            try
            {
                if (dr_return == null)
                {
                    return false;
                }
                if (dr_return.HasRows)
                {
                    // Returns true as soon as the reader has rows; the finally block still closes
                    // the reader.
                    return true;
                }
            }
            finally
            {
                if (dr_return != null)
                {
                    dr_return.Close();
                }
            }
            return result;
        }
        //从PARM表中获取小票最大号
        public string GetMaxRefNoFromParms()
        {
            // Reads the sys_parm row whose pid is "2000" and returns its pvalue as text. A missing
            // set, table or row gives "0".
            sys_parmretailDA pda = new sys_parmretailDA();
            sys_parmData pdata = pda.GetParmDataFromPid("2000");
            if (pdata == null || pdata.Tables["sys_parm"] == null)
            {
                return "0";
            }
            if (pdata.Tables["sys_parm"].Rows.Count == 0)
            {
                return "0";
            }
            else
            {
                DataRow dr = pdata.Tables["sys_parm"].Rows[0];
                return dr["pvalue"].ToString();
            }
        }
        //获取本地SALED表中的单号
        public string GetLocalMaxRefNo(string sprefix, int ilength)
        {
            // Uses the same prefix range as IsHasRows; for example, prefix B and length 4 give
            // 'B0000' to 'BZZZZ'. MAX compares text, so the greatest string in the range is
            // returned.
            string sZero = string.Empty;
            string sEnd = string.Empty;
            for (int i = 0; i < ilength; i++)
            {
                sZero += "0";
                sEnd += "Z";
            }
            string commandText = "select max(ref_no) as max_ref_no from td_saled WHERE ref_no between '" + EscapeText(sprefix) + sZero + @"' and '" + EscapeText(sprefix) + sEnd + "' ";
            OleDbDataReader dr_return = OleDbRetailHelp.ExecuteReader(commandText);
            string result = string.Empty;
            try
            {
                if (dr_return == null)
                {
                    return string.Empty;
                }
                if (dr_return.HasRows)
                {
                    if (dr_return.Read())
                    {
                        // With no match, MAX still yields one row holding null, which prints as
                        // empty text. An empty result therefore means no numbers are in the range
                        // or the reader was null.
                        result = dr_return[0].ToString();
                    }
                }
            }
            finally
            {
                if (dr_return != null)
                {
                    dr_return.Close();
                }
            }
            return result;
        }
        public bool UpdateTransState(int trans, string refno)
        {
            // trans is written as a bare number. Zero matched rows still return true.
            string commandText = "update td_saled set transstate=" + trans.ToString() + " where ref_no='" + EscapeText(refno) + "' ";
            int num = OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, commandText);
            return num >= 0;
        }

        protected override OleDbParameter[] GetParms()
        {
            // Each parameter is tied by source-column name to a td_saled DataRow column. The
            // constructors store this array in _parms for the base class.
            OleDbParameter[] parms = new OleDbParameter[] { new OleDbParameter("@ref_no", OleDbType.VarChar, 20, "ref_no"), new OleDbParameter("@op_date", OleDbType.DBDate, 64, "op_date"), new OleDbParameter("@store", OleDbType.VarChar, 20, "store"), new OleDbParameter("@vipno", OleDbType.VarChar, 20, "vipno"), new OleDbParameter("@disc_type", OleDbType.BigInt, 64, "disc_type"), new OleDbParameter("@t_qty", OleDbType.BigInt, 64, "t_qty"), new OleDbParameter("@t_amount", OleDbType.Decimal, 64, "t_amount"), new OleDbParameter("@opr", OleDbType.VarChar, 16, "opr"), new OleDbParameter("@checker", OleDbType.VarChar, 16, "checker"), new OleDbParameter("@check_date", OleDbType.DBDate, 16, "check_date"), new OleDbParameter("@charger", OleDbType.VarChar, 20, "charger"), new OleDbParameter("@post_date", OleDbType.DBDate, 20, "post_date"), new OleDbParameter("@state", OleDbType.BigInt, 64, "state"), new OleDbParameter("@remark", OleDbType.VarChar, 20, "remark"), new OleDbParameter("@flag", OleDbType.BigInt, 64, "flag"), new OleDbParameter("@ref_box", OleDbType.VarChar, 20, "ref_box"), new OleDbParameter("@transstate", OleDbType.BigInt, 20, "transstate"), new OleDbParameter("@t_preqty", OleDbType.BigInt, 20, "t_preqty"), new OleDbParameter("@payway", OleDbType.VarChar, 20, "payway"), new OleDbParameter("@payamount", OleDbType.Decimal, 64, "payamount"), new OleDbParameter("@ticketamount", OleDbType.Decimal, 16, "ticketamount"), new OleDbParameter("@tickeftamount", OleDbType.Decimal, 16, "tickeftamount"), new OleDbParameter("@DisModified", OleDbType.BigInt, 64, "DisModified") };

            return parms;
        }
    }
}
