/*
 * Reads and writes the tc_stuff employee table through OleDb, on top of _OleDbDABase. Reads hand a
 * SQL string to FillDataSet, which fills a new typed tc_stuffData under the table name "tc_stuff".
 * Single-row inserts and deletes build quoted SQL text after passing every value through
 * EscapeSql, while updates use positional ? placeholders through ExecuteRowCommand. The DataSet
 * methods call PrepareInsert or PrepareDelete, then set the inherited myDbDataAdapter's command
 * and attach entries of _parms, so the constructors must have filled _parms from GetParms first.
 * The lookup helpers return one scalar as a string, or "" when the scalar is null.
 */
using System;
using System.Data;
using System.Data.OleDb;
using pos.ClientDataModel;
using pos.ClientConfig;
using pos.ClientDataAccess.DABase;

namespace pos.ClientDataAccess
{
    public class tc_stuffDA : _OleDbDABase
    {
        #region Contructor
        /// <summary>
        /// Both constructors fill _parms from GetParms, because InsertDataByDataSet and
        /// DeleteDataByDataSet index into it; this one passes true to the base as the default flag.
        /// </summary>
        public tc_stuffDA() : base(true)
        {
            _parms = GetParms();
        }

        public tc_stuffDA(bool isFill) : base(isFill)
        {
            _parms = GetParms();
        }
        #endregion

        #region Const define
        private const string mGetAll = "select * from tc_stuff";
        #endregion

        #region Methods
        /// <summary>
        /// 获取所有（不分树别）
        /// </summary>
        /// <returns></returns>
        public tc_stuffData GetDataAll()
        {
            return (tc_stuffData)FillDataSet(new tc_stuffData(), mGetAll, "tc_stuff");
        }
        /// <summary>
        /// 获取指定树别
        /// </summary>
        /// <param name="Store"></param>
        /// <returns></returns>
        public tc_stuffData GetDataByStore(string Store)
        {
            string condition = "select * from tc_stuff where store = '" + EscapeSql(Store) + "' ";
            return (tc_stuffData)FillDataSet(new tc_stuffData(), condition, "tc_stuff");
        }

        /// <summary>
        /// Runs the same mGetAll query as GetDataAll, so the two give identical results.
        /// </summary>
        public tc_stuffData GetDataByStore()
        {
            return (tc_stuffData)FillDataSet(new tc_stuffData(), mGetAll, "tc_stuff");
        }

        public tc_stuffData GetStuffByStore(string Store)
        {
            // Builds a display name from the id and the name: emp_id "007" and emp_name "Wang"
            // give emp_name "[007]Wang", while emp_ename carries the plain name "Wang".
            string condition = "select emp_id,'['+emp_id+']'+ emp_name as emp_name,emp_name as emp_ename from tc_stuff where store = '" + EscapeSql(Store) + "' ";
            return (tc_stuffData)FillDataSet(new tc_stuffData(), condition, "tc_stuff");
        }

        public tc_stuffData GetStuffByStore()
        {
            // Same columns as the store-filtered overload, but over every row of tc_stuff.
            string condition = "select emp_id,'['+emp_id+']'+ emp_name as emp_name,emp_name as emp_ename from tc_stuff";
            return (tc_stuffData)FillDataSet(new tc_stuffData(), condition, "tc_stuff");
        }

        /// <summary>
        /// 根据编号获取信息
        /// </summary>
        /// <param name="empid"></param>
        /// <returns></returns>
        public tc_stuffData GetDataById(string empid)
        {
            // The id is matched exactly, after EscapeSql has doubled any quote in it.
            string condition = "select * from tc_stuff where emp_id='" + EscapeSql(empid) + "' ";
            return (tc_stuffData)FillDataSet(new tc_stuffData(), condition, "tc_stuff");
        }
        /// <summary>
        /// 插入单行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool InsertRow(System.Data.DataRow row)
        {
            // Each field goes through ToString, so a DBNull becomes an empty string and is
            // inserted as '' rather than NULL; posdis and abolished are also sent as quoted text.
            string emp_id = EscapeSql(row["emp_id"].ToString());
            string emp_name = EscapeSql(row["emp_name"].ToString());
            string emp_ename = EscapeSql(row["emp_ename"].ToString());
            string id_no = EscapeSql(row["id_no"].ToString());
            string sex = EscapeSql(row["sex"].ToString());
            string duty = EscapeSql(row["duty"].ToString());
            string address = EscapeSql(row["address"].ToString());
            string phone = EscapeSql(row["phone"].ToString());
            string post = EscapeSql(row["post"].ToString());
            string remark = EscapeSql(row["remark"].ToString());
            string abolished = EscapeSql(row["abolished"].ToString());
            // An empty abolished value, such as one from DBNull, is written as '0' instead of ''.
            if (abolished.Length == 0) abolished = "0";
            string posdis = EscapeSql(row["posdis"].ToString());
            string store = EscapeSql(row["store"].ToString());

            string strSQL = "insert into tc_stuff(emp_id,emp_name,emp_ename,id_no,sex,duty,address,phone,post,remark,abolished,posdis,store) values('" + emp_id + "','" + emp_name + "','" + emp_ename + "','" + id_no + "','" + sex + "','" + duty + "','" + address + "','" + phone + "','" + post + "','" + remark + "','" + abolished + "','" + posdis + "','" + store + "')";

            // True only when at least one row was inserted, whereas UpdateRow and DeleteRow also
            // count zero affected rows as success.
            return (OleDbHelp.ExecuteNonQuery(System.Data.CommandType.Text, strSQL) > 0);
        }
        /// <summary>
        /// 更新单行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool UpdateRow(System.Data.DataRow row)
        {
            // The ? placeholders are bound by position, so the column names given to
            // ExecuteRowCommand must keep this order, with emp_id last for the where clause;
            // abolished is not part of the update.
            string strSQL = "update tc_stuff set emp_name=?,emp_ename=?,id_no=?,sex=?,duty=?,address=?,phone=?,post=?,remark=?,posdis=?,store=? where emp_id=?";
            // Any non-negative count gives true, including 0 when no row has that emp_id.
            return ExecuteRowCommand(strSQL, row, "emp_name", "emp_ename", "id_no", "sex", "duty", "address", "phone", "post", "remark", "posdis", "store", "emp_id") >= 0;
        }
        /// <summary>
        /// 删除单行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool DeleteRow(System.Data.DataRow row)
        {
            string emp_id = EscapeSql(row["emp_id"].ToString());
            // Removes every row carrying this emp_id, whatever its store.
            string strSQL = "delete from tc_stuff where emp_id='" + emp_id + "' ";
            int rst = OleDbHelp.ExecuteNonQuery(System.Data.CommandType.Text, strSQL);
            return rst >= 0;
        }

        public bool DeleteAll()
        {

            // No where clause, so every row of tc_stuff is removed.
            string condition = "delete from tc_stuff";
            int rst = OleDbHelp.ExecuteNonQuery(System.Data.CommandType.Text, condition);
            return rst >= 0;
        }

        /// <summary>
        /// 使用DataSet插入数据
        /// </summary>
        /// <param name="data">DataSet</param>
        /// <returns>true/false</returns>
        public bool InsertDataByDataSet(System.Data.DataSet data)
        {
            PrepareInsert();
            myDbDataAdapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            // OleDb binds text-command parameters by position, not by name, so the order of _parms
            // must match this column list; unlike InsertRow, store is not written on this path.
            myDbDataAdapter.InsertCommand.CommandText = "insert into tc_stuff(emp_id,emp_name,emp_ename,id_no,sex,duty,address,phone,post,remark,posdis,abolished) values(@emp_id,@emp_name,@emp_ename,@id_no,@sex,@duty,@address,@phone,@post,@remark,@posdis,@abolished)";
            for (int i = 0; i < _parms.Length; i++)
                myDbDataAdapter.InsertCommand.Parameters.Add(_parms[i]);
            try
            {
                // DataAdapter.Update runs the InsertCommand for rows in the Added state of the
                // "tc_stuff" table; any exception is logged through ClientLogManager and reported
                // as false.
                myDbDataAdapter.Update(data, "tc_stuff");
                return true;
            }
            catch (System.Exception ex)
            {
                ClientLogManager.WriteError(ex);
                return false;
            }
        }


        public bool DeleteDataByDataSet(System.Data.DataSet data)
        {
            PrepareDelete();
            myDbDataAdapter.DeleteCommand.CommandType = System.Data.CommandType.Text;
            myDbDataAdapter.DeleteCommand.CommandText = "delete from tc_stuff where emp_id=@emp_id";
            // Only _parms[0], the emp_id parameter, is bound, since the delete is keyed by that
            // column alone; Update runs this command for rows marked Deleted.
            myDbDataAdapter.DeleteCommand.Parameters.Add(_parms[0]);

            try
            {
                myDbDataAdapter.Update(data, "tc_stuff");
                return true;
            }
            catch (System.Exception ex)
            {
                ClientLogManager.WriteError(ex);
                return false;
            }
        }


        protected override OleDbParameter[] GetParms()
        {
            // The order is fixed by the insert column list, with emp_id first so
            // DeleteDataByDataSet can take index 0; posdis is bound as Decimal and abolished as
            // Boolean, so those row values must convert to those types.
            OleDbParameter[] parms = {
												  new OleDbParameter("emp_id", OleDbType.VarChar, 20, "emp_id"),
												  new OleDbParameter("@emp_name", OleDbType.VarChar, 20, "emp_name"),
												  new OleDbParameter("@emp_ename", OleDbType.VarChar, 20, "emp_ename"),
												  new OleDbParameter("@id_no", OleDbType.VarChar, 20, "id_no"),
												  new OleDbParameter("@sex", OleDbType.VarChar, 1, "sex"),
												  new OleDbParameter("@duty", OleDbType.VarChar, 20, "duty"),
												  new OleDbParameter("@address", OleDbType.VarChar, 255, "address"),
												  new OleDbParameter("@phone", OleDbType.VarChar, 255, "phone"),
												  new OleDbParameter("@post", OleDbType.VarChar, 255, "post"),
												  new OleDbParameter("@remark", OleDbType.VarChar, 255, "remark"),
												  new OleDbParameter("@posdis", OleDbType.Decimal, 18, "posdis"),
												  new OleDbParameter("@abolished", OleDbType.Boolean, 1, "abolished")};
            return parms;
        }

        public string GetLastId(string storeId)
        {
            string fromid = "";
            // Counts rows in TDefEmp by its empid column rather than in tc_stuff; three matching
            // rows give "3".
            string sql = "SELECT count(empid) FROM TDefEmp WHERE store = '" + EscapeSql(storeId) + "'";
            object rs = OleDbHelp.ExecuteScalar(sql);
            if (rs != null)
                fromid = rs.ToString();

            return fromid;
        }

        public string GetStuffInfo(string empId,string storeId)
        {
            string rs = "";

            // The count comes back as text: "0" when the employee is not in that store, "1" for
            // one match, and more if emp_id repeats within the store.
            string sql = "SELECT count(emp_id) FROM tc_stuff WHERE emp_id='" + EscapeSql(empId) + "' and store = '"+EscapeSql(storeId)+"'";

            object rs1 = OleDbHelp.ExecuteScalar(sql);
            if (rs1 != null)
                rs = rs1.ToString();

            return rs;
        }

        public string GetSysuserInfo(string empId)
        {
            string rs = "";
            // Looks in sys_user instead of tc_stuff, so an unknown id gives "0".
            string sql = "SELECT count(user_id) FROM sys_user WHERE user_id='" + EscapeSql(empId) + "' ";
            object rs1 = OleDbHelp.ExecuteScalar(sql);
            if (rs1 != null)
                rs = rs1.ToString();
            return rs;
        }

        public string GetStuffInfo(string empId)
        {
            string rs = "";

            // Returns the emp_id itself when a row exists, and "" when the scalar is null, so the
            // result doubles as an existence test.
            string sql = "SELECT emp_id FROM tc_stuff WHERE emp_id='" + EscapeSql(empId) + "' ";

            object rs1 = OleDbHelp.ExecuteScalar(sql);
            if (rs1 != null)
                rs = rs1.ToString();

            return rs;
        }

        public string GetSleasName(string SleasId)
        {
            string rs = "";
            // Gives the emp_name for the id, or "" when the scalar is null.
            string sql = "SELECT emp_name FROM tc_stuff WHERE emp_id = '" + EscapeSql(SleasId) + "'";
            object rs1 = OleDbHelp.ExecuteScalar(sql);
            if (rs1 != null)
                rs = rs1.ToString();

            return rs;
        }

        private static string EscapeSql(string value)
        {
            // Doubles every single quote, so it's becomes it''s inside a quoted literal; null
            // stays null, and concatenating it into the SQL adds nothing, which leaves an empty
            // literal.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
