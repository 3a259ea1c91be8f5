/*
 * Checks the master-data access classes, one per table, against the test databases. The tables
 * covered are system parameters and users, staff, stores, SKUs, styles and prices, customers and
 * VIP tiers, payment methods, till discounts, stock, and discount and promotion definitions. Most
 * tests seed rows either through a class's own InsertRow on a row made with NewRow, or with raw
 * SQL through MainSql, then read them back through a fresh instance. Many also round-trip a whole
 * DataSet: an added row is saved with InsertDataByDataSet, then the first loaded row is marked
 * deleted and removed with DeleteDataByDataSet. A final group pins down matching, key and length
 * rules of the OLE DB databases.
 */
using System;
using System.Collections;
using System.Data;
using pos.ClientDataAccess.DABase;
using pos.ClientDataModel;
using Xunit;

namespace pos.ClientDataAccess.Tests
{
    public class MasterDataTests : DbTest
    {
        /// <summary>
        /// Three stores: S01 and S02 share storebuyer B1, while S03 has B2, and the store-range
        /// checks below depend on that split.
        /// </summary>
        private static void SeedStores()
        {
            MainSql("insert into tc_store(store,st_name,storebuyer) values('S01','Harbour','B1')");
            MainSql("insert into tc_store(store,st_name,storebuyer) values('S02','Quay','B1')");
            MainSql("insert into tc_store(store,st_name,storebuyer) values('S03','Hill','B2')");
        }

        /// <summary>
        /// Builds style ST1 with attribute A1, colour RD, size M and two attribute codes, A1 with
        /// intercept 1 and B2 with 0. It then adds SKU ST1RDM through tc_skuDA so later lookups can
        /// join those names in.
        /// </summary>
        private static void SeedSku()
        {
            MainSql("insert into tc_style(style,style_name,attrib1,unit) values('ST1','Shirt','A1','pcs')");
            MainSql("insert into TDefClr(Clr,ClrName) values('RD','Red')");
            MainSql("insert into TDefSize([Size],SizeName) values('M','Medium')");
            MainSql("insert into TDefAttrib(AttribCode,Intercept) values('A1',1)");
            MainSql("insert into TDefAttrib(AttribCode,Intercept) values('B2',0)");
            Assert.True(new tc_skuDA().InsertRow(NewRow(new tc_skuDA().GetDataAll(), tc_skuData.TableName,
                "sku", "ST1RDM", "style", "ST1", "clr", "RD", "size", "M")));
        }

        #region System parameters and users
        [Fact]
        public void SysParm_KeepsParameters_AndRetailParametersComeFromTheRetailFile()
        {
            sys_parmDA da = new sys_parmDA();
            // The row is built on the table GetDataAll returns, so it has every column the insert
            // and update commands expect.
            DataRow row = NewRow(da.GetDataAll(), "sys_parm", "pid", "1001", "pname", "Till", "pvalue", "T1", "pupdate", 1, "valuetype", 0);
            Assert.True(da.InsertRow(row));
            // The same DataRow is changed and saved through a new instance, so the update must not
            // depend on state left in the first one.
            row["pvalue"] = "T2";
            Assert.True(new sys_parmDA().UpdateRow(row));
            Assert.Equal("T2", Rows(new sys_parmDA().GetparmIdValue("1001"), "sys_parm")[0]["pvalue"]);
            // sys_parmretailDA reads the retail file, so pid 1001 from the main file is not
            // visible there until it is inserted through OleDbRetailHelp.
            Assert.Empty(Rows(new sys_parmretailDA().GetParmDataFromPid("1001"), "sys_parm"));
            OleDbRetailHelp.ExecuteNonQuery("insert into sys_parm(pid,pvalue) values('1001','R1')", false);
            Assert.Equal("R1", Rows(new sys_parmretailDA().GetParmDataFromPid("1001"), "sys_parm")[0]["pvalue"]);
            Assert.True(new sys_parmDA().DeleteRow(row));
            Assert.Empty(Rows(new sys_parmDA().GetDataAll(), "sys_parm"));
        }

        [Fact]
        public void SysUser_KeepsUsersChecksRolesAndSavesDataSets()
        {
            SeedStores();
            MainSql("insert into tc_stuff(emp_id,emp_name,store,ifposchgadj) values('U01','Ana','S01',1)");
            sys_userDA da = new sys_userDA();
            Assert.True(da.InsertRow(NewRow(da.GetDataAll(), "sys_user", "user_id", "U01", "user_name", "Ana", "password", "pw")));
            // U01 belongs to S01 through tc_stuff. With a third argument of 1, only the user's own
            // store passes, so S01 is true and S02 is false. With 2, S02 passes because it shares
            // buyer B1 with S01, but S03, under B2, does not. With 9 and an empty store, the check
            // is true.
            Assert.True(da.GetUserByUserIdAndStore("U01", "", 9));
            Assert.True(da.GetUserByUserIdAndStore("U01", "S01", 1));
            Assert.False(da.GetUserByUserIdAndStore("U01", "S02", 1));
            Assert.True(da.GetUserByUserIdAndStore("U01", "S02", 2));
            Assert.False(da.GetUserByUserIdAndStore("U01", "S03", 2));
            Assert.Equal("Ana", Rows(new sys_userDA().GetDataByStore("S01"), "sys_user")[0]["user_name"]);
            // getIsPosChgAdj returns the ifposchgadj flag of U01's tc_stuff row as text.
            Assert.Equal("1", da.getIsPosChgAdj("U01"));

            // The DataSet holds U01, loaded first. U02 is added and saved, then row 0, U01, is
            // marked deleted and saved as a delete, which leaves only Bo.
            DataSet data = new sys_userDA().GetDataAll();
            NewRow(data, "sys_user", "user_id", "U02", "user_name", "Bo", "password", "x", "abolished", 0);
            Assert.True(new sys_userDA().InsertDataByDataSet(data));
            data.Tables["sys_user"].Rows[0].Delete();
            Assert.True(new sys_userDA().DeleteDataByDataSet(data));
            Assert.Equal("Bo", Rows(new sys_userDA().GetDataAll(), "sys_user")[0]["user_name"]);
            Assert.Single(Rows(new sys_userDA().GetDataAll(), "sys_user"));
        }
        #endregion

        #region Staff and stores
        [Fact]
        public void TcStuff_LabelsCountsAndLooksUpStaff()
        {
            tc_stuffDA da = new tc_stuffDA();
            Assert.True(da.InsertRow(NewRow(da.GetDataAll(), "tc_stuff", "emp_id", "E01", "emp_name", "Li", "store", "S01", "posdis", 0.9)));
            MainSql("insert into TDefEmp(EmpId,store) values('E01','S01')");
            MainSql("insert into sys_user(user_id) values('E01')");
            DataRow label = Rows(new tc_stuffDA().GetStuffByStore("S01"), "tc_stuff")[0];
            // GetStuffByStore builds emp_name as the id in brackets followed by the name, and
            // keeps the bare name in emp_ename.
            Assert.Equal("[E01]Li", label["emp_name"]);
            Assert.Equal("Li", label["emp_ename"]);
            Assert.Equal(0.9, Rows(new tc_stuffDA().GetDataById("E01"), "tc_stuff")[0]["posdis"]);
            // GetStuffInfo with a store answers 1 or 0 for whether E01 is in that store. With only
            // an id, it returns the id when found and an empty string when not.
            Assert.Equal("1", da.GetStuffInfo("E01", "S01"));
            Assert.Equal("0", da.GetStuffInfo("E01", "S02"));
            Assert.Equal("E01", da.GetStuffInfo("E01"));
            Assert.Equal("", da.GetStuffInfo("E02"));
            Assert.Equal("Li", da.GetSleasName("E01"));
            // GetLastId and GetSysuserInfo are expected to answer 1 here, with one staff row in
            // S01 and one sys_user row for E01.
            Assert.Equal("1", da.GetLastId("S01"));
            Assert.Equal("1", da.GetSysuserInfo("E01"));
        }

        [Fact]
        public void TcStore_KeepsAndLooksUpStores()
        {
            tc_storeDA da = new tc_storeDA();
            Assert.True(da.InsertRow(NewRow(da.GetDataAll(), tc_storeData.TableName, "store", "S01", "st_name", "Harbour", "renshu", 3, "mianj", 80.5)));
            // ShortStore is set by raw SQL. GetCodeByStoreId returns it, or an empty string for an
            // unknown store.
            MainSql("update tc_store set ShortStore='HR' where store='S01'");
            Assert.Equal(80.5, Rows(new tc_storeDA().GetDataByStoreId("S01"), tc_storeData.TableName)[0]["mianj"]);
            Assert.Equal("HR", da.GetCodeByStoreId("S01"));
            Assert.Equal("", da.GetCodeByStoreId("S09"));
            Assert.Equal("S01", Rows(new tc_storeDA().GetDataByStoreName("Harbour"), tc_storeData.TableName)[0]["store"]);

            // This is the same DataSet round trip as for users: S02 is inserted, then the loaded
            // S01 at row 0 is deleted.
            DataSet data = new tc_storeDA().GetDataAll();
            NewRow(data, tc_storeData.TableName, "store", "S02", "st_name", "Quay", "abolished", 0);
            Assert.True(new tc_storeDA().InsertDataByDataSet(data));
            data.Tables[tc_storeData.TableName].Rows[0].Delete();
            Assert.True(new tc_storeDA().DeleteDataByDataSet(data));
            Assert.Equal("Quay", Rows(new tc_storeDA().GetDataAll(), tc_storeData.TableName)[0]["st_name"]);
        }

        [Fact]
        public void InsertRow_WithAKeyThatExistsReturnsFalseAndLogsTheError()
        {
            DataRow row = NewRow(new tc_storeDA().GetDataAll(), tc_storeData.TableName, "store", "S01", "st_name", "Harbour");
            Assert.True(new tc_storeDA().InsertRow(row));
            int logged = LogText().Length;
            // Inserting the same row a second time does not throw: InsertRow returns false, and
            // the database's unique-key message goes to the log.
            Assert.False(new tc_storeDA().InsertRow(row));
            Assert.Contains("UNIQUE constraint failed: tc_store.store", LogText().Substring(logged));
        }
        #endregion

        #region SKUs, styles and prices
        [Fact]
        public void TcSku_LooksUpSkusWithNamesListsAttributesAndSavesDataSets()
        {
            SeedSku();
            MainSql("insert into TDefAttribDef(AttribCode,AttribDefId,Intercept) values('A1','01',1)");
            MainSql("insert into TDefAttribDef(AttribCode,AttribDefId,Intercept) values('A1','02',2)");
            // The lookup is given in lower case yet finds ST1RDM, and the row carries the colour,
            // size and style names joined from their own tables.
            DataRow sku = Rows(new tc_skuDA().GetDataBySku("st1rdm"), tc_skuData.TableName)[0];
            Assert.Equal("Red", sku["ClrName"]);
            Assert.Equal("Medium", sku["SizeName"]);
            Assert.Equal("Shirt", sku["style_name"]);
            // Only one entry comes back, keyed by the lower-case code a1 with value 1, so B2 is
            // left out.
            SortedList attribs = new tc_skuDA().GetDefAttrib();
            Assert.Single(attribs);
            Assert.Equal(1L, attribs["a1"]);
            // GetIntercept is expected to return two entries with the data seeded so far.
            Assert.Equal(2, new tc_skuDA().GetIntercept().Count);
            Assert.True(new tc_skuDA().CheckExist("ST1RDM"));
            MainSql("update tc_style set sizeg_id='G1' where style='ST1'");
            // Size M is related to both groups G1 and G2, but ST1 belongs to G1 only, so
            // GetDataByStyleOne must return one row rather than one per group.
            MainSql("insert into TDefSizeRel(sizeGid,[size],Matrixcol) values('G1','M',1)");
            MainSql("insert into TDefSizeRel(sizeGid,[size],Matrixcol) values('G2','M',1)");
            Assert.Single(Rows(new tc_skuDA().GetDataByStyleOne("ST1"), tc_skuData.TableName));

            // ST1RDL is saved from the DataSet even though size L has no TDefSize row. The loaded
            // ST1RDM at row 0 is then deleted, which leaves ST1RDL alone.
            DataSet data = new tc_skuDA().GetDataAll();
            NewRow(data, tc_skuData.TableName, "sku", "ST1RDL", "style", "ST1", "clr", "RD", "size", "L", "abolished", 0);
            Assert.True(new tc_skuDA().InsertDataByDataSet(data));
            data.Tables[tc_skuData.TableName].Rows[0].Delete();
            Assert.True(new tc_skuDA().DeleteDataByDataSet(data));
            Assert.Equal("ST1RDL", Rows(new tc_skuDA().GetDataAll(), tc_skuData.TableName)[0]["sku"]);
            Assert.Single(Rows(new tc_skuDA().GetDataAll(), tc_skuData.TableName));
        }

        [Fact]
        public void TcSku_ExistsSkuFindsBySkuOrSkuoutInTheIntercept_AndCheckExistIsFalseForAnUnknownSku()
        {
            SeedSku();
            MainSql("update tc_sku set skuout='6900001' where sku='ST1RDM'");
            tc_skuDA da = new tc_skuDA();
            // ExistsSku with 1 matches either the external code in skuout or the SKU itself, and
            // returns the SKU. With 0, the same SKU gives an empty string, as does an unknown
            // code.
            Assert.Equal("ST1RDM", da.ExistsSku("6900001", 1));
            Assert.Equal("ST1RDM", da.ExistsSku("ST1RDM", 1));
            Assert.Equal("", da.ExistsSku("ST1RDM", 0));
            Assert.Equal("", da.ExistsSku("NOPE", 1));
            Assert.False(da.CheckExist("NOPE"));
        }

        [Fact]
        public void TcStyle_KeepsAndFindsStylesAndAttributeNames()
        {
            tc_styleDA da = new tc_styleDA();
            Assert.True(da.InsertRow(NewRow(da.GetDataAll(), "tc_style", "style", "AB100", "style_name", "Shirt", "price", 149.5, "attrib1", "A1")));
            MainSql("insert into tc_sku(sku,style) values('AB100RDM','AB100')");
            MainSql("insert into TDefAttribDef(AttribCode,AttribDefId,AttribName) values('A1','02','Cotton')");
            Assert.Equal(149.5, Rows(new tc_styleDA().GetDataByStyle("AB100"), "tc_style")[0]["price"]);
            Assert.Equal("AB100", Rows(new tc_styleDA().GetDataBySku("AB100RDM"), "tc_style")[0]["style"]);
            // GetArrtibName returns the AttribName for an attribute code and definition id, or an
            // empty string when that pair is missing.
            Assert.Equal("Cotton", da.GetArrtibName("A1", "02"));
            Assert.Equal("", da.GetArrtibName("A1", "03"));

            DataSet data = new tc_styleDA().GetDataAll();
            NewRow(data, "tc_style", "style", "AB200", "style_name", "Tee", "price", 39.0, "abolished", 0);
            Assert.True(new tc_styleDA().InsertDataByDataSet(data));
            // The vague match works from the start of the style: AB finds AB100 and AB200, while
            // B, which only occurs inside them, finds neither.
            Assert.Equal(2, Rows(new tc_styleDA().GetDataByVagueText("AB"), "tc_style").Count);
            Assert.Empty(Rows(new tc_styleDA().GetDataByVagueText("B"), "tc_style"));
        }

        [Fact]
        public void TcStyleprice_UpdatesPricesInABatchAndReadsThePriceFile()
        {
            MainSql("insert into tc_sku(sku,style) values('AB100RDM','AB100')");
            tc_stylepriceDA da = new tc_stylepriceDA();
            Assert.True(da.InsertRow(NewRow(da.GetDataAll(), "tc_styleprice", "store", "S01", "style", "AB100", "fprice", 99.0)));
            // GetDataByStyle returns the price as a string, so it is compared with 99.0 formatted
            // in the current culture.
            Assert.Equal(99.0.ToString(), da.GetDataByStyle("AB100"));

            DataSet prices = new tc_stylepriceDA().GetDataAll();
            prices.Tables["tc_styleprice"].Rows[0]["fprice"] = 79.5;
            // fprice is changed on the loaded row and saved as a batch. An empty DataSet with no
            // table is refused with false.
            Assert.True(new tc_stylepriceDA().UpdateDataByDataSet(prices));
            Assert.Equal(79.5, Rows(new tc_stylepriceDA().GetDataBySku("AB100RDM", "S01"), "tc_styleprice")[0]["fprice"]);
            Assert.False(new tc_stylepriceDA().UpdateDataByDataSet(new DataSet()));
            Assert.Equal(79.5.ToString(), da.GetDataByStyle("AB100"));

            // _OdbcPriceBase.Insert writes straight to BStylefprice. GetDataBySkuFromBuyerId reads
            // Fprice there for the style of AB100RDM and the store, which gives 69.
            Assert.True(new _OdbcPriceBase().Insert("insert into BStylefprice(store,Style,Fprice) values('S01','AB100',69)"));
            Assert.Equal(69.0, Rows(new tc_stylepriceDA().GetDataBySkuFromBuyerId("AB100RDM", "S01"), "tc_styleprice")[0]["Fprice"]);
        }
        #endregion

        #region Customers and VIP tiers
        [Fact]
        public void TcCustomer_SearchesCustomersChecksTheStoreRangeAndSavesDataSets()
        {
            SeedStores();
            tc_customerDA da = new tc_customerDA();
            Assert.True(da.InsertRow(NewRow(da.GetDataAll(), "tc_customer", "vipno", "V01", "card_no", "C01", "vip_name", "Mia",
                "store", "S01", "valid_date", new DateTime(2027, 12, 31))));
            MainSql("update tc_customer set phone='0731-5550123', id_no='430100199001011234' where vipno='V01'");
            DataRow customer = Rows(new tc_customerDA().GetDataByCardNo("C01"), "tc_customer")[0];
            // The store name Harbour is joined in from tc_store, and valid_date comes back
            // unchanged.
            Assert.Equal("Harbour", customer["st_name"]);
            Assert.Equal(new DateTime(2027, 12, 31), customer["valid_date"]);
            // The phone and ID searches match a fragment in the middle of the stored value: 5550
            // inside the phone number and 19900101 inside the ID number.
            Assert.Single(Rows(new tc_customerDA().GetDataByPhone1("5550"), "tc_customer"));
            Assert.Single(Rows(new tc_customerDA().GetDataByVipID1("19900101"), "tc_customer"));
            // chkVipRange accepts S02 for a card issued in S01, because both stores share buyer
            // B1, and refuses S03, which is under B2.
            Assert.True(da.chkVipRange("C01", "S02"));
            Assert.False(da.chkVipRange("C01", "S03"));

            DataSet data = new tc_customerDA().GetDataAll();
            NewRow(data, "tc_customer", "vipno", "V02", "vip_name", "Noor", "disc_type", 1, "abolished", 0);
            Assert.True(new tc_customerDA().InsertDataByDataSet(data));
            data.Tables["tc_customer"].Rows[0].Delete();
            Assert.True(new tc_customerDA().DeleteDataByDataSet(data));
            Assert.Equal("V02", Rows(new tc_customerDA().GetDataAll(), "tc_customer")[0]["vipno"]);
        }

        [Fact]
        public void TcCustomer_AQuotedNameIsFoundAgain_AndAFailedDataSetDeleteIsFalse()
        {
            tc_customerDA da = new tc_customerDA();
            Assert.True(da.InsertRow(NewRow(da.GetDataAll(), "tc_customer", "vipno", "V01", "vip_name", "O'Neil")));
            // A name containing an apostrophe is saved and found again by an exact name search.
            Assert.Equal("V01", Rows(new tc_customerDA().GetDataByVipName("O'Neil"), "tc_customer")[0]["vipno"]);

            DataSet data = new tc_customerDA().GetDataAll();
            // The row is removed behind the DataSet's back, so the delete finds no row to remove,
            // and DeleteDataByDataSet answers false instead of throwing.
            MainSql("delete from tc_customer where vipno='V01'");
            data.Tables["tc_customer"].Rows[0].Delete();
            Assert.False(new tc_customerDA().DeleteDataByDataSet(data));
        }

        [Fact]
        public void TcVip_KeepsVipTiers()
        {
            tc_vipDA da = new tc_vipDA();
            // disc_type is the tier number GetDataByType looks up, and up_amount comes back as the
            // double it was saved as.
            Assert.True(da.InsertRow(NewRow(da.GetDataAll(), "tc_vip", "disc_type", 2, "type_name", "Gold", "up_amount", 5000.0)));
            DataRow tier = Rows(new tc_vipDA().GetDataByType(2), "tc_vip")[0];
            Assert.Equal("Gold", tier["type_name"]);
            Assert.Equal(5000.0, tier["up_amount"]);
            Assert.True(new tc_vipDA().DeleteRow(tier));
            Assert.Empty(Rows(new tc_vipDA().GetDataAll(), "tc_vip"));
        }

        [Fact]
        public void TcCustlevelbrand_KeepsBrandTierDiscounts()
        {
            tc_custlevelbrandDA da = new tc_custlevelbrandDA();
            DataSet data = da.GetDataAll();
            // Both rows are built on the same DataSet, and each is saved separately with
            // InsertRow.
            Assert.True(da.InsertRow(NewRow(data, "tc_custlevelbrand", "disc_type", 2, "brand", "BR", "discount1", 0.9, "discount2", 0.85)));
            Assert.True(da.InsertRow(NewRow(data, "tc_custlevelbrand", "disc_type", 2, "brand", "XY", "discount1", 0.8)));
            DataRow discount = Rows(new tc_custlevelbrandDA().GetDataByTypeBrand(2, "BR"), "tc_custlevelbrand")[0];
            Assert.Equal(0.85, discount["discount2"]);
            // Deleting tier 2's BR row leaves XY as the only brand discount for tier 2.
            Assert.True(new tc_custlevelbrandDA().DeleteRow(discount));
            Assert.Equal("XY", Rows(new tc_custlevelbrandDA().GetDataByType(2), "tc_custlevelbrand")[0]["brand"]);
            Assert.Single(Rows(new tc_custlevelbrandDA().GetDataByType(2), "tc_custlevelbrand"));
        }
        #endregion

        [Fact]
        public void InsertRow_KeepsTheAbolishedFlagOfTheRow()
        {
            // Each class's InsertRow must write the abolished value taken from the row itself,
            // here 1, so each table ends with exactly one abolished row.
            Assert.True(new sys_userDA().InsertRow(NewRow(new sys_userDA().GetDataAll(), "sys_user", "user_id", "U09", "abolished", 1)));
            Assert.True(new tc_stuffDA().InsertRow(NewRow(new tc_stuffDA().GetDataAll(), "tc_stuff", "emp_id", "E09", "abolished", 1)));
            Assert.True(new tc_storeDA().InsertRow(NewRow(new tc_storeDA().GetDataAll(), tc_storeData.TableName, "store", "S09", "abolished", 1)));
            Assert.True(new tc_skuDA().InsertRow(NewRow(new tc_skuDA().GetDataAll(), tc_skuData.TableName, "sku", "K09", "abolished", 1)));
            Assert.True(new tc_styleDA().InsertRow(NewRow(new tc_styleDA().GetDataAll(), "tc_style", "style", "ST9", "abolished", 1)));
            Assert.True(new tc_stylepriceDA().InsertRow(NewRow(new tc_stylepriceDA().GetDataAll(), "tc_styleprice", "style", "ST9", "abolished", 1)));
            Assert.True(new tc_vipDA().InsertRow(NewRow(new tc_vipDA().GetDataAll(), "tc_vip", "disc_type", 9, "abolished", 1)));
            Assert.True(new tc_custlevelbrandDA().InsertRow(NewRow(new tc_custlevelbrandDA().GetDataAll(), "tc_custlevelbrand", "disc_type", 9, "abolished", 1)));
            Assert.True(new tc_paywayDA().InsertRow(NewRow(new tc_paywayDA().GetDataFull(), "tc_payway", "payway", "09", "abolished", 1)));
            Assert.True(new tc_posdiscountDA().InsertRow(NewRow(new tc_posdiscountDA().GetDataAll(), "tc_posdiscount", "id", 9, "Createtime", new DateTime(2026, 2, 1), "abolished", 1)));
            foreach (string table in new[] { "sys_user", "tc_stuff", "tc_store", "tc_sku", "tc_style", "tc_styleprice", "tc_vip", "tc_custlevelbrand", "tc_payway", "tc_posdiscount" })
                Assert.True(1L.Equals(OleDbHelp.ExecuteScalar("select count(*) from " + table + " where abolished = 1")), table);
        }

        #region Payment methods, till discounts and stock
        [Fact]
        public void TcPayway_ListsPaymentMethodsWithAndWithoutTheReservedCodes()
        {
            tc_paywayDA da = new tc_paywayDA();
            DataSet data = da.GetDataFull();
            // Four codes are saved, including 0 and 98. GetDataFull returns all of them, while
            // GetDataAll leaves one out.
            foreach (string code in new[] { "0", "01", "02", "98" })
                Assert.True(da.InsertRow(NewRow(data, "tc_payway", "payway", code, "describ", "Way " + code)));
            MainSql("update tc_payway set IfCashCard=1 where payway='02'");
            Assert.Equal(4, Rows(new tc_paywayDA().GetDataFull(), "tc_payway").Count);
            Assert.Equal(3, Rows(new tc_paywayDA().GetDataAll(), "tc_payway").Count);
            // GetDataNoCashCard drops 02, which is marked as a cash card, and leaves only 01 of
            // the four codes.
            Assert.Equal("01", Rows(new tc_paywayDA().GetDataNoCashCard(), "tc_payway")[0]["payway"]);
            Assert.Single(Rows(new tc_paywayDA().GetDataNoCashCard(), "tc_payway"));
        }

        [Fact]
        public void TcPosdiscount_FindsRulesAndSkuPoliciesAndSavesDataSetsIntoTheirColumns()
        {
            tc_posdiscountDA da = new tc_posdiscountDA();
            Assert.True(da.InsertRow(NewRow(da.GetDataAll(), "tc_posdiscount", "id", 1, "name", "Spring", "Type", 1, "Store", "S01",
                "Datebegin", "2026-03-01", "Dateend", "2026-03-31", "Createtime", new DateTime(2026, 2, 1), "Exestyle", 1)));
            // The rule is found on its end day and not on the day after, so Dateend is inclusive.
            Assert.Single(Rows(da.GetDataByStoreType("S01", 1, "2026-03-31"), "tc_posdiscount"));
            Assert.Empty(Rows(da.GetDataByStoreType("S01", 1, "2026-04-01"), "tc_posdiscount"));

            MainSql("insert into TDefPosDisSku(FlowNo,PosDisName) values(7,'Shirts')");
            MainSql("insert into TDefPosDisSkuRel(FlowNo,Store) values(7,'S01')");
            // SKU policies reach stores through TDefPosDisSkuRel: policy 7 is found for S01, found
            // again when its flow number is also given, and not found for S02.
            Assert.Equal("Shirts", Rows(new tc_posdiscountDA().GetDataSkuPolicy("S01"), "TDefPosDisSku")[0]["PosDisName"]);
            Assert.Single(Rows(new tc_posdiscountDA().GetDataSkuPolicy("S01", "7"), "TDefPosDisSku"));
            Assert.Empty(Rows(new tc_posdiscountDA().GetDataSkuPolicy("S02"), "TDefPosDisSku"));

            DataSet data = new tc_posdiscountDA().GetDataAll();
            NewRow(data, "tc_posdiscount", "id", 2, "name", "Summer", "Describe", "Tees", "Type", 2, "Store", "S02", "Datebegin", "2026-06-01",
                "Dateend", "2026-06-30", "Creater", "U01", "Createtime", new DateTime(2026, 5, 1), "Exestyle", 3, "Novipdiscount", 0.95, "abolished", 0);
            // Every column of the added row is read back below, so the insert command must carry
            // each one.
            Assert.True(new tc_posdiscountDA().InsertDataByDataSet(data));
            DataRow saved = Rows(new tc_posdiscountDA().GetDataByType(2, "2"), "tc_posdiscount")[0];
            Assert.Equal("Summer", saved["name"]);
            Assert.Equal("Tees", saved["Describe"]);
            Assert.Equal("S02", saved["Store"]);
            Assert.Equal("2026-06-30", saved["Dateend"]);
            Assert.Equal("U01", saved["Creater"]);
            Assert.Equal(new DateTime(2026, 5, 1), saved["Createtime"]);
            Assert.Equal(0.95, saved["Novipdiscount"]);
            data.Tables["tc_posdiscount"].Rows[0].Delete();
            Assert.True(new tc_posdiscountDA().DeleteDataByDataSet(data));
            // The loaded rule with id 1 is deleted, which leaves rule 2 as the only one; ids come
            // back as longs.
            Assert.Equal(2L, Rows(new tc_posdiscountDA().GetDataAll(), "tc_posdiscount")[0]["id"]);
            Assert.Single(Rows(new tc_posdiscountDA().GetDataAll(), "tc_posdiscount"));
        }

        [Fact]
        public void TpStock_KeepsTheStoreStockList()
        {
            tp_stockDA da = new tp_stockDA();
            DataRow row = NewRow(da.GetDataAll(), "tp_stock", "store", "S01", "sku", "ST1RDM", "style", "ST1", "qty", 5);
            Assert.True(da.InsertRow(row));
            // qty is saved as the integer 5 and read back as a long.
            Assert.Equal(5L, Rows(new tp_stockDA().GetDataAll(), "tp_stock")[0]["qty"]);
            Assert.True(new tp_stockDA().DeleteRow(row));
            Assert.Empty(Rows(new tp_stockDA().GetDataAll(), "tp_stock"));
        }
        #endregion

        #region Discount and promotion definitions
        [Fact]
        public void DiscountDefinitions_AreReadByTypeAndStore()
        {
            MainSql("insert into TDefCountMult(payway,countMult) values('01',2)");
            MainSql("insert into TDefDisTypeYS(DisTypeId,DisTypeName) values('T1','Staff')");
            MainSql("insert into TDefDisYS(DisCount,DisName) values(0.8,'20% off')");
            MainSql("insert into TDefDisYS(DisCount,DisName) values(0.5,'Half')");
            MainSql("insert into TDefDisRelYS(DisTypeId,DisCount) values('T1',0.8)");
            MainSql("insert into TDefMarkBalanceType(BalanceType,BalanceTypeName,store) values('B1','Points','S01')");
            MainSql("insert into TDefMarkBalanceType(BalanceType,BalanceTypeName,store) values('B2','Cash','S02')");
            Assert.Equal(2.0, Rows(new TDefCountMultDA().GetDataAll(), "TDefCountMult")[0]["countMult"]);
            Assert.Equal("Staff", Rows(new TDefDisTypeYSDA().GetDataAll(), "TDefDisTypeYS")[0]["DisTypeName"]);
            Assert.Equal(2, Rows(new TDefDisYSDA().GetDataAll(), "TDefDisYS").Count);
            // GetDataByType returns only the discounts linked to the type in TDefDisRelYS: T1 is
            // linked to 0.8, so 20% off is returned and Half is not.
            Assert.Equal("20% off", Rows(new TDefDisYSDA().GetDataByType("T1"), "TDefDisYS")[0]["DisName"]);
            Assert.Single(Rows(new TDefDisYSDA().GetDataByType("T1"), "TDefDisYS"));
            Assert.Single(Rows(new TDefDisRelYSDA().GetDataAll(), "TDefDisRelYS"));
            Assert.Equal(0.8, Rows(new TDefDisRelYSDA().GetDataByDisType("T1"), "TDefDisRelYS")[0]["DisCount"]);
            Assert.Equal(2, Rows(new TDefMarkBalanceTypeDA().GetDataAll(), "TDefMarkBalanceType").Count);
            // The store overload of GetDataAll keeps only S01's balance type, Points.
            Assert.Equal("Points", Rows(new TDefMarkBalanceTypeDA().GetDataAll("S01"), "TDefMarkBalanceType")[0]["BalanceTypeName"]);
        }

        [Fact]
        public void TDefDiscount_IsNullUntilAdddiscountMakesTheTable_AndASecondAddFails()
        {
            // GetDiscount answers null while the TDefDiscount table is absent. Adddiscount creates
            // the table, and a second call returns false.
            Assert.Null(new TDefDiscountDA().GetDiscount());
            Assert.True(new TDefDiscountDA().Adddiscount());
            Assert.False(new TDefDiscountDA().Adddiscount());
            Assert.Empty(Rows(new TDefDiscountDA().GetDiscount(), "TDefDiscount"));
            MainSql("insert into TDefDiscount(id,viptype,normaldis) values(1,'GOLD','0.9')");
            Assert.Equal("GOLD", Rows(new TDefDiscountDA().GetDiscount(), "TDefDiscount")[0]["viptype"]);
            DataRow discount = Rows(new TDefDiscountDA().GetVIPDiscount("GOLD"), "TDefDiscount")[0];
            // GetVIPDiscount returns flowno 1 for the row inserted with id 1, and normaldis stays
            // the text 0.9.
            Assert.Equal(1L, discount["flowno"]);
            Assert.Equal("0.9", discount["normaldis"]);
        }

        [Fact]
        public void TicketAndSkuCampaigns_ArePickedOnlyWhileTheTimeIsWithinTheirDates()
        {
            // The # delimiters mark date-time literals in the SQL. The campaign needs an amount of
            // 100 and runs from a 09:00 start to a 21:00 end.
            MainSql("insert into TDefTicketDis(ActiveId,ActiveName,DateBeg,DateEnd,Amount) values('A1','Voucher',#2026-03-01 09:00:00#,#2026-03-31 21:00:00#,100)");
            MainSql("insert into TDefTicketDisRel(ActiveId,Store) values('A1','S01')");
            TDefTicketDisDA ticket = new TDefTicketDisDA();
            // Both ends count: the campaign is picked exactly at the end time with 150 and exactly
            // at the start with 100. It is not picked one minute past either end, and 99 is below
            // the amount.
            Assert.Equal("Voucher", Rows(ticket.GetTicketDis("S01", "2026-03-31 21:00:00", 150), "TDefTicketDis")[0]["ActiveName"]);
            Assert.Single(Rows(ticket.GetTicketDis("S01", "2026-03-01 09:00:00", 100), "TDefTicketDis"));
            Assert.Empty(Rows(ticket.GetTicketDis("S01", "2026-03-31 21:01:00", 150), "TDefTicketDis"));
            Assert.Empty(Rows(ticket.GetTicketDis("S01", "2026-03-01 08:59:00", 150), "TDefTicketDis"));
            Assert.Empty(Rows(ticket.GetTicketDis("S01", "2026-03-15 12:00:00", 99), "TDefTicketDis"));

            SeedSku();
            MainSql("insert into TDefPosDisSku(FlowNo,PosDisName,DateBeg,DateEnd) values(1,'Shirts',#2026-03-01#,#2026-03-31 23:59:00#)");
            // The detail row names ST1, the style of the SKU that SeedSku made, and the lookup by
            // ST1RDM still finds it.
            MainSql("insert into TDefPosDisSkuDt(FlowNo,Sku,ExeType,ExeContent) values(1,'ST1',1,'0.8')");
            MainSql("insert into TDefPosDisSkuRel(FlowNo,Store,abolished) values(1,'S01',0)");
            TDefPosDisSkuDA sku = new TDefPosDisSkuDA();
            // The 23:59 end is inclusive, the following midnight is not, and store S02 has no
            // relation row.
            Assert.Equal("0.8", Rows(sku.GetDataByProCondition("S01", "ST1RDM", "2026-03-31 23:59:00"), "TDefPosDisSku")[0]["ExeContent"]);
            Assert.Empty(Rows(sku.GetDataByProCondition("S01", "ST1RDM", "2026-04-01 00:00:00"), "TDefPosDisSku"));
            Assert.Empty(Rows(sku.GetDataByProCondition("S02", "ST1RDM", "2026-03-15 12:00:00"), "TDefPosDisSku"));
        }
        #endregion

        #region Access's rules in the OLE DB databases
        [Fact]
        public void TextMatchesWithoutCase_QuotedDatesAreDates_AndOverlongTextOrANullKeyIsRefused()
        {
            SeedStores();
            SeedSku();
            // Text comparison ignores case: s01 finds S01 and st1rdm finds ST1RDM, and inserting
            // s01 is refused as a duplicate key of S01.
            Assert.Equal("Harbour", Rows(new tc_storeDA().GetDataByStoreId("s01"), tc_storeData.TableName)[0]["st_name"]);
            Assert.True(new tc_skuDA().CheckExist("st1rdm"));
            Assert.False(new tc_storeDA().InsertRow(NewRow(new tc_storeDA().GetDataAll(), tc_storeData.TableName, "store", "s01")));

            tc_customerDA customers = new tc_customerDA();
            Assert.True(customers.InsertRow(NewRow(customers.GetDataAll(), "tc_customer", "vipno", "V001", "valid_date", new DateTime(2027, 12, 31))));
            // CheckVipCondition runs the whole query as given and is true when it returns a row;
            // the #-quoted literal is compared as a date against valid_date.
            Assert.True(customers.CheckVipCondition("select * from tc_customer where vipno='V001' and valid_date >= #2027-06-01#"));

            int logged = LogText().Length;
            // A five-character payway code is refused, and a discount rule without an id fails on
            // its key, with the NOT NULL message written to the log.
            Assert.False(new tc_paywayDA().InsertRow(NewRow(new tc_paywayDA().GetDataFull(), "tc_payway", "payway", "12345")));
            DataSet discounts = new tc_posdiscountDA().GetDataAll();
            NewRow(discounts, "tc_posdiscount", "name", "Spring", "Type", 1);
            Assert.False(new tc_posdiscountDA().InsertDataByDataSet(discounts));
            Assert.Contains("NOT NULL constraint failed: tc_posdiscount.id", LogText().Substring(logged));
        }
        #endregion
    }
}
