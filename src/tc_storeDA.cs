/*
 * Reads and writes store rows in tc_store through OLE DB. It covers lookups by store id or name, a
 * short-code lookup, single-row insert, update and delete, and DataSet-based batch insert and
 * delete. Quoted text values go through SqlText, and the two numeric columns renshu and mianj go
 * through SqlNumber, before being embedded in SQL. Both constructors fill _parms from GetParms,
 * and the batch methods bind that array to the base adapter after PrepareInsert or PrepareDelete.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Globalization;
using pos.ClientConfig;
using pos.ClientDataModel;
using pos.ClientDataAccess.DABase;

namespace pos.ClientDataAccess
{
    /// <summary>
    /// tc_storeDA 的摘要说明。
    /// </summary>
    public class tc_storeDA : _OleDbDABase
    {
        #region 组织已知的查询语句
        /// <summary>
        /// 最大SQL，获取所有信息
        /// </summary>
        
		#endregion

		#region 基本方法

        private const string mGetAll = "select * from tc_store";

        /// <summary>
        /// 构造函数
        /// </summary>
        public tc_storeDA()
            : base(true)
        {
            // Builds the sixteen-entry parameter array that the batch methods bind to the adapter.
            _parms = GetParms();
        }

        /// <summary>
        /// Passes the caller's isFill flag to the base instead of true; otherwise the setup is the
        /// same.
        /// </summary>
        public tc_storeDA(bool isFill)
            : base(isFill)
        {
            _parms = GetParms();
        }

        /// <summary>
        /// 根据所有获取业务数据（Data）
        /// </summary>
        /// <returns></returns>
        public tc_storeData GetDataAll()
        {
            return (tc_storeData)FillDataSet(new tc_storeData(), mGetAll, tc_storeData.TableName);
        }
        /// <summary>
        /// 根据STOREID获取业务数据（TDefStore）
        /// </summary>
        /// <returns></returns>
        public tc_storeData GetDataByStoreId(string storeId)
        {
            // Matches the store column exactly, without changing case.
            string cmdText = "select * from tc_store where store ='" + SqlText(storeId) + "' ";
            return (tc_storeData)FillDataSet(new tc_storeData(), cmdText, tc_storeData.TableName);
        }
        /// <summary>
        /// 根据STOREID获取业务数据（TDefStore）
        /// </summary>
        /// <returns></returns>
        public string GetCodeByStoreId(string storeId)
        {
            string sql = "select ShortStore from tc_store where store ='" + SqlText(storeId) + "' ";
            // Yields the ShortStore value of the matching row, or string.Empty when OleDbHelp
            // returns null.
            object resultObj = OleDbHelp.ExecuteScalar(sql);
            string resultString = string.Empty;
            if (resultObj != null)  resultString = resultObj.ToString();
            return resultString;
        }

        public tc_storeData GetDataByStoreName(string storeName)
        {
            // Matches on st_name. Several stores that share a name all come back.
            string cmdText = "select * from tc_store where st_name ='" + SqlText(storeName) + "' ";
            return (tc_storeData)FillDataSet(new tc_storeData(), cmdText, tc_storeData.TableName);
        }
		#endregion

		#region 增、删、改、查
        /// <summary>
        /// 插入方法
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool InsertRow(DataRow row)
        {
            string store = row["store"].ToString();
            string st_name = row["st_name"].ToString();
            string renshu = row["renshu"].ToString();
            string mianj = row["mianj"].ToString();
            string pxmb = row["pxmb"].ToString();
            string rxmb = row["rxmb"].ToString();
            string lockcash = row["lockcash"].ToString();
            string sflag = row["sflag"].ToString();
            string dist_prop = row["dist_prop"].ToString();
            string st_address = row["st_address"].ToString();
            string tel = row["tel"].ToString();
            string fax = row["fax"].ToString();
            string link_man = row["link_man"].ToString();
            string remark = row["remark"].ToString();
            string buyer_id = row["buyer_id"].ToString();
            string abolished = row["abolished"].ToString();
            // These eight columns default to "0" when empty. This includes DBNull, which ToString
            // turns into an empty string.
            if (renshu.Length == 0) renshu = "0";
            if (mianj.Length == 0) mianj = "0";
            if (pxmb.Length == 0) pxmb = "0";
            if (rxmb.Length == 0) rxmb = "0";
            if (lockcash.Length == 0) lockcash = "0";
            if (sflag.Length == 0) sflag = "0";
            if (dist_prop.Length == 0) dist_prop = "0";
            if (abolished.Length == 0) abolished = "0";
            // renshu and mianj are inserted unquoted through SqlNumber, so a value such as "abc"
            // throws FormatException out of this method. Every other column is written as a quoted
            // text literal.
            string sql = "insert into tc_store(store,st_name,renshu,mianj,pxmb,rxmb,lockcash,sflag,dist_prop,"
                + "st_address,tel,fax,link_man,remark,buyer_id,abolished) "
                + "values('" + SqlText(store) + "','" + SqlText(st_name) + "'," + SqlNumber(renshu) + "," + SqlNumber(mianj) + ",'" + SqlText(pxmb) + "','" + SqlText(rxmb) + "','" + SqlText(lockcash) + "','" + SqlText(sflag) + "','" + SqlText(dist_prop)
               + "','" + SqlText(st_address) + "','" + SqlText(tel) + "','" + SqlText(fax) + "','" + SqlText(link_man) + "','" + SqlText(remark) + "','" + SqlText(buyer_id) + "','" + SqlText(abolished) + "')";
            // Unlike DeleteRow, success here requires at least one affected row.
            return OleDbHelp.ExecuteNonQuery(CommandType.Text, sql) > 0;
        }
        /// <summary>
        /// 更新方法
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool UpdateRow(DataRow row)
        {
            // There are fifteen positional placeholders: the fourteen SET columns, then store for
            // the WHERE clause. They match the name list passed to ExecuteRowCommand one for one,
            // and abolished is left unchanged.
            string sql = "update tc_store set st_name=?,renshu=?,mianj=?,pxmb=?,rxmb=?,lockcash=?,sflag=?,dist_prop=?,st_address=?,tel=?,fax=?,link_man=?,remark=?,buyer_id=? where store=?";
            return ExecuteRowCommand(sql, row, "st_name", "renshu", "mianj", "pxmb", "rxmb", "lockcash", "sflag", "dist_prop", "st_address", "tel", "fax", "link_man", "remark", "buyer_id", "store") >= 0;
        }
        /// <summary>
        /// 删除方法
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool DeleteRow(DataRow row)
        {
            string store = row["store"].ToString();
            string sql = "delete from tc_store where store='" + SqlText(store) + "' ";
            // A store id that matches nothing still returns true, because zero affected rows
            // counts as success.
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, sql);
            return result >= 0;
        }

        /// <summary>
        /// 删除所有数据
        /// </summary>
        /// <returns></returns>
        public bool DeleteAll()
        {
            string sql = "delete from tc_store";
            // Removes every tc_store row and returns true even when the table was already empty.
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, sql);
            return result >= 0;
        }

        /// <summary>
        /// 处理数据集的插入
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool InsertDataByDataSet(DataSet data)
        {
            // PrepareInsert has to run before InsertCommand is configured.
            PrepareInsert();
            myDbDataAdapter.InsertCommand.CommandType = CommandType.Text;
            myDbDataAdapter.InsertCommand.CommandText = "insert into tc_store(store,st_name,renshu,mianj,pxmb,rxmb,lockcash,sflag,dist_prop,"
                + "st_address,tel,fax,link_man,remark,buyer_id,abolished) "
                + "values(@store,@st_name,@renshu,@mianj,@pxmb,@rxmb,@lockcash,@sflag,@dist_prop,@st_address,@tel,@fax,@link_man,@remark,@buyer_id,@abolished) ";

            // All sixteen parameters are added in GetParms order, matching the VALUES list.
            for (int i = 0; i < _parms.Length; i++) myDbDataAdapter.InsertCommand.Parameters.Add(_parms[i]);

            try
            {
                // Any adapter failure is logged through ClientLogManager and returned as false.
                myDbDataAdapter.Update(data, tc_storeData.TableName);
                return true;
            }
            catch (System.Exception err)
            {
                ClientConfig.ClientLogManager.WriteError(err);
                return false;
            }
        }

        /// <summary>
        /// 处理数据集的删除
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool DeleteDataByDataSet(DataSet data)
        {
            PrepareDelete();
            myDbDataAdapter.DeleteCommand.CommandType = CommandType.Text;
            myDbDataAdapter.DeleteCommand.CommandText = "delete from tc_store where store=@store";
            // Binds only _parms[0], @store, so deleted rows are matched by their store column.
            myDbDataAdapter.DeleteCommand.Parameters.Add(_parms[0]);
            try
            {
                myDbDataAdapter.Update(data, tc_storeData.TableName);
                return true;
            }
            catch (System.Exception err)
            {
                ClientConfig.ClientLogManager.WriteError(err);
                return false;
            }
        }

        protected override OleDbParameter[] GetParms()
        {
            // Array order must match the insert column list, and index 0 must stay @store because
            // DeleteDataByDataSet binds it by position. The fourth argument of each parameter
            // names the DataRow column its value is read from.
            OleDbParameter[] parms = {
									   new OleDbParameter("@store", OleDbType.VarChar, 20, "store"),
									   new OleDbParameter("@st_name", OleDbType.VarChar, 255, "st_name"),
									   new OleDbParameter("@renshu", OleDbType.Numeric, 255, "renshu"),
									   new OleDbParameter("@mianj", OleDbType.Numeric, 20, "mianj"),
									   new OleDbParameter("@pxmb", OleDbType.Decimal, 16, "pxmb"),
									   new OleDbParameter("@rxmb", OleDbType.Decimal, 16, "rxmb"),
									   new OleDbParameter("@lockcash", OleDbType.Decimal, 16, "lockcash"),
									   new OleDbParameter("@sflag", OleDbType.VarChar, 1, "sflag"),
									   new OleDbParameter("@dist_prop", OleDbType.Decimal, 255, "dist_prop"),
									   new OleDbParameter("@st_address", OleDbType.VarChar, 255, "st_address"),
										new OleDbParameter("@tel", OleDbType.VarChar, 20, "tel"),
										new OleDbParameter("@fax", OleDbType.VarChar, 20, "fax"),
									   new OleDbParameter("@link_man", OleDbType.VarChar, 20, "link_man"),
									   new OleDbParameter("@remark", OleDbType.VarChar, 255, "remark"),
									   new OleDbParameter("@buyer_id", OleDbType.VarChar, 20, "buyer_id"),
									   new OleDbParameter("@abolished", OleDbType.TinyInt, 1, "abolished")
                                       
									   };

            return parms;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles single quotes, so a name A'B is sent as A''B. A null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将数值字符串规范为SQL数值文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlNumber(string value)
        {
            // Trims, parses with invariant rules and prints invariantly, so the decimal point is
            // always '.' whatever the machine's culture. " 12.50 " becomes "12.50" and "1e3"
            // becomes "1000". Thousands separators are not accepted, so "1,000" throws
            // FormatException.
            return decimal.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
