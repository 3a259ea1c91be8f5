/*
 * Reads and changes rows of the sys_parm table in the main Access database. Reads go through the
 * base class FillDataSet into a new typed sys_parmData. Insert, delete and clear build SQL text
 * with quote-escaped literals and run it on OleDbHelp's shared connection, and each call closes
 * that connection afterwards. Updates pass placeholder SQL and column names to the base
 * ExecuteRowCommand. Every change method reports success as a bool derived from the affected row
 * count.
 */
#region using
using System.Data;
using System.Data.OleDb;
using pos.ClientConfig;
using pos.ClientDataModel;

using pos.ClientDataAccess.DABase;
#endregion //using

namespace pos.ClientDataAccess
{
    /// <summary>
    /// 系统参数访问
    /// </summary>
    public class sys_parmDA : _OleDbDABase
    {
        #region SQL语句
        private const	string	mGetAll    = "select * from sys_parm";
        #endregion

        #region 构造函数
        /// <summary>
        /// Both constructors fill _parms with the column parameter list from GetParms; isFill is
        /// only handed to the base constructor.
        /// </summary>
        public sys_parmDA() : base(true)
        { _parms = GetParms();}
        public sys_parmDA(bool isFill):base(isFill)
        { _parms = GetParms();}
        #endregion //构造函数
				
        /// <summary>
        /// 获得所有
        /// </summary>
			
        public sys_parmData GetDataAll()
        {
            return (sys_parmData)base.FillDataSet(new sys_parmData(),mGetAll,"sys_parm");
        }

        #region 修改行
        /// <summary>
        /// 插入一行数据
        /// </summary>
        /// <param name="row">待插入行</param>
        /// <returns>执行成功返回true,否则false</returns>
        public bool InsertRow(DataRow row)
        {
            //返回受影响的行数
            string pid = OleDbHelp.EscapeText(row["pid"].ToString());
            // Each field is turned into text (DBNull gives an empty string), escaped, and then
            // embedded between single quotes below.
            string pname = OleDbHelp.EscapeText(row["pname"].ToString());
            string pvalue = OleDbHelp.EscapeText(row["pvalue"].ToString());
            string pupdate = OleDbHelp.EscapeText(row["pupdate"].ToString());
            string valuetype = OleDbHelp.EscapeText(row["valuetype"].ToString());

            string cmdSql = "insert into sys_parm(pid,pname,pvalue,pupdate,valuetype) "+
                 "values('"+pid+"','"+pname+"','"+pvalue+"','"+pupdate+"','"+valuetype+"')";
            // True only when at least one row was inserted; the -1 that ExecuteNonQuery returns on
            // an error also gives false.
            return (OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdSql)>0);
        }
        ///<summary>
        ///更新一行
        ///</summary>
        ///<param name="row">需要更新行</param>
        ///<returns>执行成功返回true，否则false</returns>
        public bool UpdateRow(DataRow row)
        {
            string cmdSql = "update sys_parm set pname=?,pvalue=?,pupdate=?,valuetype=? where pid=?";
            // The column names follow the order of the ? placeholders, with pid last for the WHERE
            // clause; any result of zero or more counts as success.
            return ExecuteRowCommand(cmdSql, row, "pname", "pvalue", "pupdate", "valuetype", "pid") >= 0;
        }

        /// <summary>
        /// 删除一行数据
        /// </summary>
        /// <param name="row">待删除行</param>
        /// <returns>成功返回true，否则false</returns>
        public bool DeleteRow(DataRow row)
        {
            string pid = OleDbHelp.EscapeText(row["pid"].ToString());
            string cmdSql="delete from sys_parm where pid='"+pid+"' ";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdSql);
            // Zero rows deleted still returns true; only the -1 that ExecuteNonQuery gives on an
            // error returns false.
            return (result >= 0);
        }

        /// <summary>
        /// 清空sys_parm
        /// </summary>
        /// <returns>执行成功返回true,否则false</returns>
        public bool DeleteAll()
        {
            string cmdSql = "delete from sys_parm";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text,cmdSql);
            return (result >= 0);
        }
        #endregion
        #region 抽象函数的实现
        /// <summary>
        /// 获得对应列的参数信息
        /// </summary>
        protected override OleDbParameter[] GetParms()
        {
            // Each parameter gives the name, OleDb type, size and source column for one sys_parm
            // column, in table order.
            OleDbParameter[] parms = new OleDbParameter[]{
                new OleDbParameter("@pid",OleDbType.VarChar,4,"pid"),
                new OleDbParameter("@pname",OleDbType.VarChar,100,"pname"),
                new OleDbParameter("@pvalue",OleDbType.VarChar,200,"pvalue"),
                new OleDbParameter("@pupdate",OleDbType.TinyInt,1,"pupdate"),
                new OleDbParameter("@valuetype",OleDbType.Integer,4,"valuetype")
            };
            return parms;
        }
        #endregion //抽象函数的实现

        #region public函数
        /// <summary>
        ///  根据参数pid取得参数的值
        /// </summary>
        public sys_parmData GetparmIdValue(string pid)
        {
            //唯一确定pid
            string cmdSql = "select * from sys_parm where pid = '"+OleDbHelp.EscapeText(pid)+"' ";
            // pid is escaped into the literal, so a quote in it stays part of the compared value.
            return (sys_parmData)(base.FillDataSet(new sys_parmData(),cmdSql,"sys_parm"));
        }
        #endregion //pubilc函数 
    }
}
