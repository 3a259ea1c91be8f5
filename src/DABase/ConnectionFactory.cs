using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;

namespace pos.ClientDataAccess.DABase
{
	/// <summary>
	/// 資料庫工廠類別
	/// </summary>
	public class ConnectionFactory
	{
		public ConnectionFactory()
		{}
		#region Generate Data Access Base Object..
		/// <summary>
		/// Each get builds a new, unconfigured OLE DB object, so the returned instance is never
		/// shared between calls.
		/// </summary>
		public static IDbConnection myConnection
		{	get{ return new OleDbConnection();}}

		public static IDbCommand myCommand
		{get{return new OleDbCommand();}}

		public static IDbDataAdapter myDataAdapter
		{get{return new OleDbDataAdapter();}}

		public static IDbDataParameter myDataParameter
		{get{return new OleDbParameter();}}
	
		/// <summary>
		/// 取得 IDbConnection 物件
		/// </summary>
		/// <param name="connectionString">連線字串</param>
		/// <returns></returns>
		public static IDbConnection GetMyConnection(string connectionString)
		{return new OleDbConnection(connectionString);}

		/// <summary>
		/// 取得 IDbCommand 物件
		/// </summary>
		/// <param name="cmdText">指令的SQL字串</param>
		/// <param name="connection">IDbConnection 物件</param>
		/// <returns></returns>
		public static IDbCommand GetMyCommand(string cmdText , IDbConnection connection)
		{ return new OleDbCommand(cmdText,(OleDbConnection)connection);}

		/// <summary>
		/// 取得 IDbDataAdapter 物件
		/// </summary>
		/// <param name="cmdText">指令的SQL字串</param>
		/// <param name="connection">IDbConnection 物件</param>
		/// <returns></returns>
		public static IDbDataAdapter GetMyDataAdapter(string cmdText,IDbConnection connection)
		{ return new OleDbDataAdapter(cmdText,(OleDbConnection)connection); }

		/// <summary>
		/// 取得 IDbDataAdapter 物件
		/// </summary>
		/// <param name="selectCommand">指令的SQL字串</param>
		/// <returns></returns>
		public static IDbDataAdapter GetMyDataAdapter(IDbCommand selectCommand)
		{return new OleDbDataAdapter((OleDbCommand)selectCommand); }

		/// <summary>
		/// 取得 IDbDataParameter 物件
		/// </summary>
		/// <param name="name">參數名稱</param>
		/// <param name="dbType">型態</param>
		/// <param name="size">大小</param>
		/// <param name="srcColumn">來源欄位名稱</param>
		/// <returns></returns>
		public static IDbDataParameter GetMyDataParameter(string name, OleDbType dbType,int size, string srcColumn)
		{ return new OleDbParameter(name,dbType,size,srcColumn);}


		/// <summary>
		/// 取得 IDbDataParameter 物件
		/// </summary>
		/// <param name="parameterName">參數名稱</param>
		/// <param name="dbType">型態</param>
		/// <param name="size">大小</param>
		/// <param name="direction">方向</param>
		/// <param name="isNullable">允許為null</param>
		/// <param name="precision">值之總位數</param>
		/// <param name="scale">實數部的位數</param>
		/// <param name="srcColumn">來源欄位名稱</param>
		/// <param name="srcVersion">版本</param>
		/// <param name="myvalue">來源值</param>
		/// <returns></returns>
		public static IDbDataParameter GetMyDataParameter(string parameterName, OleDbType dbType, int size,ParameterDirection direction,bool isNullable,byte precision,byte scale,string srcColumn,DataRowVersion srcVersion,object myvalue)
		{ return new OleDbParameter(parameterName,dbType,size,direction,isNullable,precision,scale,srcColumn,srcVersion,myvalue);}

		/// <summary>
		/// 取得 IDbTransaction 物件
		/// </summary>
		/// <param name="connection">connection 物件</param>
		/// <returns></returns>
		public static IDbTransaction GetMyTransaction(IDbConnection connection)
		{ return connection.BeginTransaction();}

		#endregion
	}
}
