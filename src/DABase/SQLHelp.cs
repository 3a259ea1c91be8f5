/*
 * Declares an SQL Server helper class whose public and static constructors are both empty and
 * which has no other members.
 */
using System.Data.SqlClient;
using pos.ClientConfig;

namespace pos.ClientDataAccess.DABase
{
	///<summary>
	///操作SQLServer数据库的通用方法
	///</summary>
	public class SQLHelp
	{
        public SQLHelp()
		{
		}

        #region 成员变量与构造函数
        static SQLHelp()
        {
        }
        #endregion //成员变量与构造函数

	
	}
}
