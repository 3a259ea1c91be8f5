/*
 * Reads and writes the tc_style table, whose rows hold a style code, name, price, unit, twenty
 * attrib columns and colour and size group ids. Lookups build SQL text with quotes doubled by
 * EscapeSql and fill a new tc_styleData through FillDataSet under the table name "tc_style".
 * InsertRow, DeleteRow and DeleteAll run plain SQL text, and UpdateRow binds values by position
 * through ExecuteRowCommand. The DataSet methods configure the inherited myDbDataAdapter after
 * PrepareInsert or PrepareDelete, using the _parms array that each constructor fills from
 * GetParms. GetArrtibName reads a single attribute name from TDefAttribDef.
 */
using System;
using System.Data;
using System.Data.OleDb;
using pos.ClientDataModel;
using pos.ClientConfig;
using pos.ClientDataAccess.DABase;

namespace pos.ClientDataAccess
{
    public class tc_styleDA : _OleDbDABase
    {
        #region Contructor
        /// <summary>
        /// Both constructors set _parms from GetParms, which InsertDataByDataSet and
        /// DeleteDataByDataSet depend on; this one passes true to the base as the default flag.
        /// </summary>
        public tc_styleDA() : base(true)
        {
            _parms = GetParms();
        }

        public tc_styleDA(bool isFill) : base(isFill)
        {
            _parms = GetParms();
        }

        #endregion

        #region Const define
        private const string mGetAll = "select * from tc_style";
        #endregion

        #region Methods
        /// <summary>
        /// 获取所有
        /// </summary>
        /// <returns></returns>
        public tc_styleData GetDataAll()
        {
            return (tc_styleData)FillDataSet(new tc_styleData(), mGetAll, "tc_style");
        }
        /// <summary>
        /// 根据sku获取款式信息
        /// </summary>
        /// <param name="sku">sku</param>
        /// <returns></returns>
        public tc_styleData GetDataBySku(string sku)
        {
            // Finds the style through tc_sku: an unknown SKU gives no rows, and each tc_sku row
            // with that SKU yields one copy of its style row.
            string condition = "select a.* from tc_style a,tc_sku b where a.style=b.style and b.sku='" + EscapeSql(sku) + "' ";
            return (tc_styleData)FillDataSet(new tc_styleData(), condition, "tc_style");
        }
        /// <summary>
        /// 获取包含查询的款
        /// </summary>
        /// <param name="vstyle"></param>
        /// <returns></returns>
        public tc_styleData GetDataByVagueText(string vstyle)
        {
            // Prefix match: "AB" finds "AB" and "AB12" but not "XAB", and an empty string finds
            // every style; EscapeSql only doubles quotes, so % or _ typed by the user also act as
            // wildcards.
            string condition = "select * from tc_style where style like '" + EscapeSql(vstyle) + "%' ";
            return (tc_styleData)FillDataSet(new tc_styleData(), condition, "tc_style");
        }
        /// <summary>
        /// 根据款号获取款式信息
        /// </summary>
        /// <param name="style"></param>
        /// <returns></returns>
        public tc_styleData GetDataByStyle(string style)
        {
            // Exact match on the style code.
            string condition = "select * from tc_style where style = '" + EscapeSql(style) + "' ";
            return (tc_styleData)FillDataSet(new tc_styleData(), condition, "tc_style");
        }
        /// <summary>
        /// 插入单行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool InsertRow(System.Data.DataRow row)
        {
            // Every column, price included, is taken as text through ToString, so DBNull becomes
            // '' in the statement.
            string style = EscapeSql(row["style"].ToString());
            string style_name = EscapeSql(row["style_name"].ToString());
            string price = EscapeSql(row["price"].ToString());
            string unit = EscapeSql(row["unit"].ToString());
            string remark = EscapeSql(row["remark"].ToString());
            string attrib1 = EscapeSql(row["attrib1"].ToString());
            string attrib2 = EscapeSql(row["attrib2"].ToString());
            string attrib3 = EscapeSql(row["attrib3"].ToString());
            string attrib4 = EscapeSql(row["attrib4"].ToString());
            string attrib5 = EscapeSql(row["attrib5"].ToString());
            string attrib6 = EscapeSql(row["attrib6"].ToString());
            string attrib7 = EscapeSql(row["attrib7"].ToString());
            string attrib8 = EscapeSql(row["attrib8"].ToString());
            string attrib9 = EscapeSql(row["attrib9"].ToString());
            string attrib10 = EscapeSql(row["attrib10"].ToString());
            string attrib11 = EscapeSql(row["attrib11"].ToString());
            string attrib12 = EscapeSql(row["attrib12"].ToString());
            string attrib13 = EscapeSql(row["attrib13"].ToString());
            string attrib14 = EscapeSql(row["attrib14"].ToString());
            string attrib15 = EscapeSql(row["attrib15"].ToString());
            string attrib16 = EscapeSql(row["attrib16"].ToString());
            string attrib17 = EscapeSql(row["attrib17"].ToString());
            string attrib18 = EscapeSql(row["attrib18"].ToString());
            string attrib19 = EscapeSql(row["attrib19"].ToString());
            string attrib20 = EscapeSql(row["attrib20"].ToString());
            string clrg_id = EscapeSql(row["clrg_id"].ToString());
            string sizeg_id = EscapeSql(row["sizeg_id"].ToString());
            string abolished = EscapeSql(row["abolished"].ToString());
            // An empty abolished value is stored as '0' rather than ''.
            if (abolished.Length == 0) abolished = "0";

            string strSQL = "insert into tc_style(style,style_name,price,unit,remark,attrib1,attrib2,attrib3,attrib4,attrib5,attrib6,attrib7,attrib8,attrib9,attrib10,attrib11,attrib12,attrib13,attrib14,attrib15,attrib16,attrib17,attrib18,attrib19,attrib20,clrg_id,sizeg_id,abolished) values('" + style + "','" + style_name + "','" + price + "','" + unit + "','" + remark + "','" + attrib1 + "','" + attrib2 + "','" + attrib3 + "','" + attrib4 + "','" + attrib5 + "','" + attrib6 + "','" + attrib7 + "','" + attrib8 + "','" + attrib9 + "','" + attrib10 + "','" + attrib11 + "','" + attrib12 + "','" + attrib13 + "','" + attrib14 + "','" + attrib15 + "','" + attrib16 + "','" + attrib17 + "','" + attrib18 + "','" + attrib19 + "','" + attrib20 + "','" + clrg_id + "','" + sizeg_id + "','" + abolished + "')";
            // True only when the insert affected at least one row.
            return (OleDbHelp.ExecuteNonQuery(System.Data.CommandType.Text, strSQL) > 0);
        }
        /// <summary>
        /// 更新单行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool UpdateRow(System.Data.DataRow row)
        {
            // The twenty-six set columns and the style key are bound in the order of the name list
            // that follows, so adding a column means changing both in step; abolished is never
            // updated here.
            string strSQL = "update tc_style set style_name=?,price=?,unit=?,remark=?,attrib1=?,attrib2=?,attrib3=?,attrib4=?,attrib5=?,attrib6=?,attrib7=?,attrib8=?,attrib9=?,attrib10=?,attrib11=?,attrib12=?,attrib13=?,attrib14=?,attrib15=?,attrib16=?,attrib17=?,attrib18=?,attrib19=?,attrib20=?,clrg_id=?,sizeg_id=? where style=?";
            // Zero affected rows, for a style that does not exist, still gives true.
            return ExecuteRowCommand(strSQL, row, "style_name", "price", "unit", "remark", "attrib1", "attrib2", "attrib3", "attrib4", "attrib5", "attrib6", "attrib7", "attrib8", "attrib9", "attrib10", "attrib11", "attrib12", "attrib13", "attrib14", "attrib15", "attrib16", "attrib17", "attrib18", "attrib19", "attrib20", "clrg_id", "sizeg_id", "style") >= 0;
        }
        /// <summary>
        /// 删除单行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool DeleteRow(System.Data.DataRow row)
        {
            string style = EscapeSql(row["style"].ToString());
            // Deletes by the style code alone.
            string strSQL = "delete from tc_style where style ='" + style + "' ";
            int rst = OleDbHelp.ExecuteNonQuery(System.Data.CommandType.Text, strSQL);
            return rst >= 0;
        }

        public bool DeleteAll()
        {
            // Empties the whole tc_style table.
            string condition = "delete from tc_style";
            int rst = OleDbHelp.ExecuteNonQuery(System.Data.CommandType.Text, condition);
            return rst >= 0;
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
            // Twenty-eight columns, in the same order as the twenty-eight parameters from
            // GetParms, since OleDb binds these text-command parameters by position.
            myDbDataAdapter.InsertCommand.CommandText = "insert into tc_style(style,style_name,price,unit,remark,attrib1,attrib2,attrib3,attrib4,attrib5,attrib6,attrib7,attrib8,attrib9,attrib10,attrib11,attrib12,attrib13,attrib14,attrib15,attrib16,attrib17,attrib18,attrib19,attrib20,clrg_id,sizeg_id,abolished)  values(@style,@style_name,@price,@unit,@remark,@attrib1,@attrib2,@attrib3,@attrib4,@attrib5,@attrib6,@attrib7,@attrib8,@attrib9,@attrib10,@attrib11,@attrib12,@attrib13,@attrib14,@attrib15,@attrib16,@attrib17,@attrib18,@attrib19,@attrib20,@clrg_id,@sizeg_id,@abolished)";

            for (int i = 0; i < _parms.Length; i++)
                myDbDataAdapter.InsertCommand.Parameters.Add(_parms[i]);
            try
            {
                // Only rows in the Added state of the "tc_style" table go through this
                // InsertCommand; an exception is logged and turned into false.
                myDbDataAdapter.Update(data, "tc_style");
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
        public bool DeleteDataByDataSet(System.Data.DataSet data)
        {
            PrepareDelete();
            myDbDataAdapter.DeleteCommand.CommandType = System.Data.CommandType.Text;
            myDbDataAdapter.DeleteCommand.CommandText = "delete from tc_style where style=@style";
            // _parms[0] is @style, the key used in the where clause, so it is the only parameter
            // attached.
            myDbDataAdapter.DeleteCommand.Parameters.Add(_parms[0]);

            try
            {
                myDbDataAdapter.Update(data, "tc_style");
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
            // The order must mirror the insert column list, with style first for
            // DeleteDataByDataSet; price is bound as Currency and abolished as Boolean, while the
            // text columns are declared with length 20.
            OleDbParameter[] parms = {
												  new OleDbParameter("@style",  OleDbType.VarChar, 20, "style"),
												  new OleDbParameter("@style_name", OleDbType.VarChar, 20, "style_name"),
												  new OleDbParameter("@price", OleDbType.Currency, 20, "price"),
												  new OleDbParameter("@unit", OleDbType.VarChar, 20, "unit"),
												  new OleDbParameter("@remark", OleDbType.VarChar, 20, "remark"),
												  new OleDbParameter("@attrib1", OleDbType.VarChar, 20, "attrib1"),
												  new OleDbParameter("@attrib2", OleDbType.VarChar, 20, "attrib2"),
												  new OleDbParameter("@attrib3", OleDbType.VarChar, 20, "attrib3"),
												  new OleDbParameter("@attrib4", OleDbType.VarChar, 20, "attrib4"),
												  new OleDbParameter("@attrib5", OleDbType.VarChar, 20, "attrib5"),
												  new OleDbParameter("@attrib6", OleDbType.VarChar, 20, "attrib6"),
												  new OleDbParameter("@attrib7", OleDbType.VarChar, 20, "attrib7"),
												  new OleDbParameter("@attrib8", OleDbType.VarChar, 20, "attrib8"),
												  new OleDbParameter("@attrib9", OleDbType.VarChar, 20, "attrib9"),
												  new OleDbParameter("@attrib10", OleDbType.VarChar, 20, "attrib10"),
												  new OleDbParameter("@attrib11", OleDbType.VarChar, 20, "attrib11"),
												  new OleDbParameter("@attrib12", OleDbType.VarChar, 20, "attrib12"),
												  new OleDbParameter("@attrib13", OleDbType.VarChar, 20, "attrib13"),
												  new OleDbParameter("@attrib14", OleDbType.VarChar, 20, "attrib14"),
												  new OleDbParameter("@attrib15", OleDbType.VarChar, 20, "attrib15"),
												  new OleDbParameter("@attrib16", OleDbType.VarChar, 20, "attrib16"),
												  new OleDbParameter("@attrib17", OleDbType.VarChar, 20, "attrib17"),
												  new OleDbParameter("@attrib18", OleDbType.VarChar, 20, "attrib18"),
												  new OleDbParameter("@attrib19", OleDbType.VarChar, 20, "attrib19"),
												  new OleDbParameter("@attrib20", OleDbType.VarChar, 20, "attrib20"),
												  new OleDbParameter("@clrg_id", OleDbType.VarChar, 20, "clrg_id"),
												  new OleDbParameter("@sizeg_id", OleDbType.VarChar, 20, "sizeg_id"),
												  new OleDbParameter("@abolished", OleDbType.Boolean, 1, "abolished")};
            return parms;
        }


        public string GetArrtibName(string ArrtibCode, string ArrtibId)
        {
            String condition;
            Object objResult;
            // Looks up the AttribName for an attribute code and definition id pair, returning ""
            // when the scalar is null.
            condition = " select AttribName from TDefAttribDef where attribcode='" + EscapeSql(ArrtibCode) + "' and attribdefid='" + EscapeSql(ArrtibId) + "' ";
            objResult = OleDbHelp.ExecuteScalar(condition);//执行查询
            if (objResult != null)
                return objResult.ToString();
            else
                return "";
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
