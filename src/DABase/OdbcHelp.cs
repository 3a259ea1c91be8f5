/*
 * Static helper that runs ODBC commands against one shared connection whose string is "DSN=" plus
 * a configured DSN name, fixed once in the static constructor. Each query method recreates the
 * connection if it is null, restores an empty connection string, and opens it before running the
 * command. Most methods close it again afterwards, but readers leave it open so they can be read.
 * BeginTransaction stores a single static transaction that the hasTrans overloads and
 * ExecuteScalar attach to their commands, and CommitTransaction or RollbackTransaction close the
 * connection and clear it. Because this state is static, every caller in the process shares one
 * connection and one transaction, so the order must be Begin, work, then Commit or Rollback.
 */
using System;
using System.Data;
using System.Data.Odbc;

namespace pos.ClientDataAccess.DABase
{
	public class OdbcHelp
	{
		/// <summary>
		/// All members are static, so no instance is ever created.
		/// </summary>
		private OdbcHelp() {}	

		//連線字串
		private static string _conString;

		//資料庫連線
		private static OdbcConnection _connection;

		//資料庫交易
		private static OdbcTransaction _transaction;

		/// <summary>
		/// Runs once before first use, so later changes to the configured DSN are not picked up.
		/// </summary>
		static OdbcHelp()
		{
			_conString = "DSN=" + pos.ClientConfig.XmlAppConfig.MyDSN ;
			_connection = new OdbcConnection();
			_transaction = null;
			_connection.ConnectionString = _conString;
		}

		/// <summary>
		/// With hasTrans the call joins the transaction and leaves the shared connection open;
		/// otherwise it runs without one and closes the shared connection afterwards.
		/// </summary>
		public static int ExecuteNonQuery(string cmdText,bool hasTrans)
		{
			return hasTrans ? OdbcHelp.ExecuteNonQuery(CommandType.Text,cmdText,true) : OdbcHelp.ExecuteNonQuery(CommandType.Text,cmdText);
		}

		/// <summary>
		/// No transaction is attached here. The finally closes the shared connection on success and
		/// on failure alike. The result is the rows affected, or -1 after any exception is logged.
		/// </summary>
		public static int ExecuteNonQuery(CommandType type,string cmdText)
		{
			if(_connection == null)
			{
				_connection = new OdbcConnection();
				_connection.ConnectionString = _conString;
			}
     		
			// An empty connection string is replaced with the DSN string before Open is called.
			if(_connection.ConnectionString.Length == 0)
				_connection.ConnectionString = _conString;
			if(_connection.State != ConnectionState.Open)
				_connection.Open();

			OdbcCommand cmd = new OdbcCommand(cmdText,_connection);
			cmd.CommandType = type;
			int i = 0;
			try
			{
				i = cmd.ExecuteNonQuery();
			}
			catch(Exception ev) 
			{
				pos.ClientConfig.ClientLogManager.WriteError(ev);
				return -1;
			}
			finally
			{
				_connection.Close();	
			}
			return i;
		}


		/// <summary>
		/// 執行 IDbCommand 有交易
		/// </summary>
		/// <param name="type">指令型態</param>
		/// <param name="cmdText">指令的SQL字串</param>
		/// <param name="hasTrans">是否含有交易處理</param>
		/// <returns>因為交易是由底層已經管理，所以 connection 物件所使用的連線字串將不再有作用</returns>
		public static int ExecuteNonQuery(CommandType type,string cmdText,bool hasTrans) 
		{ 
			//確定連線是否開啟
			if(_connection.State==System.Data.ConnectionState.Closed)
				_connection.Open(); 
			
			// Exceptions from Open or the command reach the caller unlogged. If hasTrans is true
			// but no transaction is pending, the command runs outside any transaction.
			OdbcCommand command = new OdbcCommand(cmdText,_connection);
			command.CommandType = type;
			if(hasTrans && _transaction!=null) command.Transaction=_transaction;
			int returnValue=command.ExecuteNonQuery();

			// With hasTrans the connection stays open for the next call in the transaction;
			// CommitTransaction or RollbackTransaction closes it.
			if(!hasTrans)_connection.Close();

			return returnValue;
		}
		/// <summary>
		/// 執行 IDbCommand 有交易
		/// </summary>
		/// <param name="con">connection 物件</param>
		/// <param name="type">指令型態</param>
		/// <param name="cmdText">指令的SQL字串</param>
		/// <param name="hasTrans">是否含有交易處理</param>
		/// <returns>異動筆數</returns>
		protected static int ExecuteNonQuery(OdbcConnection con, CommandType type,string cmdText,bool hasTrans) 
		{ 
			//確定連線是否開啟
			if(con.State != System.Data.ConnectionState.Open)
				con.Open(); 
			
			// CommandType is left at its default of Text. The connection is closed afterwards even
			// when hasTrans is true.
			OdbcCommand command = new OdbcCommand(cmdText,con);
			if(hasTrans && _transaction!=null) command.Transaction=_transaction;
			int returnValue=command.ExecuteNonQuery();
			con.Close();
			return returnValue;
		}

		/// <summary>
		/// 執行 IDbCommand
		/// </summary>
		/// <param name="conString">連線字串</param>
		/// <param name="cmdText">指令的SQL字串</param>
		/// <param name="type">指令型態</param>
		/// <returns></returns>
		protected static int ExecuteNonQuery(string conString ,string cmdText,CommandType type) 
		{ 
			//連線才要關閉
			using(OdbcConnection connection = new OdbcConnection(conString))
			{
				//確定連線是否開啟
				connection.Open();
			
				// This overload uses a connection of its own, built from conString, and the using
				// block disposes it after the row count is returned. It touches no shared state.
				OdbcCommand command = new OdbcCommand();
				command.Connection= connection;
				command.CommandType = type;
				command.CommandText=cmdText;

				return command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// 執行 IDbCommand
		/// </summary>
		/// <param name="cmd">IDbCommand 物件</param>
		/// <param name="hasTrans">是否含有交易處理</param>
		/// <returns>異動筆數</returns>
		public static int ExecuteNonQuery(OdbcCommand cmd,bool hasTrans)
		{ 
			// The command runs on whatever Connection it already has, so the caller must open that
			// connection; it is neither opened nor closed here.
			if(hasTrans && _transaction != null) cmd.Transaction=_transaction;

            return cmd.ExecuteNonQuery(); 
		}

		public static OdbcDataReader ExecuteReader(string cmdText)
		{
			return OdbcHelp.ExecuteReader(CommandType.Text,cmdText);
		}

		/// <summary>
		/// CommandBehavior.SingleResult returns only the first result set. Closing the reader does
		/// not close the shared connection, which stays open until a later method closes it. On
		/// failure the caller receives null.
		/// </summary>
		public static OdbcDataReader ExecuteReader(CommandType type ,string cmdText)
		{
			if(_connection == null)
			{
				_connection = new OdbcConnection();
				_connection.ConnectionString = _conString;
			}
     		
			if(_connection.ConnectionString.Length == 0)
				_connection.ConnectionString = _conString;
			if(_connection.State != ConnectionState.Open)
				_connection.Open();

			OdbcCommand cmd = new OdbcCommand(cmdText,_connection);
			cmd.CommandType = type;
			try
			{
				return cmd.ExecuteReader(CommandBehavior.SingleResult);
			}
			catch(Exception ev)
			{
				_connection.Close();
				pos.ClientConfig.ClientLogManager.WriteError(ev);
				return null;
			}

		}

		/// <summary>
		/// 執行 IDbCommand
		/// </summary>
		/// <param name="cmd">IDbCommand 物件</param>
		/// <returns></returns>
		public static OdbcDataReader ExecuteReader(OdbcCommand cmd) 
		{ 
			// The shared connection is opened, but cmd runs on the Connection it already carries.
			if(_connection == null)
			{
				_connection = new OdbcConnection();
				_connection.ConnectionString = _conString;
			}
     		
			if(_connection.ConnectionString.Length == 0)
				_connection.ConnectionString = _conString;
			if(_connection.State != ConnectionState.Open)
				_connection.Open();
		
			try
			{
				return cmd.ExecuteReader(CommandBehavior.SingleResult);
			}
			catch(Exception ev)
			{
				_connection.Close();
				pos.ClientConfig.ClientLogManager.WriteError(ev);
				return null;
			}

		}

		/// <summary>
		/// Returns the first column of the first row. Null means either that the query returned no
		/// rows or that an error was logged; callers cannot tell these apart.
		/// </summary>
		public static object ExecuteScalar(CommandType type, string cmdText) 
		{
			if(_connection == null)
			{
				_connection = new OdbcConnection();
				_connection.ConnectionString = _conString;
			}
     		
			if(_connection.ConnectionString.Length == 0)
				_connection.ConnectionString = _conString;
			if(_connection.State != ConnectionState.Open)
				_connection.Open();

			OdbcCommand cmd = new OdbcCommand(cmdText,_connection);
			cmd.CommandType = type;
			// While a transaction is pending the query runs in it, and the connection stays open.
			cmd.Transaction = _transaction;
			try
			{
				return cmd.ExecuteScalar();
			}
			catch(Exception ev)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ev);
				return null;
			}
			finally
			{
				// During a transaction the connection is kept open so that later calls can still
				// use it.
				if(_transaction == null)
					_connection.Close();
			}

		}

		public static object ExecuteScalar(string cmdText)
		{
			return OdbcHelp.ExecuteScalar(CommandType.Text,cmdText);
		}


		/// <summary>
		/// Begin Transaction
		/// </summary>
		public static bool BeginTransaction()
		{
			// Open sits outside the try block, so a failure to connect throws instead of returning
			// false.
			if(_connection == null)
			{
				_connection = new OdbcConnection();
				_connection.ConnectionString = _conString;
			}
     		
			if(_connection.ConnectionString.Length == 0)
				_connection.ConnectionString = _conString;
			if(_connection.State != ConnectionState.Open)
				_connection.Open();

			try
			{
				_transaction = _connection.BeginTransaction();
				return true;
			}
			catch(Exception ev)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ev);
				return false;
			}
		}

		/// <summary>
		/// Commit Transaction
		/// </summary>
		public static bool CommitTransaction()
		{
			try
			{
				// If Commit fails, the catch returns the result of RollbackTransaction, which is
				// false. The finally then closes the connection and clears the transaction either
				// way.
				_transaction.Commit();
				return true;
			}
			catch(Exception ev)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ev);
				return RollbackTransaction();
			}
			finally
			{
				_connection.Close();			
				_transaction = null;
			}
		}

		/// <summary>
		/// Roll back Transaction
		/// </summary>
		public static bool RollbackTransaction()
		{
			try
			{
				_transaction.Rollback();
			}
			catch(Exception ev)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ev);
			}
			finally
			{
				_connection.Close();            
				_transaction = null;
			}
			// False is returned even when the rollback succeeds, so a caller of CommitTransaction
			// sees false whenever the work was not committed.
			return false;
		}

	}
}
