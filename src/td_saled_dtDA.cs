/*
 * Reads and writes td_saled_dt receipt item lines over OleDb and fills the typed td_saled_dtData
 * for callers. Writes come in two forms: concatenated SQL, where SqlText doubles single quotes and
 * SqlDate strips '#', and UpdateRow, which binds positional parameters through ExecuteRowCommand.
 * The report methods join lines to their td_saled header and mostly keep only headers with state =
 * 1 inside an inclusive date range. Some queries join tables held in a second .mdb file under
 * XmlPosConfig.MainExePath, using the bracketed path syntax. Methods that take hasTrans join a
 * transaction the caller has already opened, as td_saledBillDA does.
 */
using System;
using System.Data;
using System.Data.OleDb;
using pos.ClientDataModel;
using pos.ClientConfig;
using pos.ClientDataAccess.DABase;

namespace pos.ClientDataAccess
{
	public class td_saled_dtDA : _OleDbRetailDABase
	{
		#region Constructor
		public td_saled_dtDA()
			: base(true)
		{
			// Both constructors load the parameter array from the overridden GetParms after the
			// base constructor has run.
			_parms = GetParms();
		}

		public td_saled_dtDA(bool isFill)
			: base(isFill)
		{
			_parms = GetParms();
		}
		#endregion

		#region Sql String
		private const string mGetAll = @"select * from td_saled_dt";
		#endregion

		#region Sql Values
		private static string SqlText(string value)
		{
			// Doubles each single quote so the value fits inside a '...' literal, e.g. O'Neil
			// becomes O''Neil. Null passes through, and string concatenation then turns it into
			// empty text.
			return value == null ? value : value.Replace("'", "''");
		}

		private static string SqlDate(string value)
		{
			// Removes every '#' so the value can sit between the # delimiters of a date literal
			// without ending it early.
			return value == null ? value : value.Replace("#", string.Empty);
		}
		#endregion

		#region Methods
		/// <summary>
		/// 获取所有数据
		/// </summary>
		/// <returns></returns>
		public td_saled_dtData GetDataAll()
		{
			return (td_saled_dtData)FillDataSet(new td_saled_dtData(), mGetAll, "td_saled_dt");
		}

		public td_saled_dtData GetRetailData(string refno)
		{
			string sql =
				@"select a.*,b.attrib1,b.attrib2,b.attrib3,b.attrib6,b.attrib9,b.attrib11,b.attrib12,b.attrib13,"
				+ @"b.attrib14,b.attrib15,b.attrib16,b.attrib17,b.attrib18,b.attrib19,b.attrib20,b.attrib10,b.attrib4,b.attrib5,b.attrib7,"
				+ @"b.attrib8,b.unit from td_saled_dt a, [" + XmlPosConfig.MainExePath + @"\SpiderKing60POS.mdb;pwd=YOUR_DB_PASSWORD].tc_style b"
				+ @" where a.spflag = 0 and a.style = b.style and a.ref_no='" + SqlText(refno) + @"' ";
			// An item line whose style has no tc_style row is dropped by the join, and only lines
			// with spflag = 0 are returned.
			return (td_saled_dtData)FillDataSet(new td_saled_dtData(), sql, "td_saled_dt");
		}

		public td_saled_dtData GetRetailAddStyleNameData(string refno)
		{
			// Same receipt and spflag filter as GetRetailData but without the style join, so lines
			// are kept even when no style record exists.
			string sql =
				@"select * from td_saled_dt where spflag=0 and ref_no='" + SqlText(refno) + @"' ";
			return (td_saled_dtData)FillDataSet(new td_saled_dtData(), sql, "td_saled_dt");
		}

		public td_saled_dtData GetUnUpQtyToStock()
		{
			// Totals quantity per sku over receipts whose header has transstate = 0 and state = 1.
			// The filled table holds only the sku and qty columns.
			string sql = @"SELECT a.sku, SUM(a.qty) AS qty FROM td_saled_dt AS a, td_saled AS b"
				+ @" WHERE a.ref_no=b.ref_no And b.transstate=0 And b.state = 1 GROUP BY a.sku ";

			return (td_saled_dtData)FillDataSet(new td_saled_dtData(), sql, "td_saled_dt");
		}

		/// <summary>
		/// 插入数据集
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool InsertRow(DataRow row,bool hasTrans)
		{
			string sql = string.Empty;

			#region field vars
			// Each column is read as text, and DBNull becomes an empty string. A missing column
			// makes the indexer throw.
			string ref_no = row["ref_no"].ToString();
			string line = row["line"].ToString();
			string sku = row["sku"].ToString();
			string style = row["style"].ToString();
			string clr = row["clr"].ToString();
			string size = row["size"].ToString();
			string qty = row["qty"].ToString();
			string price = row["price"].ToString();
			string discount = row["discount"].ToString();
			string fprice = row["fprice"].ToString();
			string amount = row["amount"].ToString();
			string spflag = row["spflag"].ToString();
			string tflag = row["tflag"].ToString();
			string sales = row["sales"].ToString();
			string iflock = row["iflock"].ToString();
			string ifvipdeal = row["ifvipdeal"].ToString();
			string ifspecial = row["ifspecial"].ToString();
			string ifdiscount = row["ifdiscount"].ToString();
			string tprice =row["tprice"].ToString();
			string pre_qty =row["pre_qty"].ToString();
			string myStatusText = row["MyStatusText"].ToString();
			string ishand = row["Ishand"].ToString();

			// An empty spflag defaults to "0". The lock, VIP, special and discount flags and
			// tprice and pre_qty are always written as "0", whatever the row holds.
			if (spflag == "") spflag = "0";
			iflock ="0";
			ifvipdeal = "0";
			ifspecial = "0";
			ifdiscount = "0";
			tprice = "0";
			pre_qty = "0";

			// Keeps only the first five characters of the discount text, e.g. "0.856789" becomes
			// "0.856", while "0.8" is unchanged.
			if (discount.Length > 5) discount = discount.Substring(0, 5);
			#endregion

			// Every value is quoted as text. The six constant fields are not passed through
			// SqlText because they are always "0".
			sql = @"insert into td_saled_dt(ref_no,line,sku,style,clr,[size],qty,price,discount,fprice,amount,spflag,tflag,"
				+ @"sales,iflock,ifvipdeal,ifspecial,ifdiscount,tprice,pre_qty,MyStatusText,Ishand) "
				+ @"values('" + SqlText(ref_no) + @"','" + SqlText(line) + @"','" + SqlText(sku) + @"','" + SqlText(style) + @"','" + SqlText(clr) + @"','" + SqlText(size) + @"','"
				+ SqlText(qty) + @"','" + SqlText(price) + @"','" + SqlText(discount) + @"','" + SqlText(fprice) + @"','" + SqlText(amount) + @"','" + SqlText(spflag) + @"','" + SqlText(tflag) + @"','"
				+ SqlText(sales) + @"','" + iflock + "','" + ifvipdeal + "','" + ifspecial + "','" + ifdiscount + @"','"
				+ tprice + "','" + pre_qty + "','" + SqlText(myStatusText) + "','" + SqlText(ishand) + "')";

			// hasTrans is handed to the helper, and the result is true only when at least one row
			// was inserted.
			return OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, sql, hasTrans) > 0;
		}

		/// <summary>
		/// 插入数据集
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool InsertRow(DataRow row)
		{
			// Runs the insert without joining a transaction.
			return InsertRow(row, false);
		}

		public bool UpdateRow(DataRow row)
		{
			// OleDb binds ? placeholders by position, so the column names passed to
			// ExecuteRowCommand must follow the same order, with ref_no and line last for the
			// where clause. Any non-negative count, including 0 rows matched, counts as success.
			string sql = "update td_saled_dt set sku=?,style=?,clr=?,[size]=?,qty=?,price=?,discount=?,fprice=?,amount=?,spflag=?,tflag=?,sales=?,MyStatusText=?,Ishand=? where ref_no=? and line=?";
			return ExecuteRowCommand(sql, row, "sku", "style", "clr", "size", "qty", "price", "discount", "fprice", "amount", "spflag", "tflag", "sales", "MyStatusText", "Ishand", "ref_no", "line") >= 0;
		}

		/// <summary>
		/// 删除数据
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool DeleteRow(DataRow row)
		{
			string ref_no = row["ref_no"].ToString();
			string line = row["line"].ToString();

			// A line is identified by ref_no together with line.
			string sql = @"delete from td_saled_dt where ref_no='" + SqlText(ref_no) + @"' and line = '" + SqlText(line) + @"' ";

			int iRel = OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, sql);
			// Deleting zero rows is still reported as success.
			return (iRel >= 0);
		}

		public bool DeleteAll()
		{
			// Removes every item line of every receipt.
			string sql = @"delete from td_saled_dt";

			int iRel = OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, sql);
			return (iRel >= 0);
		}

		/// <summary>
		/// 执行数据导入操作
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public bool InsertData(DataSet data)
		{
			#region Check Input
			// Returns false when the DataSet is null or has no td_saled_dt table.
			if (data == null || data.Tables["td_saled_dt"] == null) return false;
			#endregion

			// All inserts share one transaction. An exception rolls back and returns false without
			// logging, and a false from InsertRow is not checked.
			OleDbRetailHelp.BeginTransaction();
			try
			{
				//执行插入操作
				foreach (DataRow row in data.Tables["td_saled_dt"].Rows)
					if (row.RowState != DataRowState.Deleted) InsertRow(row, true);
				OleDbRetailHelp.CommitTransaction();
				return true;
			}
			catch
			{
				OleDbRetailHelp.RollbackTransaction();
				return false;
			}
		}

		public bool DeleteByRefNo(string refno, bool hasTrans)
		{
			// Removes all lines of one receipt; td_saledBillDA calls this inside its own
			// transaction.
			string sql = @"delete from td_saled_dt where ref_no='" + SqlText(refno) + @"' ";

			int iRel = OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, sql, hasTrans);
			return (iRel >= 0);
		}

		#endregion

		#region Create OleDbParameter
		protected override OleDbParameter[] GetParms()
		{
			// Builds the parameter array stored by the constructors; each entry gives a name,
			// OleDbType, size and source column.
			OleDbParameter[] parms ={
									 new OleDbParameter("@ref_no",OleDbType.VarChar,20,"store"),
									 new OleDbParameter("@line",OleDbType.BigInt,64,"style"),
									 new OleDbParameter("@sku",OleDbType.VarChar,20,"fprice"),
									 new OleDbParameter("@style",OleDbType.VarChar,20,"store"),
									 new OleDbParameter("@clr",OleDbType.VarChar,20,"style"),
									 new OleDbParameter("@size",OleDbType.VarChar,20,"fprice"),
									 new OleDbParameter("@qty",OleDbType.BigInt,64,"store"),
									 new OleDbParameter("@price",OleDbType.Decimal,16,"style"),
									 new OleDbParameter("@discount",OleDbType.Decimal,16,"fprice"),
									 new OleDbParameter("@fprice",OleDbType.Decimal,16,"store"),
									 new OleDbParameter("@amount",OleDbType.Decimal,16,"style"),
									 new OleDbParameter("@sales",OleDbType.VarChar,10,"store"),
									 new OleDbParameter("@skustatus",OleDbType.Numeric,20,"fprice")
								 };
			return parms;
		}
		#endregion

		#region Other by SP

		public td_saled_dtData GetSalesRecordByDate(string datebegin, string dateend)
		{
			// Totals quantity and amount per salesperson (the line's sales column) for receipts
			// with state = 1 posted within the inclusive range, largest amount first.
			string sql = @"SELECT sum(a.qty) AS TQty, sum(a.amount) AS TAmount, sales FROM td_saled_dt AS a, td_saled AS b"
			+ @" WHERE a.ref_no = b.ref_no and b.state = 1 and b.post_date >= #" + SqlDate(datebegin) + @"# and  b.post_date <= #"
			+ SqlDate(dateend) + @"# GROUP BY sales ORDER BY sum(a.amount) DESC ";
			return (td_saled_dtData)FillDataSet(new td_saled_dtData(), sql, "td_saled_dt");
		}

		public td_saled_dtData GetStyleRecordByDate(string datebegin, string dateend)
		{
			// Groups by style and price, so one style sold at two prices gives two rows.
			string sql = @"SELECT sum(a.qty) AS TQty, a.price,sum(a.amount) AS TAmount, a.style FROM td_saled_dt AS a, td_saled AS b"
				+ @" WHERE a.ref_no = b.ref_no and b.state = 1 and b.post_date >= #" + SqlDate(datebegin) + @"# and  b.post_date <= #"
				+ SqlDate(dateend) + @"# GROUP BY a.style,a.price ORDER BY sum(a.amount) DESC ";
			return (td_saled_dtData)FillDataSet(new td_saled_dtData(), sql, "td_saled_dt");
		}

		public td_saled_dtData GetOprRecordByDate(string datebegin, string dateend)
		{
			// Groups by the header's operator. TOldAmount is list price times quantity, and
			// discount is TAmount divided by it, with IIf giving 0 when the divisor is 0. For
			// example, price 100 × qty 2 gives 200; an amount of 160 gives a discount of 0.8.
			string sql = @"SELECT a.opr AS sales, sum(b.price*b.qty) AS TOldAmount, sum(b.amount) AS TAmount, sum(b.qty) AS TQty, IIf(sum(b.price*b.qty)=0,0,sum(b.amount)/sum(b.price*b.qty)) AS discount"
				+ @" FROM td_saled AS a, td_saled_dt AS b WHERE a.ref_no=b.ref_no and a.state = 1 and a.post_date >= #" + SqlDate(datebegin) + @"# and  a.post_date <= #"
				+ SqlDate(dateend) + @"# GROUP BY a.opr ";
			return (td_saled_dtData)FillDataSet(new td_saled_dtData(), sql, "td_saled_dt");
		}

		public td_saled_dtData GetSkuRecordByDate(string datebegin, string dateend)
		{
			// Size and colour come out as "[code]name" from TDefSize and TDefClr, and unit comes
			// from tc_style. fprice is the average amount per unit, e.g. 300 over 4 pieces gives
			// 75. Lines with no matching size, colour or style row are dropped.
			string sql = @"SELECT a.sku, a.style,'['+a.[size]+']'+d.sizename as [size] ,e.unit,a.price,'['+a.[clr]+']'+c.clrname as [clr], sum(a.amount) AS TAmount, IIf(sum(a.qty)=0,0,sum(a.amount)/sum(a.qty))AS fprice, sum(a.price*a.qty) AS TOldAmount, "
				+ @" IIf(sum(a.price*a.qty)=0,0,sum(a.amount)/sum(a.price*a.qty)) AS discount  ,sum(a.qty) as TQty"
				+ @"  FROM td_saled_dt AS a, td_saled AS b, [" + XmlPosConfig.MainExePath + @"\SpiderKing60POS.mdb;pwd=YOUR_DB_PASSWORD].TDefClr c, [" + XmlPosConfig.MainExePath + @"\SpiderKing60POS.mdb;pwd=YOUR_DB_PASSWORD].TDefSize d,[" + XmlPosConfig.MainExePath + @"\SpiderKing60POS.mdb;pwd=YOUR_DB_PASSWORD].tc_style e "
				+ @" WHERE a.ref_no=b.ref_no and b.state = 1 and a.[size] = d.[SIZE] and a.[clr] = c.[clr] and a.style = e.style and b.post_date >= #" + SqlDate(datebegin) + @"# and  b.post_date <= #"
				+ SqlDate(dateend) + @"#  GROUP BY a.sku, a.style, a.price,a.[size],a.[clr],c.clrname,d.sizename ,e.unit";
			return (td_saled_dtData)FillDataSet(new td_saled_dtData(), sql, "td_saled_dt");
		}

		public td_saled_dtData GetFakeSkuRecordByDate(string datebegin, string dateend, double rate)
		{
			// Invariant culture keeps the decimal point as '.', so 0.9 becomes "0.9" rather than
			// "0,9" inside the SQL.
			string rateText = rate.ToString(System.Globalization.CultureInfo.InvariantCulture);
			// TAmount, fprice and discount are multiplied by rate, while TOldAmount and TQty are
			// not; e.g. an amount of 200 with rate 0.5 reports 100.
			string sql = @"SELECT a.sku, a.style, a.[size],a.[clr],a.price, sum(a.amount) *" + rateText + @" AS TAmount, IIf(sum(a.qty)=0,0,sum(a.amount)/sum(a.qty)) * " + rateText + @" AS fprice, sum(a.price*a.qty) AS TOldAmount, "
				+ @" IIf(sum(a.price*a.qty)=0,0,sum(a.amount)/sum(a.price*a.qty))*" + rateText + @" AS discount  ,sum(a.qty) as TQty"
				+ @"  FROM td_saled_dt AS a, td_saled AS b "
				+ @" WHERE a.ref_no=b.ref_no and b.state = 1 and b.post_date >= #" + SqlDate(datebegin) + @"# and  b.post_date <= #"
				+ SqlDate(dateend) + @"#  GROUP BY a.sku, a.style, a.price,a.[size],a.[clr] ";
			return (td_saled_dtData)FillDataSet(new td_saled_dtData(), sql, "td_saled_dt");
		}

		public td_saled_dtData GetSkuDataByOpr(string datebegin, string dateend, string opr)
		{
			// Filters by the header's opr and, unlike the other reports, does not filter on state.
			// Rows are grouped by sku, style, colour, size, price and fprice.
			string sql = @"SELECT a.[sku],a.[style],a.[clr],a.[size],sum(a.[qty]) as qty,a.[price],a.fprice,sum(a.[amount]) as amount FROM [td_saled_dt] AS a, [td_saled] AS b"
					   + " WHERE a.[ref_no] = b.ref_no and b.[post_date] >= #" + SqlDate(datebegin)
					   + "# and  b.[post_date] <= #" + SqlDate(dateend)
					   + "#  and b.[opr] = '" + SqlText(opr)
					   + "' group by a.[sku],a.[style],a.[clr],a.[size],a.[price],a.[fprice]"
					   + " order by sum(a.[amount]) desc";
			return (td_saled_dtData)FillDataSet(new td_saled_dtData(), sql, "td_saled_dt");
		}

		public td_saled_dtData GetReportDCRetail(string datebegin, string dateend)
		{
			// Lists individual lines with header fields and the operator as "[id]name" from
			// sys_user, ordered by receipt and then sku. The result goes into a table named
			// RetailQuery instead of td_saled_dt.
			string sql =
				@" SELECT a.ref_no,a.style,a.sku,a.clr,a.[size],a.discount,a.sales,a.price,a.fprice,a.qty,a.amount,"
				+ @" b.post_date,'['+b.opr+']'+c.user_name as opr,b.store,b.remark"
				+ @" FROM td_saled_dt AS a, td_saled AS b,["+XmlPosConfig.MainExePath+@"\SpiderKing60POS.mdb;pwd=YOUR_DB_PASSWORD].sys_user c " 
				+ @" WHERE a.ref_no = b.ref_no and b.state = 1  and b.opr = c.user_id "
				+ @" and b.post_date >= #" + SqlDate(datebegin) + @"# and  b.post_date <= #"
				+ SqlDate(dateend) + @"#  ORDER BY b.ref_no,a.sku asc ";
			return (td_saled_dtData)FillDataSet(new td_saled_dtData(), sql, "RetailQuery");
		}

		#endregion
	}
}
