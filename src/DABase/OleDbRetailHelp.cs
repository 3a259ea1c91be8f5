/*
 * Gives the retail Access database, named by XmlAppConfig.OleDbRetailConString, the same static
 * execution helpers that OleDbHelp gives the main database. Its connection and transaction fields
 * are separate statics, so a transaction begun here does not cover statements run through
 * OleDbHelp, and the reverse also holds. Each execute call restores a missing connection or
 * connection string and opens it. Non-transactional calls close it again, while a pending
 * transaction keeps it open until CommitTransaction or RollbackTransaction. Many failures are
 * logged through ClientLogManager and returned as -1, null or false.
 */
using System;
using System.Data;
using System.Data.OleDb;
using pos.ClientConfig;


namespace pos.ClientDataAccess.DABase
{
	///<summary>
	///操作OleDb(Access)的通用方法
	///</summary>
	public class OleDbRetailHelp
	{
		//连接字符串
        static string _conString = XmlAppConfig.OleDbRetailConString;

		//连接对象

        private static OleDbConnection _connection;

        /// <summary>
        /// Set only by BeginTransaction and cleared by commit or rollback; while it is non-null,
        /// ExecuteScalar leaves the connection open and hasTrans statements join it.
        /// </summary>
        private static OleDbTransaction _transaction = null;
	
        /// <summary>
        /// A private constructor leaves only the static members for callers.
        /// </summary>
        private OleDbRetailHelp()
		{
		}

        /// <summary>
        /// Creates the shared retail connection, unopened, before any static member runs.
        /// </summary>
        static OleDbRetailHelp()
        {
            _connection = new OleDbConnection();
            _connection.ConnectionString = _conString;
        }

		///<summary>
		///用于insert,update,delete：根据SQL语句返回影响的行数
		///</summary> 
		public static int ExecuteNonQuery(string cmdText,bool hasTrans)
		{
			// With hasTrans the call joins the transaction and leaves the shared connection open;
			// otherwise it runs on its own and closes the shared connection.
			return hasTrans ? OleDbRetailHelp.ExecuteNonQuery(CommandType.Text,cmdText,true) : OleDbRetailHelp.ExecuteNonQuery(CommandType.Text,cmdText);
		}

		///<summary>
		///用于insert,update,delete：
		///根据SQL语句返回影响的行数
		///创建连接,调用ExecuteNonQuery方法
		///</summary> 
		public static int ExecuteNonQuery(CommandType type,string cmdText)
		{
            // A null field, left by DeConStructor, is replaced here so the statement has a
            // connection.
            if (_connection == null)
            {
                _connection = new OleDbConnection();
                _connection.ConnectionString = _conString;
            }
			if(_connection.ConnectionString.Length==0)
                _connection.ConnectionString = _conString;

			//判断连接状态
			if(_connection.State!=ConnectionState.Open)
                _connection.Open();

			//创建command
			OleDbCommand cmd = new OleDbCommand(cmdText,_connection);
			cmd.CommandType = type;

			//执行返回行数
			int result = 0;
			// Both catch blocks log and return -1, keeping a failure apart from a result of 0
			// affected rows.
			try
			{      
				result = cmd.ExecuteNonQuery();
			}
			catch(OleDbException ex)
			{
                ClientLogManager.WriteError(ex);
				return -1;
			}
			catch(Exception ex)
			{
                ClientLogManager.WriteError(ex);
				return -1;
			}
			finally
			{
                // Closes the shared connection after success and after either catch.
                _connection.Close();
			}
			return result;
		}

		///<summary>
		///带事务的Delete,Update,Insert
		///</summary>
		public static int ExecuteNonQuery(CommandType type,string cmdText,bool hasTrans)
		{
            // There is no try/catch, so errors from opening or executing are thrown to the caller
            // rather than turned into -1. The connection is opened only when its state is Closed.
            if (_connection == null)
                NewConstructor();
			//现判断是否已经存在连接
			if(_connection.State==ConnectionState.Closed)
                _connection.Open();
		
				//需要事务
				OleDbCommand cmd = new OleDbCommand(cmdText,_connection);
				cmd.CommandType = type;
				// Attaches the stored transaction when asked and one exists; otherwise the command
				// runs outside any transaction.
				if(hasTrans && OleDbRetailHelp._transaction!=null)
				cmd.Transaction=_transaction;

				int result = cmd.ExecuteNonQuery();
                // Keeping the connection open under hasTrans lets the next statement and the
                // commit reach the same transaction.
                if(!hasTrans)
                _connection.Close();
				return result;
		}

		///<summary>
		///带事务的Delete,Update,Insert
		///</summary>
		protected static int ExecuteNonQuery(OleDbConnection con, CommandType type,string cmdText,bool hasTrans)
		{
            // The shared field is only guarded against null here; the command itself uses con,
            // which is closed after the statement.
            if (_connection == null)
                NewConstructor(); 
			if(con.State!=ConnectionState.Open)
				con.Open();
		
				//需要事务
				OleDbCommand cmd = new OleDbCommand(cmdText,con);
				if(hasTrans && OleDbRetailHelp._transaction!=null)
				cmd.Transaction=_transaction;

				int result = cmd.ExecuteNonQuery();
				con.Close();
				return result;
		}

		///<summary>
		///执行一个不带事务的OleDbCommand
		///</summary>
		protected static int ExecuteNonQuery(string conString,string cmdText,CommandType type)
		{
			//使用using来确保正常关闭数据库
			using (OleDbConnection con = new OleDbConnection(conString))
			{
				// A private connection from conString, disposed by using on any exit, leaves the
				// shared retail connection untouched.
				con.Open();
				//创建command
				OleDbCommand cmd = new OleDbCommand();
				cmd.Connection = con;
				cmd.CommandType = type;
				cmd.CommandText = cmdText;
				//执行并返回结果
				return cmd.ExecuteNonQuery();
			}
		}
        /// <summary>
        /// Executes the caller's command unchanged except for the optional transaction; the caller
        /// owns its connection and must already have it open.
        /// </summary>
        public static int ExecuteNonQuery(OleDbCommand cmd, bool hasTrans)
		{
		   //参数
			if(hasTrans && OleDbRetailHelp._transaction!=null)
				cmd.Transaction=_transaction;
			return cmd.ExecuteNonQuery();
		}

		///<summary>
		///用于Select，返回DataReader
		///创建连接,调用ExecuteReader方法
		///</summary> 
		public static OleDbDataReader ExecuteReader(string cmdText)
		{
			return OleDbRetailHelp.ExecuteReader(CommandType.Text,cmdText);
		}

		///<summary>
		///用于Select，返回DataReader
		///创建连接,调用ExecuteReader方法
		///</summary> 
		public static OleDbDataReader ExecuteReader(CommandType type,string cmdText)
		{
            if (_connection == null)
            {
                _connection = new OleDbConnection();
                _connection.ConnectionString = _conString;
            }

			if(_connection.ConnectionString.Length==0)
                _connection.ConnectionString = _conString;

			if(OleDbRetailHelp._connection.State!=ConnectionState.Open)
                _connection.Open();
			
			// The reader holds the shared connection until the caller closes it, and through
			// CloseConnection that also closes the connection.
			OleDbCommand cmd= new OleDbCommand(cmdText,OleDbRetailHelp._connection);
			cmd.CommandType = type;
			try
			{
				//关闭datareader后会自动关闭连接对象
				return cmd.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch(Exception ex)
			{
                // A failed execute closes the connection, logs the error and returns null, which
                // callers need to check.
                _connection.Close();
                ClientLogManager.WriteError(ex);
				return null;
			}
		}

		///<summary>
		///用于带参数的SQL语句，返回DataReader
		///需要提供连接对象
		///</summary> 
		public static OleDbDataReader ExecuteReader(OleDbCommand cmd)
		{
            // Opens the shared retail connection, though cmd executes on its own assigned
            // connection, and CloseConnection acts on that one.
            if (_connection == null)
            {
                _connection = new OleDbConnection();
                _connection.ConnectionString = _conString;
            }
			//连接字符串为空时，使用连接字符串
			if(OleDbRetailHelp._connection.ConnectionString.Length==0)
                _connection.ConnectionString = _conString;
			//判断连接对象状态
			if(OleDbRetailHelp._connection.State!=ConnectionState.Open)
                _connection.Open();
			try
			{
				return cmd.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch(Exception ex)
			{
                _connection.Close();
                ClientLogManager.WriteError(ex);
				return null;
			}
		}

		///<summary>
		///用于执行Select的方法，返回值为object 
		///创建连接对象,调用ExecuteScalar
		///</summary> 
		public static object ExecuteScalar(CommandType type, string cmdText)
		{
            if (_connection == null)
            {
                _connection = new OleDbConnection();
                _connection.ConnectionString = _conString;
            }
			if(_connection.ConnectionString.Length==0)
                _connection.ConnectionString = _conString;
			if(_connection.State!=ConnectionState.Open)
                _connection.Open();
			OleDbCommand cmd = new OleDbCommand(cmdText,_connection);
			cmd.CommandType = type;
			// While a retail transaction is pending the query runs in it, and the connection stays
			// open.
			cmd.Transaction = _transaction;
			try
			{
				// Yields the first column of the first row, or null for an empty result; errors
				// are logged and also give null.
				return cmd.ExecuteScalar();
			}
			catch(Exception ex)
			{
                ClientLogManager.WriteError(ex);
				return null;
            }
            finally
            {
                if(_transaction==null)
                    _connection.Close();
            }
		}

		///<summary>
		///调用ExecuteScalar方法，返回value 
		///</summary>
		public static object ExecuteScalar(string cmdText)
		{
			// Runs cmdText as plain text through the overload above.
			return ExecuteScalar(CommandType.Text,cmdText);
		}

		///<summary>
		///开启一个事务
		///连接对象可以保持开启状态
		///</summary> 
        public static bool BeginTransaction()
		{
            // A fresh connection replaces the old one, which is closed first.
            DeConStructor();
            // DeConStructor has just cleared the field, so this branch always creates the
            // connection the new transaction will use.
            if (_connection == null)
            {
                _connection = new OleDbConnection();
                _connection.ConnectionString = _conString;
            }
			//判断连接对象字符串,为空时使用指定的字符串
			if(_connection.ConnectionString.Length==0)
                _connection.ConnectionString = _conString;

			//判断连接对象状态
			if(_connection.State!=ConnectionState.Open)
                _connection.Open();
			// Opening happens before this try, so an Open failure throws, while a BeginTransaction
			// failure is logged and gives false.
			try
			{
                _transaction = _connection.BeginTransaction();
				return true;
			}
			catch(Exception ex)
			{
                ClientLogManager.WriteError(ex);
				return false;
			}
		}

		///<summary>
		///提交 如果不顺利则回滚
		///</summary> 
        public static bool CommitTransaction()
		{
			// On a failed commit the catch rolls back first and returns its false; the finally
			// then closes the connection and clears the transaction.
			try
			{
                _transaction.Commit();
				return true;
			}
			catch(Exception ex)
			{
                ClientLogManager.WriteError(ex);
				return OleDbRetailHelp.RollbackTransaction();
			}
            finally
            {
                _connection.Close();
                _transaction = null;
            }
		}

		///<summary>
		///回滚事务
		///操作完数据库后，关闭连接
		///</summary>
        public static bool RollbackTransaction()
		{
			// Rollback errors are only logged; the connection is still closed and the transaction
			// cleared.
			try
			{
                try
                {
                    _transaction.Rollback();
                }
                catch (Exception ex)
                {
                    ClientLogManager.WriteError(ex);
                }
			}
			finally
			{
                _connection.Close();
                _transaction = null;
			}
			// The constant false lets failure paths return this call as their own result.
			return false;
		}	
		
		//手动关闭连接
		public static void DeConStructor()
        {
            // After this the field is null, and the next execute call on the shared connection
            // builds a new one.
            if (_connection != null)
            {
                _connection.Close();
                _connection = null;
            }
		}
		/// <summary>
		/// Points the field at a new, closed connection on the retail string.
		/// </summary>
		public static void NewConstructor()
		{
            _connection = new OleDbConnection();
            _connection.ConnectionString = _conString;
		}
	}
}
