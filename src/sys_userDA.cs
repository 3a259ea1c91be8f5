/*
 * Manages sys_user rows in the main Access database and answers existence checks that join users
 * to tc_stuff and tc_store. Reads fill a typed sys_userData through the base FillDataSet.
 * Single-row changes embed quote-escaped values in SQL run by OleDbHelp. The DataSet-based insert
 * and delete drive the base data adapter with the positional parameters from GetParms.
 * Single-value lookups use OleDbHelp.ExecuteScalar, which runs on the shared connection and closes
 * it when no transaction is pending.
 */
#region using
using System;
using System.Data;
using System.Data.OleDb;
using pos.ClientConfig;
using pos.ClientDataModel;
using pos.ClientDataAccess.DABase;
#endregion //using

namespace pos.ClientDataAccess
{
    /// <summary>
    /// 系统用户信息访问
    /// </summary>
    public class sys_userDA : _OleDbDABase
    {
        #region SQL语句
        private const	string	mGetAll    = "select * from sys_user";
         #endregion //SQL语句

        #region 构造函数
        /// <summary>
        /// Both constructors store the list from GetParms in _parms, which InsertDataByDataSet and
        /// DeleteDataByDataSet later add to the adapter commands.
        /// </summary>
        public sys_userDA() : base(true)
        { _parms = GetParms();}
        public sys_userDA(bool isFull):base(isFull)
        { _parms = GetParms();}
         #endregion //构造函数

        #region 抽象函数的实现
        /// <summary>
        /// 获得对应列的参数信息
        /// </summary>
        protected override OleDbParameter[] GetParms()
        {
            // The order user_id, user_name, password, abolished matches the value list of the
            // adapter insert, which matters because OleDb binds parameters by position;
            // DeleteDataByDataSet uses only the first.
            OleDbParameter[] parms = new OleDbParameter[]{
                                                             new OleDbParameter("@user_id",OleDbType.VarChar,20,"user_id"),
                                                             new OleDbParameter("@user_name",OleDbType.VarChar,20,"user_name"),
                                                             new OleDbParameter("@password",OleDbType.VarChar,255,"password"),
                                                             new OleDbParameter("@abolished",	OleDbType.TinyInt,1,"abolished")
                                                         };
            return parms;
        }
        #endregion //抽象函数的实现

        #region 修改行
        /// <summary>
        /// 获得全部用户信息
        /// </summary>
        public sys_userData GetDataAll()
        {
            return (sys_userData)base.FillDataSet(new sys_userData(),mGetAll,"sys_user");
        }

        /// <summary>
        /// 获得门市对应的用户信息
        /// </summary>
        public sys_userData GetDataByStore(string Store)
        {
            // The inner join keeps only users whose user_id appears as an emp_id in tc_stuff for
            // the given store.
            string cmdSql="select a.* from sys_user a inner join tc_stuff b on b.emp_id = a.user_id where b.store = '"+OleDbHelp.EscapeText(Store)+"' ";
            return (sys_userData)base.FillDataSet(new sys_userData(),cmdSql,"sys_user");
        }

        /// <summary>
        /// 获得用户编号对应的用户信息
        /// </summary>
        public sys_userData GetDataByUserId(string userId)
        {
            string cmdSql="select * from sys_user where user_id = '" + OleDbHelp.EscapeText(userId) + "' ";
            return (sys_userData)base.FillDataSet(new sys_userData(), cmdSql, "sys_user");
        }

        /// <summary>
        /// 增加一行数据
        /// </summary>
        /// <param name="row">待增加的行</param>
        /// <returns>执行成功返回true,失败false</returns>
        public bool InsertRow(DataRow row)
        {
            // The public overload passes hasTrans false, so the shared connection is closed after
            // a successful insert.
            return InsertRow(row,false);
        }
        private bool InsertRow(DataRow row,bool hasTrans)
        {
            //返回受影响的行数
            string user_id = OleDbHelp.EscapeText(row["user_id"].ToString());
            string user_name=OleDbHelp.EscapeText(row["user_name"].ToString());
            string password=OleDbHelp.EscapeText(row["password"].ToString());
            string abolished=OleDbHelp.EscapeText(row["abolished"].ToString());
            // An empty abolished value, as from DBNull, is stored as '0'.
            if (abolished.Length == 0) abolished = "0";


            // password is a reserved word in Access SQL, so the column name is bracketed here and
            // in the UPDATE below.
            string cmdSql = "insert into sys_user(user_id,user_name,[password],abolished) values('" + user_id + "',"
                + "'" + user_name + "','" + password + "','" + abolished + "')";
            // This three-argument overload lets errors propagate as exceptions rather than
            // returning -1, so false here means no row was inserted.
            return (OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdSql,hasTrans) > 0);
        }

        /// <summary>
        /// 修改数据行
        /// </summary>
        public bool UpdateRow(DataRow row)
        {
            string user_id = OleDbHelp.EscapeText(row["user_id"].ToString());
            string password = OleDbHelp.EscapeText(row["password"].ToString());
            string user_name=OleDbHelp.EscapeText(row["user_name"].ToString());


            // Only password and user_name change; abolished is left as stored and user_id selects
            // the row.
            string cmdSql = "update sys_user set [password]='" + password + "',user_name='" + user_name +
                "'  where user_id='" + user_id + "' ";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdSql); 
            // True for any result of zero or more, so an update that matched no user still returns
            // true.
            return result >= 0;
        }

        /// <summary>
        /// 删除数据行
        /// </summary>
        public bool DeleteRow(DataRow row)
        {
            string user_id = OleDbHelp.EscapeText(row["user_id"].ToString());

            string cmdSql = "delete from sys_user where user_id='" + user_id + "' ";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdSql);
            // As with the update, zero deleted rows still return true.
            return result >= 0;
        }

        /// <summary>
        /// 清空sys_user表
        /// </summary>
        public bool DeleteAll()
        {
            string cmdSql = "delete from sys_user";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text,cmdSql);
            return result >= 0;
        }


        /// <summary>
		///  插入指定记录
		/// </summary>
		public bool InsertDataByDataSet(DataSet data)
        {
            // The insert command is configured after PrepareInsert and before Update, which sends
            // each Added row of the sys_user table through it.
            PrepareInsert();
            myDbDataAdapter.InsertCommand.CommandType = CommandType.Text;
            myDbDataAdapter.InsertCommand.CommandText =
                "insert into sys_user(user_id,user_name,[password],abolished) " +
                " values(@user_id,@user_name,@password,@abolished) ";

            //插入参数
            for (int i = 0; i < _parms.Length; i++)
            {
                // Each parameter's source column maps it to a field of the row being inserted;
                // OleDb ignores the @names in the SQL and goes only by order.
                myDbDataAdapter.InsertCommand.Parameters.Add(_parms[i]);
            }

            try 
            {
                // Any failure during Update is logged and reported as false.
                myDbDataAdapter.Update(data, "sys_user");
                return true;
            }
            catch (Exception ex)
            {
                ClientLogManager.WriteError(ex);
                return false;
            }
        }
        #endregion //修改行

        #region public函数
        /// <summary>
		///  删除指定记录
		/// </summary>
		public bool DeleteDataByDataSet(DataSet data)
        {
            // Update sends each Deleted row of the sys_user table through this command, keyed on
            // user_id alone.
            PrepareDelete();
            myDbDataAdapter.DeleteCommand.CommandType = CommandType.Text;
            myDbDataAdapter.DeleteCommand.CommandText =
                "delete from sys_user where user_id=@user_id";

            //插入参数
            myDbDataAdapter.DeleteCommand.Parameters.Add(_parms[0]);

            try 
            {
                myDbDataAdapter.Update(data, "sys_user");
                return true;
            }
            catch (Exception ex)
            {
                ClientLogManager.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// 根据条件判断用户是否存在
        /// </summary>
        public bool GetUserByUserIdAndStore(string userId, string store, int parm)
        {
            // parm picks the query: 9 checks user_id alone, 1 also needs a tc_stuff row for that
            // user in the store, and 2 accepts any store sharing the given store's storebuyer.
            string cmdSql = "";
            //如果参数为'9'(岗位)==>EnterForm,则只判断user_id
            if (parm == 9)
            {
                cmdSql = "select count(*) from sys_user where user_id = '" + OleDbHelp.EscapeText(userId) + "'";
            }
            //如果参数为'1-门市'(用户)==>EditForm,则判断user_id and store
            if (parm == 1)
            {
                cmdSql = "select count(*) from sys_user as u,tc_stuff as s  where u.user_id=s.emp_id and u.user_id = '" +
                    OleDbHelp.EscapeText(userId) + "' and s.store='" + OleDbHelp.EscapeText(store) + "'";
            }
            //如果参数为'2-采购商'(用户)==>AxEditForm,则判断user_id及门市所属采购商
            if (parm == 2)
            {
                // The subquery collects the storebuyer values of the given store, so a user counts
                // when any of their stores shares one.
                cmdSql = "SELECT count(*) FROM sys_user AS u, tc_stuff AS s, tc_store AS o WHERE u.user_id=s.emp_id And s.store=o.store And u.user_id='"
                    + OleDbHelp.EscapeText(userId) + "' and o.storebuyer in (select storebuyer from tc_store where store= '" + OleDbHelp.EscapeText(store) + "')";
            }
            //执行返回布尔值
            int result = int.Parse(pos.ClientDataAccess.DABase.OleDbHelp.ExecuteScalar(cmdSql).ToString());
            // The count comes back as an object, goes through text to int, and any positive count
            // means the user exists.
            return result > 0;
        }
        /// <summary>
		/// 根据员工编号取得ifposchgadj的值
		/// </summary>
		public string getIsPosChgAdj(string parmUserID)
		{
			// Stays empty when ExecuteScalar returns null, which happens when no staff row matches
			// or when an error was logged.
			string parmRetIsPosChgAdj = "";

			string cmdText = "SELECT ifposchgadj FROM tc_stuff WHERE emp_id = '" + OleDbHelp.EscapeText(parmUserID) + "'";

			object obj = pos.ClientDataAccess.DABase.OleDbHelp.ExecuteScalar(cmdText);

			if (obj != null)
			{
				// A database NULL also yields an empty string, since the text form of DBNull is
				// empty.
				parmRetIsPosChgAdj = obj.ToString();
			}

			return parmRetIsPosChgAdj;
		}
		#endregion //public函数

    }
}
