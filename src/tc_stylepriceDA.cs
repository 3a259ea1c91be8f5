/*
 * Reads and writes the tc_styleprice table of per-store style prices, and joins it with tc_style,
 * tc_sku and the colour and size definition tables for lookups. Queries are SQL text with quotes
 * doubled by EscapeSql, and FillDataSet loads their results into a new tc_stylepriceData under the
 * table name "tc_styleprice". Single-row writes use plain text or ExecuteRowCommand.
 * UpdateDataByDataSet loops the rows inside one OleDbHelp transaction, while the insert and delete
 * DataSet methods drive the inherited myDbDataAdapter with parameters picked from _parms, which
 * each constructor fills from GetParms.
 */
using System;
using System.Data;
using System.Data.OleDb;
using pos.ClientDataModel;
using pos.ClientConfig;
using pos.ClientDataAccess.DABase;


namespace pos.ClientDataAccess
{
    public class tc_stylepriceDA : _OleDbDABase
    {
        #region Contructor
        /// <summary>
        /// Both constructors fill _parms from GetParms before any DataSet insert or delete can
        /// index into it; this one passes true to the base as the default flag.
        /// </summary>
        public tc_stylepriceDA() : base(true)
        {
            _parms = GetParms();
        }

        public tc_stylepriceDA(bool isFill) : base(isFill)
        {
            _parms = GetParms();
        }
        #endregion

        #region Const define
        private const string mGetAll = "select * from tc_styleprice";
        #endregion

        #region Methods
        /// <summary>
        /// 获取所有
        /// </summary>
        /// <returns></returns>
        public tc_stylepriceData GetDataAll()
        {
            return (tc_stylepriceData)FillDataSet(new tc_stylepriceData(), mGetAll, "tc_styleprice");
        }
        /// <summary>
        /// 根据sku获取
        /// </summary>
        /// <param name="skuText"></param>
        /// <param name="store"></param>
        /// <returns></returns>
        public tc_stylepriceData GetDataBySku(string skuText, string store)
        {
            // Resolves the SKU to its style through tc_sku and returns one row for each
            // tc_styleprice row with that style.
            string condition = "select a.* from tc_styleprice a,tc_sku b where a.style=b.style and b.sku ='" + EscapeSql(skuText) + "' ";
            return (tc_stylepriceData)FillDataSet(new tc_stylepriceData(), condition, "tc_styleprice");
        }

        /// <summary>
        /// 根据sku获取
        /// </summary>
        /// <param name="skuText"></param>
        /// <param name="store"></param>
        /// <returns></returns>
        public tc_stylepriceData GetDataBySkuFromBuyerId(string skuText, string store)
        {
            // The bracketed file path names a table, BStylefprice, in a separate Access database
            // under XmlAppConfig.MainExePath; that table is joined with the local tc_sku, and the
            // rows are loaded under the table name "tc_styleprice".
            string condition = "select a.* from [" + XmlAppConfig.MainExePath + "\\CyvaLix60StylePrice.mdb].BStylefprice a,tc_sku b where a.style=b.style and b.sku ='" + EscapeSql(skuText) + "' ";
            return (tc_stylepriceData)FillDataSet(new tc_stylepriceData(), condition, "tc_styleprice");
        }
        /// <summary>
        /// 按款栏款
        /// </summary>
        /// <param name="style"></param>
        /// <returns></returns>
        public string GetDataByStyle(string style)
        {
            // Yields the fprice from the scalar as text, or "" when the scalar is null.
            string condition = "select a.fprice from tc_styleprice a where a.style  ='" + EscapeSql(style) + "' ";
            object obj = OleDbHelp.ExecuteScalar(condition);
            return obj != null ? obj.ToString() : "";
        }
        /// <summary>
        /// 插入单行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool InsertRow(System.Data.DataRow row)
        {
            string store = EscapeSql(row["store"].ToString());
            string style = EscapeSql(row["style"].ToString());
            // fprice, pot, fob and abolished go in as quoted text and are converted by the
            // database.
            string fprice = EscapeSql(row["fprice"].ToString());
            string convip = EscapeSql(row["convip"].ToString());
            string pot = EscapeSql(row["pot"].ToString());
            string fob = EscapeSql(row["fob"].ToString());
            string abolished = EscapeSql(row["abolished"].ToString());
            // An empty abolished value is written as '0'.
            if (abolished.Length == 0) abolished = "0";

            string strSQL = "insert into tc_styleprice(store,style,fprice,convip,pot,fob,abolished) values('" + store + "','" + style + "','" + fprice + "','" + convip + "','" + pot + "','" + fob + "','" + abolished + "')";
            // True only when at least one row was inserted.
            return (OleDbHelp.ExecuteNonQuery(System.Data.CommandType.Text, strSQL) > 0);
        }
        /// <summary>
        /// 更新单行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool UpdateRow(System.Data.DataRow row)
        {
            // Bound by position in the order of the names that follow; since the key is style
            // alone, every row for that style gets the same store and prices.
            string strSQL = "update tc_styleprice set store=?,fprice=?,convip=?,pot=?,fob=? where style=?";
            return ExecuteRowCommand(strSQL, row, "store", "fprice", "convip", "pot", "fob", "style") >= 0;
        }
        /// <summary>
        /// 删除单行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool DeleteRow(System.Data.DataRow row)
        {
            string store = row["store"].ToString();
            string style = EscapeSql(row["style"].ToString());
            // Removes every tc_styleprice row of this style, whatever its store.
            string strSQL = "delete from tc_styleprice where style = '" + style + "' ";
            int rst = OleDbHelp.ExecuteNonQuery(System.Data.CommandType.Text, strSQL);
            return rst >= 0;
        }

        public bool DeleteAll()
        {
            // Empties the whole table.
            string strSQL = "delete from tc_styleprice";
            int rst = OleDbHelp.ExecuteNonQuery(System.Data.CommandType.Text, strSQL);
            return rst >= 0;
        }
        /// <summary>
        /// 修改产品没货价
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool UpdateDataByDataSet(System.Data.DataSet data)
        {
            try
            {
                // All row updates share one transaction, so a failure part way through undoes the
                // rows already updated.
                OleDbHelp.BeginTransaction();

                // With no rows it commits at once and returns true; a DataSet without a
                // "tc_styleprice" table throws inside the try and so rolls back and returns false.
                for (int i = 0; i < data.Tables["tc_styleprice"].Rows.Count; i++)
                {
                    // Convert.ToString turns a DBNull fprice into "", which is written as '';
                    // reading a row in the Deleted state throws, which also leads to rollback.
                    string sql = "Update tc_styleprice set fprice = '" + EscapeSql(Convert.ToString(data.Tables["tc_styleprice"].Rows[i]["fprice"])) + "' where style = '" + EscapeSql(Convert.ToString(data.Tables["tc_styleprice"].Rows[i]["style"])) + "'";
                    // Only a negative count aborts; a row whose style matches nothing affects 0
                    // rows and the loop carries on.
                    if (OleDbHelp.ExecuteNonQuery(System.Data.CommandType.Text, sql, true) < 0)
                    {
                        OleDbHelp.RollbackTransaction();
                        return false;
                    }
                }

                OleDbHelp.CommitTransaction();
            }
            catch
            {
                // Exceptions roll back and give false, without logging.
                OleDbHelp.RollbackTransaction();
                return false;
            }

            return true;
        }
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="data">DataSet</param>
        /// <returns>true/false</returns>
        public bool InsertDataByDataSet(System.Data.DataSet data)
        {
            PrepareInsert();
            myDbDataAdapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            // Seven columns, matching the seven parameters of GetParms in order, as OleDb binds
            // these by position.
            myDbDataAdapter.InsertCommand.CommandText = "insert into tc_styleprice(store,style,fprice,convip,pot,fob,abolished)  values(@store,@style,@fprice,@convip,@pot,@fob,@abolished) ";

            for (int i = 0; i < _parms.Length; i++)
                myDbDataAdapter.InsertCommand.Parameters.Add(_parms[i]);
            try
            {
                // Update sends rows in the Added state through this InsertCommand; exceptions are
                // logged and give false.
                myDbDataAdapter.Update(data, "tc_styleprice");

                return true;
            }
            catch (System.Exception ex)
            {
                ClientLogManager.WriteError(ex);
                return false;
            }
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="data">DataSet</param>
        /// <returns>true/false</returns>
        public bool DelelteDataByDataSet(System.Data.DataSet data)
        {
            PrepareDelete();
            myDbDataAdapter.DeleteCommand.CommandType = System.Data.CommandType.Text;
            myDbDataAdapter.DeleteCommand.CommandText = "delete from tc_styleprice where style=@style";

            // _parms[1] is @style, because index 0 holds @store; style is the only key in the
            // where clause.
            myDbDataAdapter.DeleteCommand.Parameters.Add(_parms[1]);

            try
            {
                myDbDataAdapter.Update(data, "tc_styleprice");
                return true;
            }
            catch (System.Exception ex)
            {
                ClientLogManager.WriteError(ex);
                return false;
            }
        }
        /// <summary>
        /// 获得参数
        /// </summary>
        /// <returns></returns>
        protected override OleDbParameter[] GetParms()
        {
            // The order follows the insert column list, so the indexes used by the delete depend
            // on it; fprice, pot and fob are bound as Single and abolished as Boolean.
            OleDbParameter[] parms = {
												  new OleDbParameter("@store", OleDbType.VarChar, 20, "store"),
												  new OleDbParameter("@style",  OleDbType.VarChar, 20, "style"),
												  new OleDbParameter("@fprice",  OleDbType.Single, 32, "fprice"),
                                                  new OleDbParameter("@convip",  OleDbType.VarChar, 16, "convip"),
                                                  new OleDbParameter("@pot",  OleDbType.Single, 32, "pot"),
                                                  new OleDbParameter("@fob",  OleDbType.Single, 32, "fob"),
                                                  new OleDbParameter("@abolished", OleDbType.Boolean, 1, "abolished")};
            return parms;
        }
        /// <summary>
        /// 本地根据SKU查询款式信息
        /// </summary>
        /// <param name="buyerid"></param>
        /// <param name="sku"></param>
        /// <returns></returns>
        public tc_stylepriceData GetDataByLocalSku(string buyerid, string sku)
        {
            // Inner joins across five tables by prefix on the SKU, so a SKU whose colour has no
            // TDefClr row or whose size has no TDefSize row is left out of the result.
            string condition = "select " +
                " a.fprice, b.attrib20, b.style_name, c.*,d.ClrName,e.SizeName" +
                "  from " +
                "tc_styleprice AS a, " +
                "tc_style AS b, " +
                "tc_sku AS c,TDefClr d,TDefSize e " +
                "  where b.style=a.style and c.style = a.style " +
                " and c.clr = d.Clr and c.[size] = e.[Size] and c.sku like '" + EscapeSql(sku) + "%'" +
                "";

            return (tc_stylepriceData)FillDataSet(new tc_stylepriceData(), condition, "tc_styleprice", CommandType.Text, false);
        }

        /// <summary>
        /// 本地根据编号查询款式信息
        /// </summary>
        /// <param name="buyerid"></param>
        /// <param name="serial"></param>
        /// <returns></returns>
        public tc_stylepriceData GetDataByLocalSerial(string buyerid, string serial)
        {
            // Same join as GetDataByLocalSku, but the prefix match is on attrib20 of tc_style,
            // e.g. "12" finds attrib20 values "12" and "1234".
            string condition = "select" +
                " a.fprice, b.attrib20, b.style_name, c.*,d.ClrName,e.SizeName" +
            "  from " +
            "tc_styleprice as a, " +
            "tc_style as b, " +
            "tc_sku as c,TDefClr d,TDefSize e " +
            " where b.style=a.style and c.style = a.style " +
            " and c.clr = d.Clr and c.[size] = e.[Size] and b.attrib20 like '" + EscapeSql(serial) + "%'" +
            "";

            return (tc_stylepriceData)FillDataSet(new tc_stylepriceData(), condition, "tc_styleprice", CommandType.Text, false);
        }

        /// <summary>
        /// 按skuh获取信息
        /// </summary>
        /// <param name="sku"></param>
        /// <param name="buyerid"></param>
        /// <returns></returns>
        public tc_stylepriceData GetDataBySkuAll(string sku, string buyerid)
        {
            // Exact SKU match that also returns fob; it does not touch TDefClr or TDefSize, so a
            // SKU missing from those tables still gives its price row.
            string condition = "select" +
                " a.fprice, a.fob ,b.attrib20, b.style_name,c.style,c.clr,c.[size] " +
                " from " +
                "tc_styleprice as a, " +
                "tc_style as b, " +
                "tc_sku as c " +
                " where b.style=a.style and c.style = a.style " +
                " and c.sku = '" + EscapeSql(sku) + "'" +
                "";

            return (tc_stylepriceData)FillDataSet(new tc_stylepriceData(), condition, "tc_styleprice", CommandType.Text, false);
        }


        public tc_stylepriceData GetStorePriceByStyle(string store, string style)
        {
            // Returns the style code, fprice and style name, with one row per tc_styleprice row
            // for that style.
            string condition = "select a.style,a.fprice,b.style_name from tc_styleprice as a, tc_style as b where a.style = b.style and a.style = '" + EscapeSql(style) + "'";

            return (tc_stylepriceData)FillDataSet(new tc_stylepriceData(), condition, "tc_styleprice", CommandType.Text, false);
        }

        private static string EscapeSql(string value)
        {
            // Doubles single quotes so a value such as it's becomes it''s inside the literal; null
            // stays null and then adds nothing to the SQL string.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
    }
}
