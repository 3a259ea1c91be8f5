/*
 * Reads and changes member-level brand discount rows in tc_custlevelbrand of the main Access
 * database. Reads fill a typed tc_custlevelbrandData through the base FillDataSet, filtered by
 * disc_type alone or by disc_type and brand. The update and delete select a row by both disc_type
 * and brand. Inserts and the table clear run text SQL on OleDbHelp's shared connection. The update
 * goes through the base ExecuteRowCommand, and the delete uses its own connection with positional
 * parameters.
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
    /// 品牌会员级别折扣访问
    /// </summary>
    public class tc_custlevelbrandDA : _OleDbDABase
    {
        #region SQL语句
        private const	string	mGetAll    = "select * from tc_custlevelbrand";
        #endregion //SQL语句

        #region 构造函数
        /// <summary>
        /// isFull is only passed on to the base constructor; _parms always comes from GetParms.
        /// </summary>
        public tc_custlevelbrandDA() : base(true)
        { _parms = GetParms();}
        public tc_custlevelbrandDA(bool isFull):base(isFull)
        { _parms = GetParms();}
        #endregion //构造函数

        #region 抽象函数的实现
        /// <summary>
        /// 获得对应列的参数信息
        /// </summary>
        protected override OleDbParameter[] GetParms()
        {
            // Lists disc_type, brand, the two discounts and abolished with their OleDb types and
            // sizes; each source column names the DataRow field it reads.
            OleDbParameter[] parms = new OleDbParameter[]{
                new OleDbParameter("@disc_type",OleDbType.Numeric,20,"disc_type"),
                new OleDbParameter("@brand",OleDbType.VarChar,20,"brand"),
                new OleDbParameter("@discount1",OleDbType.Decimal,8,"discount1"),
                new OleDbParameter("@discount2",OleDbType.Decimal,8,"discount2"),
                new OleDbParameter("@abolished",OleDbType.TinyInt,1,"abolished")
            };
            return parms;
        }
        #endregion //抽象函数的实现

        #region 修改行
        /// <summary>
        /// 获得全部信息
        /// </summary>
        public tc_custlevelbrandData GetDataAll()
        {
            return (tc_custlevelbrandData)base.FillDataSet(new tc_custlevelbrandData(),mGetAll,"tc_custlevelbrand");
        }
        /// <summary>
        /// 依类型取得全部会员级别折扣的数据
        /// </summary>
        public tc_custlevelbrandData GetDataByType(int type)
        {
            // type is an int, so it is concatenated as a number with no quotes or escaping; for
            // example type 2 gives where disc_type=2.
            string cmdSql="select * from tc_custlevelbrand where disc_type="+type+" ";
            return (tc_custlevelbrandData)base.FillDataSet(new tc_custlevelbrandData(),cmdSql,"tc_custlevelbrand");
        }

        /// <summary>
        /// 依类型和品牌取得全部会员级别折扣的数据
        /// </summary>
        public tc_custlevelbrandData GetDataByTypeBrand(int type,string brand)
        {
            string cmdSql="select * from tc_custlevelbrand where disc_type="+type+" and brand='"+OleDbHelp.EscapeText(brand)+"' ";
            return (tc_custlevelbrandData)base.FillDataSet(new tc_custlevelbrandData(),cmdSql,"tc_custlevelbrand");
        }

        /// <summary>
        /// 插入一行数据
        /// </summary>
        /// <param name="row">待插入行</param>
        /// <returns>执行成功返回true,否则false</returns>
        public bool InsertRow(DataRow row)
        {
            //返回受影响的行数
            string disc_type=OleDbHelp.EscapeText(row["disc_type"].ToString());
            string brand=OleDbHelp.EscapeText(row["brand"].ToString());
            string discount1=OleDbHelp.EscapeText(row["discount1"].ToString());
            string discount2=OleDbHelp.EscapeText(row["discount2"].ToString());
            string abolished=OleDbHelp.EscapeText(row["abolished"].ToString());
            // An empty abolished value is stored as '0'.
            if (abolished.Length == 0) abolished = "0";
            // All five values, numbers included, are written as quoted literals; for example
            // disc_type 2 becomes '2'.
            string cmdSql="insert into tc_custlevelbrand(disc_type,brand,discount1,discount2,abolished) "+
                "values('"+disc_type+"','"+brand+"','"+discount1+"','"+discount2+"','"+abolished+"')";
            // True only when a row was inserted; the -1 from a failed statement gives false.
            return (OleDbHelp.ExecuteNonQuery(CommandType.Text,cmdSql)>0);
        }
        /// <summary>
        ///  修改一行
        /// </summary>
        /// <param name="row">待修改行</param>
        /// <returns>执行成功返回true,否则false</returns>
        public bool UpdateRow(DataRow row)
        {
            string cmdSql = "update tc_custlevelbrand set discount1=?,discount2=? where disc_type=? and brand=?";
            // The column names are given in placeholder order: the two discounts to set, then
            // disc_type and brand for the WHERE clause.
            return ExecuteRowCommand(cmdSql, row, "discount1", "discount2", "disc_type", "brand") >= 0;
        }

        /// <summary>
        /// 删除一行数据
        /// </summary>
        /// <param name="row">待删除行</param>
        /// <returns>成功返回true，否则false</returns>
        public bool DeleteRow(DataRow row)
        {
            string cmdSql="delete from tc_custlevelbrand where disc_type=? and brand = ? ";
            int result = 0;
            // Uses a separate connection on the same main-database string as OleDbHelp, disposed
            // when the using block ends, so neither the shared connection nor any pending
            // transaction is involved.
            using (OleDbConnection con = new OleDbConnection(XmlAppConfig.OleDbConString))
            {
                OleDbCommand cmd = new OleDbCommand(cmdSql, con);
                cmd.CommandType = CommandType.Text;
                // OleDb ignores the @names and binds by order, so disc_type must be added before
                // brand to match the two ? marks.
                cmd.Parameters.AddWithValue("@disc_type", row["disc_type"]);
                cmd.Parameters.AddWithValue("@brand", row["brand"].ToString());
                // Opened before the call because the OleDbHelp overload that takes a command
                // neither opens nor closes its connection.
                con.Open();
                try
                {
                    // hasTrans is false, so no shared transaction is attached; an exception is
                    // logged here and mapped to -1.
                    result = OleDbHelp.ExecuteNonQuery(cmd, false);
                }
                catch (Exception ex)
                {
                    ClientLogManager.WriteError(ex);
                    result = -1;
                }
            }
            // Zero rows deleted still counts as success.
            return (result >= 0);
        }

        /// <summary>
        /// 清空tc_custlevelbrand
        /// </summary>
        /// <returns>执行成功返回true,否则false</returns>
        public bool DeleteAll()
        {
            string cmdSql="delete from tc_custlevelbrand";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text,cmdSql);
            // Clears every row; any result of zero or more counts as success and -1 as failure.
            return (result >= 0);
        }
        #endregion //修改行 
    }
}
