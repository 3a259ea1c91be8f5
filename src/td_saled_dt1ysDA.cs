/*
 * Keeps a second set of payment lines in td_saled_dt1ys, one row per ref_no and line, where each
 * row also records payContrlType, feeDis and countMult. Lookups fill a new td_saled_dt1ysData
 * through the inherited FillDataSet, and every write goes through DABase.OleDbRetailHelp, passing
 * on hasTrans where the method has one. XmlPosConfig.DBChoose equal to 1 leaves the describ column
 * out of inserts and updates; any other value includes it. The report method totals these lines
 * per payment method by joining sale headers and a payment-method table held in another database
 * file.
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
	/// 付款方式数据层td_saled_dt1ys
	/// </summary>
	public class td_saled_dt1ysDA : DABase._OleDbRetailDABase
	{
		private const string mGetAll = @"select * from td_saled_dt1ys";
	    
		/// <summary>
		/// Equivalent to passing true; each constructor fills _parms from GetParms.
		/// </summary>
		public td_saled_dt1ysDA() :base(true)
		{
			_parms = GetParms();
		}

		public td_saled_dt1ysDA(bool isFill) :base(isFill)
		{
			_parms = GetParms();
		}

		/// <summary>
		/// 取得所有付款明细
		/// </summary>
		/// <returns></returns>
		public td_saled_dt1ysData GetDataAll()
		{
			return (td_saled_dt1ysData)FillDataSet(new td_saled_dt1ysData(), mGetAll, "td_saled_dt1ys");
		}

		/// <summary>
		/// 取得付款方式
		/// </summary>
		/// <returns></returns>
		public td_saled_dt1ysData GetPayWay(string refno)
		{
			string strSql = @"SELECT * FROM td_saled_dt1ys where ref_no= '"+EscapeSql(refno)+"'";
			return (td_saled_dt1ysData)FillDataSet(new td_saled_dt1ysData(), strSql, "td_saled_dt1ys");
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
			string strref_no = row["ref_no"].ToString();//单据编码
			string strline = row["line"].ToString();//单据行号
			string strpayway = row["payway"].ToString();//付款方式
			string strpaynum = row["paynum"].ToString();//付款金额

            string ticketId = row["ticketId"].ToString();//收款券号
            string ticketAmount = row["ticketAmount"].ToString();//收款券冲抵金额
            string IfChange = row["IfChange"].ToString();//找零标志
			string Describ = row["describ"].ToString();//付款描述

            // These three fields are written in every insert branch and by UpdateRow, so the row
            // must contain them, as well as the ticket and describ columns read above, or the
            // indexer throws.
            string strpayContrlType = row["payContrlType"].ToString();//付款明细的类型相关信息
            string strfeeDis = row["feeDis"].ToString();//--付款单费率
            string strcountMult = row["countMult"].ToString();//--付款方式倍数（默认1倍）
            
			if(XmlPosConfig.DBChoose == 1)//非selvivo数据库
			{
				// All values go in as quoted strings, including line, paynum, feeDis and
				// countMult, so their conversion is left to the database.
				strSql = @"insert into td_saled_dt1ys(ref_no,line,payway,paynum,payContrlType,feeDis,countMult) values('" +
					EscapeSql(strref_no)+"','"+EscapeSql(strline)+"','"+EscapeSql(strpayway)+"','"+EscapeSql(strpaynum)+
                    "','" + EscapeSql(strpayContrlType) + "','" + EscapeSql(strfeeDis) + "','" + EscapeSql(strcountMult) + "')";
			}
			else//selvivo数据库
			{
				strSql = @"insert into td_saled_dt1ys(ref_no,line,payway,paynum,describ,payContrlType,feeDis,countMult) values('" +
					EscapeSql(strref_no)+"','"+EscapeSql(strline)+"','"+EscapeSql(strpayway)+"','"+EscapeSql(strpaynum)+"','" + EscapeSql(Describ) + 
                    "','"+EscapeSql(strpayContrlType)+"','"+EscapeSql(strfeeDis)+"','"+EscapeSql(strcountMult)+"')";
			}
			int result = DABase.OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, strSql,hasTrans);
			// True only when a row was actually inserted; a count of 0 is failure here, unlike the
			// deletes below.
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
            // An empty voucher amount is written as "0", as in td_saled_dt1DA.
            string ticketAmount = row["ticketAmount"].ToString()==""?"0":row["ticketAmount"].ToString();//收款券冲抵金额
            string IfChange = row["IfChange"].ToString();//找零标志

            string strpayContrlType = row["payContrlType"].ToString();//付款明细的类型相关信息
            string strfeeDis = row["feeDis"].ToString();//--付款单费率
            string strcountMult = row["countMult"].ToString();//--付款方式倍数（默认1倍）

            // An exact, case-sensitive compare selects the branch: a matching payway stores
            // TicketId, TicketAmount and IfChange, while any other payway still stores
            // TicketAmount, which is "0" when the row had none.
            if (strpayway == ticketPayway)
            {
                strSql = @"insert into td_saled_dt1ys(ref_no,line,payway,paynum,TicketId,TicketAmount,IfChange,payContrlType,feeDis,countMult) values('" +
                    EscapeSql(strref_no) + "','" + EscapeSql(strline) + "','" + EscapeSql(strpayway) + "','" + EscapeSql(strpaynum) + "','" + EscapeSql(ticketId) + "','" + EscapeSql(ticketAmount) + "','" + EscapeSql(IfChange) +
                    "','" + EscapeSql(strpayContrlType) + "','" + EscapeSql(strfeeDis) + "','" + EscapeSql(strcountMult) + "')";
            }
            else
            {
                strSql = @"insert into td_saled_dt1ys(ref_no,line,payway,paynum,TicketAmount,payContrlType,feeDis,countMult) values('" +
                    EscapeSql(strref_no) + "','" + EscapeSql(strline) + "','" + EscapeSql(strpayway) + "','" + EscapeSql(strpaynum) + "','" + EscapeSql(ticketAmount) + "','" +
                    EscapeSql(strpayContrlType) + "','" + EscapeSql(strfeeDis) + "','" + EscapeSql(strcountMult) + "')";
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
			// The insert runs with hasTrans false.
			return InsertRow(row,false);
		}

		/// <summary>
		/// 修改数据表中的一行数据
		/// </summary>
		/// <param name="row"></param>
		/// <returns>修改是否成功</returns>
		public bool UpdateRow(DataRow row)
		{
			// The ? markers are bound by position, so the column names must stay in the same order
			// as the markers: the SET columns first, then ref_no and line; matching no row still
			// returns true.
			if(XmlPosConfig.DBChoose == 1)//非selvivo数据库
				return ExecuteRowCommand("update td_saled_dt1ys set payway=?,paynum=?,payContrlType=?,feeDis=?,countMult=? where ref_no=? and line=?", row, "payway", "paynum", "payContrlType", "feeDis", "countMult", "ref_no", "line") >= 0;
			return ExecuteRowCommand("update td_saled_dt1ys set payway=?,paynum=?,describ=?,payContrlType=?,feeDis=?,countMult=? where ref_no=? and line=?", row, "payway", "paynum", "describ", "payContrlType", "feeDis", "countMult", "ref_no", "line") >= 0;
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

			// line is compared as a quoted string, matching how InsertRow stores it.
			string strSql = "delete from td_saled_dt1ys where ref_no='"+EscapeSql(strref_no)+"' and line = '"+EscapeSql(strline)+"' ";
			int result = DABase.OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, strSql);
			return result >= 0;
		}

		/// <summary>
		/// 清空表
		/// </summary>
		/// <returns></returns>
		public bool DeleteAll()
		{
			string strSql = "delete from td_saled_dt1ys";
			int result = DABase.OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, strSql);
			return result >= 0;
		}

		/// <summary>
		/// 根据单据编码删除付款明细
		/// </summary>
		/// <returns></returns>
		public bool DeleteByRefNo(string refno,bool hasTrans)
		{
			// Deletes all lines of the document at once and passes hasTrans through; finding no
			// lines is still success.
			string strSql = "delete from td_saled_dt1ys where ref_no='"+EscapeSql(refno)+"' ";
			int result = DABase.OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, strSql,hasTrans);
			return result >= 0;
		}

		/// <summary>
		/// 取得参数数组
		/// </summary>
		/// <returns></returns>
		protected override OleDbParameter[] GetParms()
		{
			// Created per instance by the constructors and stored in the inherited _parms.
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
        public td_saled_dt1ysData GetPayWayAmount(string datebegin, string dateend, string storeid)
        {
            // Only headers with state 1 in the given store count; both date bounds are inclusive.
            // payway is matched against tc_payway in an external Access file under
            // XmlPosConfig.MainExePath, and the sums are grouped by payway and description, so
            // each method yields one row.
            string strSql = "SELECT a.payway,c.describ,sum(a.paynum) as paynum,sum(a.paynum) as payrate from td_saled_dt1ys a,td_saled b,[" + XmlPosConfig.MainExePath + @"\SpiderKing60POS.mdb;pwd=DB_PASSWORD].tc_payway c WHERE a.ref_no = b.ref_no and b.state = 1 and a.payway = c.payway and b.post_date >= #" + ToAccessDate(datebegin) + "# and  b.post_date <= #" + ToAccessDate(dateend) + "# " + "and b.store = '" + EscapeSql(storeid) + "' GROUP BY a.payway,c.describ";
            return (td_saled_dt1ysData)FillDataSet(new td_saled_dt1ysData(), strSql, "td_saled_dt1ys");
        }

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		private static string EscapeSql(string value)
		{
			// Doubles single quotes so a value cannot end its quoted literal early, for example
			// a'b becomes a''b; null is returned unchanged.
			return value == null ? value : value.Replace("'", "''");
		}

		/// <summary>
		/// 将日期字符串转换为Access日期常量格式
		/// </summary>
		private static string ToAccessDate(string value)
		{
			// Parsing with the invariant culture reads slashed dates month first and throws on
			// text that is not a date; a date given without a time turns into 00:00:00 in the
			// output.
			DateTime date = DateTime.Parse(value, CultureInfo.InvariantCulture);
			return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}
}
