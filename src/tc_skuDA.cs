/*
 * Reads and writes SKU rows in tc_sku through OLE DB, joining color, size, style, price and
 * attribute tables for lookups. Most reads build SQL text, escape quoted values with SqlText, and
 * load the result into a tc_skuData table through the base class's FillDataSet. Single-row writes
 * run one statement through OleDbHelp. The DataSet methods bind the parameter array that both
 * constructors build from GetParms, and push rows through the base adapter after PrepareInsert or
 * PrepareDelete. The attribute helpers return SortedList collections ordered by a case-insensitive
 * comparer.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;

using pos.ClientConfig;
using pos.ClientDataModel;
using pos.ClientDataAccess.DABase;
using System.Collections;

namespace pos.ClientDataAccess
{
    /// <summary>
	/// tc_skuDA 的摘要说明。
	/// </summary>
	public class tc_skuDA : _OleDbDABase
	{
		#region 组织已知的查询语句
        /// <summary>
        /// 最大SQL，获取所有信息
        /// </summary>
        private const string mGetAll = "select * from tc_sku";
		#endregion

		#region 基本方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public tc_skuDA()
            : base(true)
        {
            // Builds the parameter array once per instance. InsertDataByDataSet and
            // DeleteDataByDataSet read it from _parms, so it must be set before either of them
            // runs.
            _parms = GetParms();
        }

        /// <summary>
        /// Same setup as the parameterless constructor, but passes the caller's isFill flag to the
        /// base instead of true.
        /// </summary>
        public tc_skuDA(bool isFill)
            : base(isFill)
        {
            _parms = GetParms();
        }

        /// <summary>
        /// 根据所有获取业务数据（Data）
        /// </summary>
        /// <returns></returns>
        public tc_skuData GetDataAll()
        {
            // Loads every tc_sku row with no joins, so SKUs that have no color, size or style
            // definition are still returned.
            return (tc_skuData)FillDataSet(new tc_skuData(), mGetAll, tc_skuData.TableName);
        }

        /// <summary>
        /// 根据SKU号获取业务数据（Data）
        /// </summary>
        /// <returns></returns>
        public tc_skuData GetDataBySku(string sku)
        {
            // The key is upper-cased before matching. Because these are inner joins, a SKU whose
            // color, size or style has no definition row gives an empty table even though it
            // exists. A null sku throws on ToUpper before any query runs.
            string cmdText = "select a.*,b.ClrName,c.SizeName,d.style_name,d.unit,d.attrib1  from tc_sku a,TDefClr b,TDefSize c,tc_style d  where a.sku='" + SqlText(sku.ToUpper()) + "' and a.clr = b.Clr and a.[size] = c.[Size] and a.style = d.style";
            return (tc_skuData)FillDataSet(new tc_skuData(), cmdText, tc_skuData.TableName);
        }
        /// <summary>
        /// 根据SKUOut号获取业务数据（Data）
        /// </summary>
        /// <returns></returns>
        public tc_skuData GetDataBySkuOut(string skuOut)
        {
            // Matches the outer code column skuout rather than sku, upper-cased the same way. No
            // lookup tables are joined.
            string cmdText = "select * from tc_sku where skuout='" + SqlText(skuOut.ToUpper()) + "'";
            return (tc_skuData)FillDataSet(new tc_skuData(), cmdText, tc_skuData.TableName);
        }
        /// <summary>
        /// 获取SKU所在的所有信息
        /// </summary>
        /// <param name="sku"></param>
        /// <returns></returns>
        public tc_skuData GetDataBySkuStyle(string sku)
        {
            // Uses the same filter as GetDataBySku, but the tc_style join adds style_name,
            // attrib20, price and attrib3 to each row.
            string cmdText = "select a.*,b.style_name,b.attrib20,b.price,c.ClrName,d.SizeName,b.attrib3 from tc_sku  a ,tc_style b,TDefClr c,TDefSize d  "
                + "where a.sku='" + SqlText(sku.ToUpper()) + "' and a.style = b.style and a.clr = c.clr and a.[size] = d.[Size] ";
            return (tc_skuData)FillDataSet(new tc_skuData(), cmdText, tc_skuData.TableName);
        }
        /// <summary>
        /// 退货获取SKU所在的所有信息2015-07-23
        /// </summary>
        /// <param name="sku"></param>
        /// <returns></returns>
        public tc_skuData GetDataBySkuStyleYS(string sku)
        {
            // Identical to GetDataBySkuStyle except for the extra iscanrtn column from tc_style.
            string cmdText = "select a.*,b.style_name,b.attrib20,b.price,c.ClrName,d.SizeName,b.attrib3,b.iscanrtn   from tc_sku  a ,tc_style b,TDefClr c,TDefSize d  "
                + "where a.sku='" + SqlText(sku.ToUpper()) + "' and a.style = b.style and a.clr = c.clr and a.[size] = d.[Size] ";
            return (tc_skuData)FillDataSet(new tc_skuData(), cmdText, tc_skuData.TableName);
        }

        /// <summary>
        /// 获取TDefAttrib表中所有Intercept<>0的数据并 写入到SortedList集合中
        /// </summary>
        /// <returns></returns>
        public SortedList GetDefAttrib()
        {
            // Keys are compared case-insensitively, so the list orders AttribCode values itself
            // instead of relying on the ORDER BY. Two codes that differ only in letter case make
            // Add throw a duplicate-key exception.
            SortedList mySortedList = new SortedList(new IComparerASC());
            string sql = "select AttribCode,Intercept from TDefAttrib  where Intercept<>0 order by AttribCode";
            DataSet ds = new DataSet();
            this.FillDataSet(ds, sql, "TDefAttrib");
            if (ds.Tables.Count > 0)
            {
                // Each AttribCode becomes a key mapped to its Intercept value. An empty result
                // leaves the list empty.
                foreach (DataRow row in ds.Tables[0].Rows) mySortedList.Add(row[0], row[1]);
            }
            return mySortedList; 
        }

        /// <summary>
        /// 获取tdefattribdef表中所有不重复的intercept并 写入到SortedList集合中
        /// </summary>
        /// <returns></returns>
        public SortedList GetIntercept()
        {
            // Keys compare as strings here too, so with eleven rows the order is key0, key1,
            // key10, key2 and so on, not the order the rows arrived in.
            SortedList mySortedList = new SortedList(new IComparerASC());
            string sql = "select distinct intercept from tdefattribdef";
            DataSet ds = new DataSet();
            this.FillDataSet(ds, sql, "TDefAttribdef");
            if (ds.Tables.Count > 0)
            {
                int i = 0;
                string key;
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Synthetic keys built from a running counter keep every distinct intercept
                    // value as a separate entry.
                    key = "key" + i.ToString();
                    mySortedList.Add(key, row[0]);
                    i++;
                }
            }
            return mySortedList;
        }
        /// <summary>
        ///  判断SKU码是否存在
        /// </summary>
        /// <param name="sku"></param>
        /// <returns></returns>
        public string ExistsSku(string sku,int intercept)
        {
            // Accepts either the internal sku or the outer skuout code. Unlike GetDataBySku, the
            // input is not upper-cased. Only styles whose attrib1 maps to the given intercept
            // match, and the int is appended as text, so 3 gives c.intercept=3.
            string sql = "SELECT top 1 a.sku " +
                                    "from tc_sku a, tc_style b,tdefattrib c " +
                                    "where a.style=b.style  and (a.sku='" + SqlText(sku) + "' or a.skuout='" + SqlText(sku) + "') and b.attrib1=c.attribcode and c.intercept=" + intercept;
            DataSet ds = FillDataSet(new tc_skuData(), sql, tc_skuData.TableName);
            // Returns the sku column even when the match came through skuout, so an outer code
            // resolves to the internal one. No match gives string.Empty.
            if (ds.Tables[0].Rows.Count > 0) return ds.Tables[0].Rows[0][0].ToString();
            else return string.Empty;
        }
        /// <summary>
        /// 根据SKU代码进行单价匹配
        /// </summary>
        /// <param name="sku"></param>
        /// <returns></returns>
        public tc_skuData GetDataBySkuStoreIncPrice(string sku, string buyer)
        {
            // Joining tc_styleprice adds fprice and fob. A style with several price rows returns
            // one row per price row for the same SKU.
            string cmdText = "SELECT a.*,b.style_name,b.attrib20,b.price, c.fprice,c.fob,d.ClrName,e.SizeName "
                            + " FROM tc_sku AS a, tc_style AS b, tc_styleprice AS c,TDefClr as d,TDefSize as e "
                            + " WHERE a.style=b.style And a.style=c.style And a.clr = d.clr and a.[size] = e.[size] and a.sku='" + SqlText(sku) + "'";
            return (tc_skuData)FillDataSet(new tc_skuData(), cmdText, tc_skuData.TableName);
        }
        /// <summary>
        /// 得到全部的颜色名称和尺寸名称
        /// </summary>
        /// <returns></returns>
        public tc_skuData GetSkuClrSizeAll()
        {
            // Has no filter: it returns every SKU that has both a color and a size definition,
            // each with its color and size names.
            string cmdText = "SELECT a.*, b.ClrName,c.SizeName "
                            + " FROM tc_sku  a, TDefClr  b,TDefSize c  "
                            + " WHERE a.clr = b.Clr and  a.[size] = c.[Size] ";
            return (tc_skuData)FillDataSet(new tc_skuData(), cmdText, tc_skuData.TableName);
        }

        /// <summary>
        /// 通过SQL获取SKU表中信息
        /// </summary>
        /// <returns></returns>
        public tc_skuData GetSkuBySQL(string sql)
        {
            // Runs the caller's complete statement as given and loads whatever columns it returns
            // under the tc_skuData table name. The caller owns the whole text, including any
            // quoting.
            return (tc_skuData)FillDataSet(new tc_skuData(), sql, tc_skuData.TableName);
        }

        public tc_skuData GetDataForStockReport(string selection)
        {
            // The selection argument is used as the entire command text, so it must be a full
            // SELECT statement, not a WHERE clause.
            return (tc_skuData)FillDataSet(new tc_skuData(), selection, tc_skuData.TableName);
        }
		#endregion

		#region 增、删、改、查

        public bool InsertRow(DataRow row)
        {
            // A null row returns false without touching the database.
            if (row == null) return false;
            string sku = row["sku"].ToString();
            string style = row["style"].ToString();
            string clr = row["clr"].ToString();
            string size = row["size"].ToString();
            string pname = row["pname"].ToString();
            string fcode = row["fcode"].ToString();
            string abolished = row["abolished"].ToString();
            // An empty abolished value is stored as "0". This includes DBNull, which ToString
            // turns into an empty string.
            if (abolished.Length == 0) abolished = "0";
            // Every value, abolished included, is written as a quoted literal after SqlText
            // doubles its quotes, so a pname of A'B is sent as 'A''B'.
            string sql = "insert into tc_sku(sku,style,clr,[size],pname,fcode,abolished) "
                + "values('" + SqlText(sku) + "','" + SqlText(style) + "','" + SqlText(clr) + "','" + SqlText(size) + "','" + SqlText(pname) + "','" + SqlText(fcode) + "','" + SqlText(abolished) + "')";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, sql);
            // Any non-negative affected-row count is treated as success.
            return result >= 0;
        }

        public bool UpdateRow(DataRow row)
        {
            // The ? placeholders are positional, so the column names given to ExecuteRowCommand
            // follow the same order, with sku last for the WHERE clause. abolished is not part of
            // the update.
            string sql = "update tc_sku set style=?,clr=?,[size]=?,pname=?,fcode=? where sku=?";
            return ExecuteRowCommand(sql, row, "style", "clr", "size", "pname", "fcode", "sku") >= 0;
        }

        public bool DeleteRow(DataRow row)        
        {
            string sku = row["sku"].ToString();
            // Deletes by sku alone. Since success means result >= 0, deleting a sku that does not
            // exist still returns true.
            string sql = "delete from tc_sku where sku='" + SqlText(sku) + "' ";
            int result =  OleDbHelp.ExecuteNonQuery(CommandType.Text, sql);
            return result >= 0;
        }

        public bool CheckExist(DataRow row)
        {
            string sku = row["sku"].ToString();
            // Delegates to the string overload using the row's sku value.
            return this.CheckExist(sku);
        }
        public bool CheckExist(string mysku)
        {
            string sql = "select * from tc_sku where sku='" + SqlText(mysku) + "' ";
            // Only whether a row exists matters; no row is read. A null reader is treated as not
            // found.
            OleDbDataReader reader = OleDbHelp.ExecuteReader(sql);
            bool result = false;
            if (reader == null) return false;
            if (reader.HasRows) result = true;
            reader.Close();
            return result;
        }
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <returns></returns>
        protected override OleDbParameter[] GetParms()
        {
            // Order matters: it matches the insert column list sku, style, clr, size, pname,
            // fcode, abolished, and index 0 (@sku) is the entry DeleteDataByDataSet binds. Each
            // parameter's last argument names the DataRow column the adapter reads the value from.
            OleDbParameter[] parms = { new OleDbParameter("@sku",OleDbType.VarChar,20,"sku"),
									   new OleDbParameter("@style",OleDbType.VarChar,20,"style"),
									   new OleDbParameter("@clr",OleDbType.VarChar,20,"clr"),
									   new OleDbParameter("@size",OleDbType.VarChar,20,"size"),
									   new OleDbParameter("@pname",OleDbType.VarChar,20,"pname"),
									   new OleDbParameter("@fcode",OleDbType.VarChar,20,"fcode"),
                                       new OleDbParameter("@abolished",OleDbType.TinyInt,1,"abolished")};
            return parms;
        }

        /// <summary>
        /// 循环查询数据库，以判断查询条件是否正确
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public bool CheckSkuCondition(string cmdText)
        {
            // Returns true when the caller's query yields at least one row. A null reader counts
            // as false.
            OleDbDataReader reader = OleDbHelp.ExecuteReader(cmdText);
            bool result = false;
            if (reader == null) return false;
            if (reader.HasRows) result = true;
            reader.Close();
            return result;
        }

        /// <summary>
        /// 执行SQL语句并返回首行首列的值，出错时返回null
        /// </summary>
        /// <param name="cmdtext"></param>
        /// <returns></returns>
        public object GetReaderTextBySQL(string cmdtext)
        {
            object resultText;
            // Any exception from the query is swallowed and reported as null, so a caller cannot
            // tell a failed statement from a null result.
            try
            {
                resultText = OleDbHelp.ExecuteScalar(cmdtext);
            }
            catch
            {
                resultText = null;
            }
            return resultText;
        }

        /// <summary>
        /// 删除所有数据
        /// </summary>
        /// <returns></returns>
        public bool DeleteAll()
        {
            string sql = "delete from tc_sku";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, sql);
            // Removes every tc_sku row. An already empty table still reports success.
            return result >= 0;
        }

        /// <summary>
        /// 处理数据集的插入
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool InsertDataByDataSet(DataSet data)
        {
            // PrepareInsert must run first so that myDbDataAdapter.InsertCommand exists before its
            // text and parameters are set.
            PrepareInsert();
            myDbDataAdapter.InsertCommand.CommandType = CommandType.Text;
            myDbDataAdapter.InsertCommand.CommandText = "insert into tc_sku(sku,style,clr,[size],pname,fcode,abolished)  "
                + "values(@sku,@style,@clr,@size,@pname,@fcode,@abolished)";

            // Adds all seven _parms entries in GetParms order, which lines up with the VALUES list
            // above.
            for (int i = 0; i < _parms.Length; i++) myDbDataAdapter.InsertCommand.Parameters.Add(_parms[i]);

            try
            {
                // The adapter sends the rows of the tc_skuData table in the given DataSet. Any
                // exception is logged through ClientLogManager and reported as false.
                myDbDataAdapter.Update(data, tc_skuData.TableName);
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
            myDbDataAdapter.DeleteCommand.CommandText = "delete from tc_sku where sku=@sku";
            // Only the @sku parameter is bound, so each deleted row is matched by its sku column.
            myDbDataAdapter.DeleteCommand.Parameters.Add(_parms[0]);
            try
            {
                myDbDataAdapter.Update(data, tc_skuData.TableName);
                return true;
            }
            catch (System.Exception err)
            {
                ClientConfig.ClientLogManager.WriteError(err);
                return false;
            }
        }

        /// <summary>
        /// 获取样品样式的尺码列表
        /// </summary>
        /// <param name="instyle"></param>
        /// <returns></returns>
        public tc_skuData GetSkuSizeByStyle(string instyle)
        {
            // Sizes come from the style's size group through TDEFSIZEREL, in Matrixcol order, not
            // from existing SKUs. Sizes with no SKU are therefore included, and only the size
            // column is filled.
            string cmdText = "select b.[size] "
                            + "from tc_style a, TDEFSIZEREL b where a.sizeg_id = b.sizeGid and style = '" + SqlText(instyle) + "' order by Matrixcol ";
            return (tc_skuData)FillDataSet(new tc_skuData(), cmdText, tc_skuData.TableName);
        }

        /// <summary>
        /// 获取样品样式的颜色列表
        /// </summary>
        /// <param name="instyle"></param>
        /// <returns></returns>
        public tc_skuData GetSkuClrByStyle(string instyle)
        {
            // Colors are taken from the style's existing SKUs, with duplicates removed and sorted
            // by code.
            string cmdText = "select distinct clr from tc_sku   where style ='" + SqlText(instyle) + "' order by clr ";
            return (tc_skuData)FillDataSet(new tc_skuData(), cmdText, tc_skuData.TableName);
        }

        /// <summary>
        /// 根据样品样式取出SKU
        /// </summary>
        /// <returns></returns>
        public tc_skuData GetDataByStyleOne(string style)
        {
            // tdefsizerel is joined on the style's size group and the size, so each SKU comes once.
            string cmdText = "select a.*,b.ClrName,c.SizeName "
                            + "from tc_sku a,TDefClr b,TDefSize c ,tc_style d, tdefsizerel e "
                            + "where d.style = a.style and a.clr = b.Clr and a.[size] = c.[Size] and a.style= '" + SqlText(style) + "' "
                            + "  and d.sizeg_id = e.sizeGid and a.[size] = e.[size] order by e.matrixCol";
            return (tc_skuData)FillDataSet(new tc_skuData(), cmdText, tc_skuData.TableName);
        }

        /// <summary>
        /// 根据所有颜色获取颜色数据（Data）
        /// </summary>
        /// <returns></returns>
        public tc_skuData GetClrAll()
        {
            // Color codes and names from TDefClr are loaded under the tc_skuData table name.
            string cmdText = "select Clr,ClrName from TDefClr order by Clr  ";
            return (tc_skuData)FillDataSet(new tc_skuData(), cmdText, tc_skuData.TableName);
        }

        /// <summary>
        /// 根据所有尺码获取尺码数据（Data）
        /// </summary>
        /// <returns></returns>
        public tc_skuData GetSizeAll()
        {
            // As with GetClrAll, rows from TDefSize land in the tc_skuData table, ordered by size
            // code.
            string cmdText = "select [Size],SizeName from TDefSize order by [Size]  ";
            return (tc_skuData)FillDataSet(new tc_skuData(), cmdText, tc_skuData.TableName);
        }
        /// <summary>
        /// 获取TDefAttrib表中所有Intercept<>0的数据并返回数据集
        /// </summary>
        /// <returns></returns>
        public DataSet GetDefAttrib1()
        {
            // Runs the same query as GetDefAttrib but returns the raw DataSet. It keeps database
            // order and tolerates codes that differ only in letter case.
            string sql = "select AttribCode,Intercept from TDefAttrib where Intercept<>0 order by AttribCode";
            DataSet ds = new DataSet();
            return this.FillDataSet(ds, sql, "TDefAttrib");
        }
		#endregion
        #region 辅助类
        /// <summary>
        /// Orders SortedList keys case-insensitively, so "abc" and "ABC" compare equal and count as
        /// the same key.
        /// </summary>
        public class IComparerASC : IComparer
        {
            #region IComparer 成员

            int IComparer.Compare(object x, object y)
            {
                // A new CaseInsensitiveComparer, using the current culture's rules, is created for
                // each comparison.
                return new CaseInsensitiveComparer().Compare(x, y);
            }

            #endregion
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal, turning
            // A'B into A''B. A null passes through and concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

    	#endregion
	}
}
