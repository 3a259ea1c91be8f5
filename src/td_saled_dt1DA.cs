/*
 * Writes and reads the payment lines of a sale in td_saled_dt1, where ref_no names the document
 * and line the row within it, and totals them per payment method for reports. Queries fill a new
 * td_saled_dt1Data through the inherited FillDataSet, while inserts, updates and deletes go
 * through DABase.OleDbRetailHelp, which receives the hasTrans flag unchanged where a method takes
 * one. XmlPosConfig.DBChoose decides the column set: the value 1 leaves describ out, and any other
 * value writes it. Text values pass through EscapeSql and report dates through ToAccessDate before
 * being spliced into the SQL.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using pos.ClientDataAccess;
using pos.ClientConfig;
using pos.ClientDataModel;

namespace pos.ClientDataAccess
{
	/// <summary>
	/// 付款方式数据层td_saled_dt1
	/// </summary>
	public class td_saled_dt1DA : DABase._OleDbRetailDABase
	{
		private const string mGetAll = @"select * from td_saled_dt1";
	    
		/// <summary>
		/// The parameterless constructor is the same as passing true; both store the GetParms array
		/// in the inherited _parms.
		/// </summary>
		public td_saled_dt1DA() :base(true)
		{
			_parms = GetParms();
		}

		public td_saled_dt1DA(bool isFill) :base(isFill)
		{
			_parms = GetParms();
		}

		/// <summary>
		/// 取得所有付款明细
		/// </summary>
		/// <returns></returns>
		public td_saled_dt1Data GetDataAll()
		{
			return (td_saled_dt1Data)FillDataSet(new td_saled_dt1Data(), mGetAll, "td_saled_dt1");
		}

		/// <summary>
		/// 取得付款方式
		/// </summary>
		/// <returns></returns>
		public td_saled_dt1Data GetPayWay(string refno)
		{
			string strSql = @"SELECT * FROM td_saled_dt1 where ref_no= '"+EscapeSql(refno)+"'";
			return (td_saled_dt1Data)FillDataSet(new td_saled_dt1Data(), strSql, "td_saled_dt1");
		}

        //根据指定单号查询零售单头（打印单据）
        public td_saled_dt1Data QueryHdRefNoBy(string refNo, string sql)
        {
            // The caller's sql is used as the head of the statement, so it must end with
            // whitespace, alias the filtered table as a and carry no WHERE of its own; for example
            // "select * from td_saled a " becomes "select * from td_saled a WHERE a.ref_no = 'X'".
            string strSql = sql + "WHERE a.ref_no = '" + EscapeSql(refNo) + "'";

            return (td_saled_dt1Data)FillDataSet(new td_saled_dt1Data(), strSql, "td_saled_dt1");
        }

        /// <summary>
		/// 向表中插入一行数据
		/// </summary>
		/// <param name="row"></param>
		/// <param name="hasTrans">是否使用事务</param>
		/// <returns>插入是否成功</returns>
		public bool InsertRow(DataRow row, bool hasTrans)
		{
			string strSql=string.Empty;
			// The row must carry every column read below, including ticketId, ticketAmount,
			// IfChange and describ, or the DataRow indexer throws before any SQL is run.
			string strref_no = row["ref_no"].ToString();//单据编码
			string strline = row["line"].ToString();//单据行号
			string strpayway = row["payway"].ToString();//付款方式
			string strpaynum = row["paynum"].ToString();//付款金额

            string ticketId = row["ticketId"].ToString();//收款券号
            string ticketAmount = row["ticketAmount"].ToString();//收款券冲抵金额
            string IfChange = row["IfChange"].ToString();//找零标志
			string Describ = row["describ"].ToString();//付款描述
			if(XmlPosConfig.DBChoose == 1)//非selvivo数据库
			{
				// Every value, line and paynum included, is sent as a quoted string and left to
				// the database to convert to the column type.
				strSql = @"insert into td_saled_dt1(ref_no,line,payway,paynum) values('"+
					EscapeSql(strref_no)+"','"+EscapeSql(strline)+"','"+EscapeSql(strpayway)+"','"+EscapeSql(strpaynum)+"')";
			}
			else//selvivo数据库
			{
				strSql = @"insert into td_saled_dt1(ref_no,line,payway,paynum,describ) values('"+
					EscapeSql(strref_no)+"','"+EscapeSql(strline)+"','"+EscapeSql(strpayway)+"','"+EscapeSql(strpaynum)+"','"+EscapeSql(Describ)+"')";
			}
			int result = DABase.OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, strSql,hasTrans);
			// Unlike the deletes, success here needs at least one affected row, so a statement
			// that inserts nothing returns false.
			return result > 0;
		}
        /// <summary>
        /// 向火车售货表中插入一行数据
        /// </summary>
        /// <param name="row"></param>
        /// <param name="hasTrans">是否使用事务</param>
        /// <returns>插入是否成功</returns>
        public bool InsertRowHJSY(DataRow row, bool hasTrans)
        {
            string strSql = string.Empty;
            string strref_no = row["ref_no"].ToString();//单据编码
            string strline = row["line"].ToString();//单据行号
            string strpayway = row["payway"].ToString();//付款方式
            string strpaynum = row["paynum"].ToString();//付款金额

            string ticketId = row["ticketId"].ToString();//收款券号
            string ticketAmount = row["ticketAmount"].ToString();//收款券冲抵金额
            string IfChange = row["IfChange"].ToString();//找零标志
            string Describ = row["describ"].ToString();//付款描述
            // Same as InsertRow with hasTrans, plus the vipno column in both branches, so the row
            // must also contain vipno.
            string strVipNo = row["vipno"].ToString();  //会员编号
            if (XmlPosConfig.DBChoose == 1)//非selvivo数据库
            {
                strSql = @"insert into td_saled_dt1(ref_no,line,payway,paynum,vipno) values('" +
                    EscapeSql(strref_no) + "','" + EscapeSql(strline) + "','" + EscapeSql(strpayway) + "','" + EscapeSql(strpaynum) + "','"+EscapeSql(strVipNo)+"')";
            }
            else//selvivo数据库
            {
                strSql = @"insert into td_saled_dt1(ref_no,line,payway,paynum,describ,vipno) values('" +
                    EscapeSql(strref_no) + "','" + EscapeSql(strline) + "','" + EscapeSql(strpayway) + "','" + EscapeSql(strpaynum) + "','" + EscapeSql(Describ) + "','"+EscapeSql(strVipNo)+"')";
            }
            int result = DABase.OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, strSql, hasTrans);
            return result > 0;
        }

        //付款明细中插入购物券信息
        public bool InsertTicketPayRow(DataRow row, string ticketPayway, bool hasTrans)
        {
            string strSql = string.Empty;
            string strref_no = row["ref_no"].ToString();//单据编码
            string strline = row["line"].ToString();//单据行号
            string strpayway = row["payway"].ToString();//付款方式
            string strpaynum = row["paynum"].ToString();//付款金额

            string ticketId = row["ticketId"].ToString();//收款券号
            // An empty or DBNull amount becomes "0"; ToString is called twice, once for the test
            // and once for the value.
            string ticketAmount = row["ticketAmount"].ToString()==""?"0":row["ticketAmount"].ToString();//收款券冲抵金额
            string IfChange = row["IfChange"].ToString();//找零标志

            // The match is an exact, case-sensitive string compare; with ticketPayway "05" a row
            // whose payway is "05" writes seven columns, while any other payway writes only
            // ref_no, line, payway and paynum.
            if (strpayway == ticketPayway)
            {
                strSql = @"insert into td_saled_dt1(ref_no,line,payway,paynum,TicketId,TicketAmount,IfChange) values('" +
                    EscapeSql(strref_no) + "','" + EscapeSql(strline) + "','" + EscapeSql(strpayway) + "','" + EscapeSql(strpaynum) + "','" + EscapeSql(ticketId) + "','" + EscapeSql(ticketAmount) + "','" + EscapeSql(IfChange) + "')";
            }
            else
            {
                strSql = @"insert into td_saled_dt1(ref_no,line,payway,paynum) values('" +
                    EscapeSql(strref_no) + "','" + EscapeSql(strline) + "','" + EscapeSql(strpayway) + "','" + EscapeSql(strpaynum) + "')";
            }
            int result = DABase.OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, strSql, hasTrans);
            return result > 0;
        }

		/// <summary>
		/// 向表中插入一行数据
		/// </summary>
		/// <param name="row"></param>
		/// <returns>插入是否成功</returns>
		public bool InsertRow(DataRow row)
		{
			// Runs the insert with hasTrans false.
			return InsertRow(row,false);
		}

		/// <summary>
		/// 修改数据表中的一行数据
		/// </summary>
		/// <param name="row"></param>
		/// <returns>修改是否成功</returns>
		public bool UpdateRow(DataRow row)
		{
			// OleDb binds ? markers by position, so the column names after row must follow the
			// marker order: the SET values first, then ref_no and line; an update that matches no
			// row still returns true.
			if(XmlPosConfig.DBChoose == 1)//非selvivo数据库
				return ExecuteRowCommand("update td_saled_dt1 set payway=?,paynum=? where ref_no=? and line=?", row, "payway", "paynum", "ref_no", "line") >= 0;
			return ExecuteRowCommand("update td_saled_dt1 set payway=?,paynum=?,describ=? where ref_no=? and line=?", row, "payway", "paynum", "describ", "ref_no", "line") >= 0;
		}

		/// <summary>
		/// 根据一主键删除数据行
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool DeleteRow(DataRow row)
		{
			string strref_no = row["ref_no"].ToString();
			string strline = row["line"].ToString();

			// line is compared as a quoted string, the same way InsertRow writes it.
			string strSql = "delete from td_saled_dt1 where ref_no='"+EscapeSql(strref_no)+"' and line = '"+EscapeSql(strline)+"' ";
			int result = DABase.OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, strSql);
			return result >= 0;
		}

		/// <summary>
		/// 清空付款明细表
		/// </summary>
		/// <returns></returns>
		public bool DeleteAll()
		{
			string strSql = "delete from td_saled_dt1";
			int result = DABase.OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, strSql);
			return result >= 0;
		}

		/// <summary>
		/// 根据单据编码删除付款明细
		/// </summary>
		/// <returns></returns>
		public bool DeleteByRefNo(string refno,bool hasTrans)
		{
			// Removes every payment line of the document in one statement; zero matching rows
			// still counts as success.
			string strSql = "delete from td_saled_dt1 where ref_no='"+EscapeSql(refno)+"' ";
			int result = DABase.OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, strSql,hasTrans);
			return result >= 0;
		}

		/// <summary>
		/// 取得参数数组
		/// </summary>
		/// <returns></returns>
		protected override OleDbParameter[] GetParms()
		{
			// Built by each constructor and kept in the inherited _parms for the base class.
			OleDbParameter[] parms = { 
									 new OleDbParameter("@ref_no", OleDbType.VarChar, 20,"store"),//单据编码
									 new OleDbParameter("@line", OleDbType.BigInt, 64,"style"),//单据行号
									 new OleDbParameter("@payway", OleDbType.VarChar, 4,"fprice"),//付款方式
									 new OleDbParameter("@paynum", OleDbType.Decimal, 16,"abolished")//付款金额
									 };

			return parms;
		}

        /// <summary>
        /// 取得报表付款方式汇总
        /// </summary>
        /// <param name="datebegin">日期从</param>
        /// <param name="dateend">日期至</param>
        /// <returns></returns>
        public td_saled_dt1Data GetPayWayAmount(string datebegin, string dateend, string storeid)
        {
            // Joins payment lines to td_saled headers with state 1, and to tc_payway read from
            // another Access file under XmlPosConfig.MainExePath through the bracketed path
            // syntax. Both date bounds are inclusive and the store must match, and rows are
            // grouped by payway and its description, so each method yields one row holding the sum
            // of paynum.
            string strSql = "SELECT a.payway,c.describ,sum(a.paynum) as paynum,sum(a.paynum) as payrate from td_saled_dt1 a,td_saled b,[" + XmlPosConfig.MainExePath + @"\SpiderKing60POS.mdb;pwd=DB_PASSWORD].tc_payway c WHERE a.ref_no = b.ref_no and b.state = 1 and a.payway = c.payway and b.post_date >= #" + ToAccessDate(datebegin) + "# and  b.post_date <= #" + ToAccessDate(dateend) + "# " + "and b.store = '" + EscapeSql(storeid) + "' GROUP BY a.payway,c.describ";
            return (td_saled_dt1Data)FillDataSet(new td_saled_dt1Data(), strSql, "td_saled_dt1");
        }

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? value : value.Replace("'", "''");
		}

		/// <summary>
		/// 将日期字符串转换为Access日期常量格式
		/// </summary>
		private static string ToAccessDate(string value)
		{
			// The invariant culture reads a slashed date month first; an input with no time
			// becomes 00:00:00, so an end bound given as a bare day stops at the start of that
			// day. Text that is not a date throws instead of reaching the query.
			DateTime date = DateTime.Parse(value, CultureInfo.InvariantCulture);
			return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}
}
