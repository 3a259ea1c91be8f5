/*
 * Reads sys_parm rows from the retail Access database through the retail base class, filling a
 * typed sys_parmData by pid.
 */
#region using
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
    public class sys_parmretailDA : _OleDbRetailDABase
    {
       
        #region 构造函数
        public sys_parmretailDA()
            : base(true)
        { _parms = GetParms();}

        public sys_parmretailDA(bool isFill)
            : base(isFill)
        { _parms = GetParms();}

        #endregion //构造函数

        public sys_parmData GetParmDataFromPid(string pid)
         {
             // Escapes with OleDbHelp.EscapeText, which only doubles quotes and touches no
             // connection.
             string cmdSql = "select * from sys_parm where pid = '" + OleDbHelp.EscapeText(pid) + "'";
             return (sys_parmData)(base.FillDataSet(new sys_parmData(), cmdSql, "sys_parm"));
         }
    }
}
