/*
 * Reads and maintains the tp_stock table of per-store SKU stock rows. Reads fill a tp_stockData
 * set. Insert and delete build SQL text from a DataRow's values with single quotes doubled, while
 * update uses positional ? placeholders and the parameter set that both constructors load through
 * GetParms. Each write returns a bool taken from the affected-row count.
 */
using System;
using System.Data;
using System.Data.OleDb;
using pos.ClientDataAccess.DABase;
using pos.ClientDataModel;

namespace pos.ClientDataAccess
{
    public class tp_stockDA:_OleDbDABase
    {
        /// <summary>
        /// 获得所有的数据行
        /// </summary>
        private const string mGetAll = "select * from tp_stock";
        public tp_stockDA()
            : base(true)
        {
            // The parameter set is built once per instance, before any update runs.
            _parms = GetParms();
        }
        public tp_stockDA(bool isFill)
            : base(isFill)
        {
            _parms = GetParms();
        }
        public tp_stockData GetDataAll()
        {
            return (tp_stockData)FillDataSet(new tp_stockData(), mGetAll, "tp_stock");
        }

        /// <summary>
        /// 插入一行
        /// </summary>
        public bool InsertRow(DataRow row)
        {
            // A DBNull column becomes an empty string through ToString, so missing values are
            // inserted as ''.
            string store = SqlText(row["store"].ToString()); //门店编码
            string sku = SqlText(row["sku"].ToString());
            string style = SqlText(row["style"].ToString());
            string clr = SqlText(row["clr"].ToString());
            string size = SqlText(row["size"].ToString());
            string qty = SqlText(row["qty"].ToString());
            // qty is inserted as a quoted string like the other columns; the brackets mark size as
            // a column name.
            string strSql = "insert into tp_stock(store,sku,style,clr,[size],qty) " +
                "values('" + store + "','" + sku + "','" + style + "','" + clr + "','"
                + size + "','" + qty + "')";
            int i = OleDbHelp.ExecuteNonQuery(CommandType.Text, strSql);//返回受影响的行数
            // Success needs at least one inserted row.
            return i > 0;
        }
        /// <summary>
        /// 更新
        /// </summary>
        public bool UpdateRow(DataRow row)
        {
            string strSql = "update tp_stock set style=?,clr=?,[size]=?,qty=? where store=? and sku=?";
            // Column names follow the order of the ? markers, since OLE DB binds parameters by
            // position; the result is true even when no row matched, because 0 >= 0.
            return ExecuteRowCommand(strSql, row, "style", "clr", "size", "qty", "store", "sku") >= 0;
        }
        public bool DeleteRow(DataRow row)
        {
            string store = SqlText(row["store"].ToString());
            string sku = SqlText(row["sku"].ToString());
            string strSql = "delete from tp_stock where store='" + store + "' and sku = '" +sku + "' ";
            int i = OleDbHelp.ExecuteNonQuery(CommandType.Text, strSql);
            // True whenever the count is not negative, so deleting an absent store/sku pair still
            // reports success.
            return i >= 0;
        }
        public bool DeleteAll()
        {
            string strSql = "delete from tp_stock";
            int i = OleDbHelp.ExecuteNonQuery(CommandType.Text, strSql);
            return i >= 0;
        }
        protected override OleDbParameter[] GetParms()
        {
            // Each parameter maps to the DataRow column of the same name; qty is typed BigInt and
            // the rest VarChar of length 20.
            OleDbParameter[] parms =
                {
                   new OleDbParameter("@store", OleDbType.VarChar, 20, "store"),
                   new OleDbParameter("@sku", OleDbType.VarChar, 20, "sku"),
                   new OleDbParameter("@style", OleDbType.VarChar, 20, "style"),
                   new OleDbParameter("@clr", OleDbType.VarChar, 20, "clr"),
                   new OleDbParameter("@size", OleDbType.VarChar, 20, "size"),
                   new OleDbParameter("@qty", OleDbType.BigInt, 64, "qty"),                                                         
                };
            return parms;
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
