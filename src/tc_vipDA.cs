/*
 * Reads, inserts and deletes rows of the tc_vip table by building SQL text, with disc_type as the
 * number that selects rows for lookup and deletion. Reads go through the inherited FillDataSet
 * into a new tc_vipData set filled under the table name tc_vip. Writes run through
 * DABase.OleDbHelp.ExecuteNonQuery and count as successful whenever the affected-row count is not
 * negative. Both constructors cache the GetParms array in the inherited _parms field before any
 * other method is called.
 */
using System;
using System.Data;
using System.Data.OleDb;
using pos.ClientDataAccess;
using pos.ClientDataModel;

namespace pos.ClientDataAccess
{
	/// <summary>
	/// 会员数据层－VIP
	/// </summary>
	public class tc_vipDA : DABase._OleDbDABase
	{
		private const string mGetAll = @"select * from tc_vip";

		/// <summary>
		/// The parameterless constructor behaves like passing true to the other one, so both paths
		/// end with _parms filled.
		/// </summary>
		public tc_vipDA() :base(true)
		{
			_parms = GetParms();
		}

		public tc_vipDA(bool isFill) :base(isFill)
		{
			_parms = GetParms();
		}

		/// <summary>
		/// 取得所有会员类型
		/// </summary>
		/// <returns></returns>
		public tc_vipData GetDataAll()
		{
			return (tc_vipData)FillDataSet(new tc_vipData(), mGetAll, "tc_vip");
		}

        /// <summary>
        /// 根据折扣类型取得数据
        /// </summary>
        public tc_vipData GetDataByType(int type)
        {
            // type is an int, so it is appended as a bare number with no quotes; for example type
            // 2 gives select * from tc_vip where disc_type=2.
            string strSql = "select * from tc_vip where disc_type=" + type + " ";
            return (tc_vipData)FillDataSet(new tc_vipData(), strSql, "tc_vip");
        }
		/// <summary>
		/// 根据会员类型删除数据行
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool DeleteRow(DataRow row)
		{
			string strDisc_type = row["disc_type"].ToString();

			// disc_type is written unquoted, so the row's value must read as a numeric literal; a
			// delete that matches no row still returns true, because 0 passes the >= 0 test.
			string strSql = "delete from tc_vip where disc_type="+strDisc_type+" ";
			int result = DABase.OleDbHelp.ExecuteNonQuery(CommandType.Text, strSql);
			return result >= 0;
		}

		/// <summary>
		/// 清空会员类型表
		/// </summary>
		/// <returns></returns>
		public bool DeleteAll()
		{
			string strSql = "delete from tc_vip";
			int result = DABase.OleDbHelp.ExecuteNonQuery(CommandType.Text, strSql);
			return result >= 0;
		}

		/// <summary>
		/// 向表中插入一行数据
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool InsertRow(DataRow row)
		{
			if(row == null)
			{
				return false;
			}

            string strdisc_type = row["disc_type"].ToString(); //--会员类型
            string strtype_name = row["type_name"].ToString(); //--类型名称
            string strup_amount = row["up_amount"].ToString(); //--最低金额
			string strabolished = row["abolished"].ToString();//--废除标志
			// A DBNull field also becomes an empty string through ToString, so a missing flag is
			// stored as 0.
			if (strabolished.Length == 0) strabolished = "0";

			if (strdisc_type.Length == 0)//会员类型
            {
                strdisc_type = "0";
            }
			
			string strSql;
            // up_amount and abolished are sent quoted and left to Access to convert.
            strSql = @"insert into tc_vip(disc_type,type_name,up_amount,abolished) values(" +
                    strdisc_type + ",'" + EscapeSql(strtype_name) + "','" + EscapeSql(strup_amount) + "','" + EscapeSql(strabolished) + "') ";
			int result = DABase.OleDbHelp.ExecuteNonQuery(CommandType.Text, strSql);
			return result >= 0;
		}

		/// <summary>
		/// 取得参数数组
		/// </summary>
		/// <returns></returns>
		protected override OleDbParameter[] GetParms()
		{
			OleDbParameter[] parms = { 
									 new OleDbParameter("@disc_type", OleDbType.Numeric, 20, "disc_type"),//会员类型
									 new OleDbParameter("@type_name", OleDbType.Integer, 20, "type_name"),//类型名称	
									 new OleDbParameter("@up_amount", OleDbType.Decimal, 16, "up_amount"),//最低金额
									 new OleDbParameter("@abolished", OleDbType.TinyInt,1, "abolished"),//废除标志 
									 };
			return parms;
		}

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		private static string EscapeSql(string value)
		{
			// Doubles each single quote so the value stays inside its quoted literal, for example
			// a'b becomes a''b; null comes back as null.
			return value == null ? value : value.Replace("'", "''");
		}
	}
}
