/*
 * Wraps one OLE DB connection to the stock database and one data adapter whose four commands are
 * created lazily and then cached by the Get*Command methods. Public methods put raw SQL text, or
 * the rows of a TaccStockData set, onto the matching cached command, open the connection if needed
 * and run it. On error they log and return false or null. No method closes the connection, so once
 * opened it stays open until Dispose. BeginTransaction stores a transaction that each later
 * Get*Command call assigns to its command, and CommitTransaction or RollbackTransaction clear it.
 * The expected order is Begin, then calls, then Commit or Rollback, then Dispose.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace pos.ClientDataAccess.DABase
{
	/// <summary>
	/// _OleDbStockDABase.
	/// </summary>
	public class _OleDbStockDABase : IDisposable
	{
		#region Internal behavier functions..
		/// <summary>
		/// The adapter owns the cached commands, and Dispose releases them through it.
		/// </summary>
		private OleDbDataAdapter oledbDataAdapter;
		private OleDbConnection oledbConnection;
		/// <summary>
		/// Null outside a transaction. A command picks up the current value only when it is fetched
		/// again through Get*Command.
		/// </summary>
		private OleDbTransaction oledbTransaction;
		#endregion

		#region Construct functions

		/// <summary>
		/// Constructor.
		/// </summary>
		public _OleDbStockDABase()
		{
			// The connection string is read once for each instance; the connection is not opened
			// here.
			oledbConnection = new OleDbConnection(pos.ClientConfig.XmlAppConfig.OleDbStockConString);
			oledbDataAdapter = new OleDbDataAdapter();
		}

		#endregion

		#region Public Common Functions..

		/// <summary>
		/// Insert.
		/// </summary>
		/// <param name="strSource"></param>
		/// <returns></returns>
		public bool Insert(string strSource)
		{
			// The insert command is cached on the adapter; CommandText is overwritten and the
			// Parameters of an earlier ParameterInsert are cleared.
			OleDbCommand insertCmd = GetInsertCommand();
			insertCmd.CommandType = CommandType.Text;
			insertCmd.CommandText = strSource;
			insertCmd.Parameters.Clear();
			try
			{
				// The connection is opened here and left open, so later calls reuse it.
				if(insertCmd.Connection.State != ConnectionState.Open)
					insertCmd.Connection.Open();

				insertCmd.ExecuteNonQuery();
				return true;
			}
			catch(Exception ex)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ex);
				return false;
			}
		}

		/// <summary>
		/// ParameterInsert.
		/// </summary>
		/// <param name="dtdata"></param>
		/// <returns></returns>
		public bool ParameterInsert(pos.ClientDataModel.TaccStockData dtdata)
		{
			OleDbCommand insertCmd = GetInsertCommand();
			insertCmd.CommandType = CommandType.Text;
			// Update runs this command once for each row of dtdata's TaccStock table whose state
			// is Added. Each parameter takes its value from the row column named as its source
			// column.
			insertCmd.CommandText = "INSERT INTO TAccStock(Sku,Qty,RetailQty,Store) VALUES(@Sku,@Qty,@RetailQty,@Store) ";

			// The cached command's parameters from an earlier call are cleared first.
			insertCmd.Parameters.Clear();
			// OLE DB binds parameters by position, so these Add calls must stay in the same order
			// as the VALUES list. VarChar parameters take 20 characters and Integer parameters 4
			// bytes.
			insertCmd.Parameters.Add(new OleDbParameter("@Sku"   ,OleDbType.VarChar,20,"Sku"));
			insertCmd.Parameters.Add(new OleDbParameter("@Qty",OleDbType.Integer,4,"Qty"));
			insertCmd.Parameters.Add(new OleDbParameter("@RetailQty",OleDbType.Integer,4,"RetailQty"));
			insertCmd.Parameters.Add(new OleDbParameter("@Store"   ,OleDbType.VarChar,20,"Store"));

			try
			{
				// If the connection is closed, the adapter opens it for the update and closes it
				// again afterwards.
				this.DataAdapter.Update(dtdata , "TaccStock");
			}
			catch(Exception ex)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Select.
		/// </summary>
		/// <param name="strSource"></param>
		/// <param name="TblName"></param>
		/// <returns></returns>
		public pos.ClientDataModel.TaccStockData Select(string strSource,string TblName)
		{
			OleDbCommand selectCmd = GetSelectCommand();
			selectCmd.CommandType = CommandType.Text;
			selectCmd.CommandText = strSource;
			pos.ClientDataModel.TaccStockData dtdata = new pos.ClientDataModel.TaccStockData();
			try
			{
				// Fill opens and closes a closed connection by itself, and leaves an already open
				// one open. On failure the partly filled set is dropped and null is returned.
				this.DataAdapter.Fill(dtdata,TblName);
				return dtdata ;
			}
			catch(Exception ex)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ex);
				return null;
			}
		}

		/// <summary>
		/// Exist.
		/// </summary>
		/// <param name="TblName"></param>
		/// <param name="colName"></param>
		/// <param name="colValue"></param>
		/// <returns></returns>
		public bool Exist(string TblName,string colName,string colValue)
		{
			OleDbCommand cmd = GetSelectCommand();
			cmd.CommandType = CommandType.Text;
			// TblName and colName become part of the SQL text itself; only colValue is bound,
			// through the "?" marker.
			cmd.CommandText = "SELECT Count(*) As Rows FROM " + TblName + " WHERE " +colName + "=? ";
			cmd.Parameters.Clear();
			// A null colValue becomes an empty string, so it matches rows whose column holds empty
			// text.
			cmd.Parameters.Add(new OleDbParameter("@colValue", colValue ?? string.Empty));
			try
			{
				if(cmd.Connection.State != ConnectionState.Open)
					cmd.Connection.Open();
				
				// The count goes through ToString and int.Parse; one or more matching rows gives
				// true. Any exception, such as a missing table, also gives false, the same as no
				// match.
				return (int.Parse(cmd.ExecuteScalar().ToString())>0) ;
			}
			catch(Exception ex)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ex);
				return false;
			}
			finally
			{
				// The binding is removed so that later users of the shared select command do not
				// inherit this "?" parameter.
				cmd.Parameters.Clear();
			}
		}

		/// <summary>
		/// Delete.
		/// </summary>
		/// <param name="strSource"></param>
		/// <returns></returns>
		public bool Delete(string strSource)
		{
			OleDbCommand deleteCmd = GetDeleteCommand();
			deleteCmd.CommandType = CommandType.Text;
			deleteCmd.CommandText = strSource;
			try
			{
				if(deleteCmd.Connection.State != ConnectionState.Open)
					deleteCmd.Connection.Open();
				// True is returned whatever the number of deleted rows, including zero.
				deleteCmd.ExecuteNonQuery();
				return true;
			}
			catch(Exception ex)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ex);
				return false;
			}
		}

		/// <summary>
		/// GetDate().
		/// </summary>
		/// <returns></returns>
		public string GetDate()
		{
			OleDbCommand selectCmd = GetSelectCommand();
			selectCmd.CommandType = CommandType.Text;
			selectCmd.CommandText = "SELECT GetDate() AS CurrDate ";
			try
			{
				if(selectCmd.Connection.State != ConnectionState.Open)
					selectCmd.Connection.Open();
				// The value comes back through ToString, so if it is a DateTime its text format
				// follows the current culture. Null means an error was logged.
				return selectCmd.ExecuteScalar().ToString();
			}
			catch(Exception ex)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ex);
				return null;
			}
		}

		/// <summary>
		/// Update.
		/// </summary>
		/// <param name="strSource"></param>
		/// <returns></returns>
		public bool Update(string strSource)
		{
			OleDbCommand updateCmd = GetUpdateCommand();
			updateCmd.CommandType = CommandType.Text;
			updateCmd.CommandText = strSource;
			try
			{
				if(updateCmd.Connection.State != ConnectionState.Open)
					updateCmd.Connection.Open();

				// As with Delete, zero affected rows still returns true.
				updateCmd.ExecuteNonQuery();
				return true;
			}
			catch(Exception ex)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ex);
				return false;
			}
		}

		#endregion

		#region IDisposable 成員

		/// <summary>
		/// Dispose.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// With disposing false nothing is released.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (oledbDataAdapter !=null)
				{
					// The cached commands are disposed one at a time before the adapter itself.
					if (oledbDataAdapter.SelectCommand !=null)
						oledbDataAdapter.SelectCommand.Dispose();
					if (oledbDataAdapter.InsertCommand != null)
						oledbDataAdapter.InsertCommand.Dispose();
					if (oledbDataAdapter.UpdateCommand != null)
						oledbDataAdapter.UpdateCommand.Dispose();
					if (oledbDataAdapter.DeleteCommand != null)
						oledbDataAdapter.DeleteCommand.Dispose();
					this.oledbDataAdapter.Dispose();
					this.oledbDataAdapter = null;
				}

				if (this.oledbConnection != null)
				{
					this.oledbConnection.Close();
					this.oledbConnection.Dispose();
					this.oledbConnection = null;
				}

			}

		}
		protected System.Data.OleDb.OleDbDataAdapter DataAdapter
		{
			get
			{
				return oledbDataAdapter;
			}
		}

		protected System.Data.OleDb.OleDbConnection DataConnection
		{
			get
			{
				return oledbConnection;
			}
		}

		

		protected System.Data.OleDb.OleDbTransaction CurrentTransaction
		{
			get
			{
				return this.oledbTransaction;
			}
		}

		/// <summary>
		/// Every new command gets this value as its CommandTimeout; in ADO.NET a timeout of 0 means
		/// the command waits without limit.
		/// </summary>
		protected int GetTimeOut
		{
			get
			{
				return 0;
			}
		}

		#endregion

		/// <summary>
		/// The connection stays open afterwards. If beginning fails, false is returned and
		/// oledbTransaction keeps its previous value.
		/// </summary>
		public bool BeginTransaction()
		{
			try
			{
				if(oledbConnection .State != ConnectionState.Open)
					oledbConnection .Open();

				// Each Get*Command call hands its cached command this transaction.
				oledbTransaction= oledbConnection .BeginTransaction();
				return true;
			}
			catch(Exception ex)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ex);
				return false;
			}
		}

		public void CommitTransaction()
		{
			// Exceptions reach the caller and leave oledbTransaction set, so RollbackTransaction
			// can still be called afterwards.
			oledbTransaction.Commit();
			oledbTransaction =null;
		}

		public void RollbackTransaction()
		{
			// Any exception from Rollback is swallowed, and the field is cleared on both paths.
			try
			{
				oledbTransaction.Rollback();
				oledbTransaction =null;
			}
			catch{oledbTransaction =null;}
		}

		/// <summary>
		/// The command is built once. Its Transaction is reassigned on every call, so after a
		/// commit or rollback it runs without a transaction again.
		/// </summary>
		protected OleDbCommand GetSelectCommand()
		{
			if (DataAdapter.SelectCommand == null)
			{
				DataAdapter.SelectCommand = new OleDbCommand();
				DataAdapter.SelectCommand.Connection = this.DataConnection;
				DataAdapter.SelectCommand.CommandTimeout = this.GetTimeOut;
			}
			DataAdapter.SelectCommand.Transaction = oledbTransaction;

			return DataAdapter.SelectCommand;
		}

		/// <summary>
		/// Returns the same cached select command as GetSelectCommand.
		/// </summary>
		protected OleDbCommand GetTSelectCommand()
		{
			return GetSelectCommand();
		}

		protected OleDbCommand GetInsertCommand()
		{
			
			// Follows the same lazy-create-then-assign-transaction pattern as GetSelectCommand.
			if (DataAdapter.InsertCommand == null)
			{
				DataAdapter.InsertCommand = new OleDbCommand();
				DataAdapter.InsertCommand.Connection = this.DataConnection;
				DataAdapter.InsertCommand.CommandTimeout = this.GetTimeOut;
			}
			DataAdapter.InsertCommand.Transaction = oledbTransaction;

			return DataAdapter.InsertCommand;
		}

		protected OleDbCommand GetUpdateCommand()
		{
			

			// Same pattern, applied to the cached update command.
			if (DataAdapter.UpdateCommand == null)
			{
				DataAdapter.UpdateCommand = new OleDbCommand();
				DataAdapter.UpdateCommand.Connection = this.DataConnection;
				DataAdapter.UpdateCommand.CommandTimeout = this.GetTimeOut;
			}
			DataAdapter.UpdateCommand.Transaction = oledbTransaction;

			return DataAdapter.UpdateCommand;
		}

		protected OleDbCommand GetDeleteCommand()
		{
			
			// Same pattern, applied to the cached delete command.
			if (DataAdapter.DeleteCommand == null)
			{
				DataAdapter.DeleteCommand = new OleDbCommand();
				DataAdapter.DeleteCommand.Connection = this.DataConnection;
				DataAdapter.DeleteCommand.CommandTimeout = this.GetTimeOut;
			}
			DataAdapter.DeleteCommand.Transaction = oledbTransaction;

			return DataAdapter.DeleteCommand;
		}
	}
}
