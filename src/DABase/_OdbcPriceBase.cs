/*
 * Reads and writes style prices in a separate OLE DB price database through one connection and one
 * adapter per instance. Each data operation takes a cached command from a Get*Command method,
 * which creates it on first use and stamps it with the current transaction. The operation then
 * sets the command's text and either executes it or drives the adapter. The connection is opened
 * on demand and stays open until Dispose; errors while executing are logged and reported as false
 * or null.
 */
using System;
using System.Data;
using System.Data.OleDb;
using pos.ClientConfig;
using pos.ClientDataModel;
using System.Data.Common;

namespace pos.ClientDataAccess.DABase
{
	/// <summary>
	/// Data access for the BStylefprice table in the separate price database named by
	/// XmlAppConfig.OleDbPriceConString. Each command is created once per instance and cached on
	/// the adapter, so command text set by one call is still there for the next; parameters left
	/// by an earlier call are cleared before the command is used again.
	/// </summary>
	public class _OdbcPriceBase: IDisposable
	{
		public _OdbcPriceBase()
		{
			oledbConnection = new OleDbConnection(XmlAppConfig.OleDbPriceConString);
			oledbDataAdapter = new OleDbDataAdapter();
		}

		/// <summary>
		/// Runs strSource as given, with no parameters, on the cached insert command, clearing any
		/// that ParameterInsert left there.
		/// </summary>
		public bool Insert(string strSource)
		{
			OleDbCommand cmd = GetInsertCommand();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = strSource;
			cmd.Parameters.Clear();
			try
			{   
				if(cmd.Connection.State != System.Data.ConnectionState.Open)
					cmd.Connection.Open();
				cmd.ExecuteNonQuery();
				return true;
			}
			catch(Exception oEx)
			{
				ClientLogManager.WriteError(oEx);
				return false;
			}
		}
		//***************************************** 插入数据 *********************
		public bool ParameterInsert(tc_stylepriceData dtdata)
		{
			OleDbCommand cmd = GetInsertCommand();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "INSERT INTO BStylefprice(store,Style,Fprice) VALUES(@Store,@Style,@Fprice) ";
			// These parameters take their values from the Store, Style and Fprice columns of each
			// row in the tc_styleprice table; those of an earlier call are cleared first.
			cmd.Parameters.Clear();
			// OLE DB binds parameters by position, so the order of these Adds must follow the
			// markers in the text: Store, Style, Fprice.
			cmd.Parameters.Add(new OleDbParameter("@Store",OleDbType.VarWChar,20,"Store"));
			cmd.Parameters.Add(new OleDbParameter("@Style",OleDbType.VarWChar,20,"Style"));
			cmd.Parameters.Add(new OleDbParameter("@Fprice",OleDbType.Double,20,"Fprice"));

			OleDbCommand updateCmd = GetUpdateCommand();
			updateCmd.CommandType = CommandType.Text;
            updateCmd.CommandText = "Update BStylefprice set Fprice = @Fprice where Style = @Style";
			updateCmd.Parameters.Clear();
			// Same positional rule: Fprice first, Style second, matching the SET and WHERE
			// clauses.
			updateCmd.Parameters.Add(new OleDbParameter("@Fprice",OleDbType.Double,20,"Fprice"));
			updateCmd.Parameters.Add(new OleDbParameter("@Style",OleDbType.VarWChar,20,"Style"));
			try
			{
				// Update sends each Added row through the insert command and each Modified row
				// through the update command, which sets Fprice on every row with that Style
				// whatever its store; Unchanged rows are skipped.
				DataAdapter.Update(dtdata,"tc_styleprice");
			}
			catch(Exception oEx)
			{
				ClientLogManager.WriteError(oEx);
				return false;
			}
			return true;
		}
		public tc_stylepriceData Select(string strSource,string TblName)
		{
			OleDbCommand cmd = GetSelectCommand();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = strSource;

			tc_stylepriceData Mydata = new tc_stylepriceData();
			try
			{
				// If the connection is closed, Fill opens it and closes it again; if an earlier
				// call left it open, it stays open.
				DataAdapter.Fill(Mydata,TblName);
				return Mydata;
			}
			catch(Exception oEx)
			{
				ClientLogManager.WriteError(oEx);
				return null;
			}
		}

		public bool Exist(string style)
		{
			OleDbCommand cmd = GetSelectCommand();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT Count(*) FROM   BStylefprice  WHERE  style  = ? ";
			cmd.Parameters.Clear();
			// A null style becomes an empty string so the parameter always has a value; the ?
			// marker is bound by position, so the name is only a label.
			cmd.Parameters.AddWithValue("@Style", style ?? string.Empty);

			try
			{
				if(cmd.Connection.State != System.Data.ConnectionState.Open)
					cmd.Connection.Open();
				// The count's text is parsed: a count of 2 gives "2", then 2 > 0, so true. Any
				// failure, parsing included, is logged and reported as false, the same answer as
				// no match.
				return (int.Parse(cmd.ExecuteScalar().ToString())>0);
			}
			catch(Exception oEx)
			{
				ClientLogManager.WriteError(oEx);
				return false;
			}
			finally
			{
				// Removing the parameter keeps it off the shared select command for Select and
				// GetDate, which set text but never clear parameters.
				cmd.Parameters.Clear();
			}
		}

		public bool Delete(string strSource)
		{
			OleDbCommand cmd = GetDeleteCommand();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = strSource;
			try
			{
				if(cmd.Connection.State != System.Data.ConnectionState.Open)
					cmd.Connection.Open();
				cmd.ExecuteNonQuery();
				return true;
			}
			catch(Exception oEx)
			{
				ClientLogManager.WriteError(oEx);
				return false;
			}
		}

		/// <summary>
		/// Returns the value of the database's GetDate() as text from ToString, or null after
		/// logging.
		/// </summary>
		public string GetDate()
        {
			OleDbCommand cmd = GetSelectCommand();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT GetDate() AS CurrDate ";

			try
			{
				if(cmd.Connection.State != System.Data.ConnectionState.Open)
					cmd.Connection.Open();
                return cmd.ExecuteScalar().ToString();
			}
			catch(Exception oEx)
			{
				ClientLogManager.WriteError(oEx);
                return null;
			}
		}

		public bool Update(string strSource)
		{
			OleDbCommand cmd = GetUpdateCommand();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = strSource;
			cmd.Parameters.Clear();
			try
			{
				if(cmd.Connection.State != System.Data.ConnectionState.Open)
					cmd.Connection.Open();
				cmd.ExecuteNonQuery();
				return true;
			}
			catch(Exception oEx)
			{
				ClientLogManager.WriteError(oEx);
				return false;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the disposing path does anything: the adapter's four cached commands are disposed,
		/// then the adapter, then the connection is closed and disposed. A pending transaction is
		/// not committed.
		/// </summary>
		protected virtual void Dispose (bool disposing)
		{		
			if(!disposing)
				return;

			if(oledbDataAdapter != null)
			{
				if(oledbDataAdapter.SelectCommand != null)
					oledbDataAdapter.SelectCommand.Dispose();
				if(oledbDataAdapter.InsertCommand != null)
					oledbDataAdapter.InsertCommand.Dispose();
				if(oledbDataAdapter.UpdateCommand != null)
					oledbDataAdapter.UpdateCommand.Dispose();
				if(oledbDataAdapter.DeleteCommand != null)
					oledbDataAdapter.DeleteCommand.Dispose();

				oledbDataAdapter.Dispose();
				oledbDataAdapter = null;
			}

			if(oledbConnection != null)
			{
				oledbConnection.Close();
				oledbConnection.Dispose();
				oledbConnection = null;
			}
		}
		
		private OleDbDataAdapter		oledbDataAdapter;
		private OleDbConnection		oledbConnection;
		/// <summary>
		/// Set by BeginTransaction and cleared by CommitTransaction or RollbackTransaction; a
		/// cached command picks up a change only on its next Get*Command call.
		/// </summary>
		private OleDbTransaction		oledbTransaction;
		protected OleDbDataAdapter	DataAdapter
		{
			get
			{
				return oledbDataAdapter;
			}
		}
		protected OleDbConnection		DataConnection
		{
			get
			{
				return oledbConnection;
			}
		}
		protected OleDbTransaction	CurrentTransaction
		{
			get
			{
				return oledbTransaction;
		}
		}
		
		/// <summary>
		/// A CommandTimeout of 0 lets commands wait without limit.
		/// </summary>
		protected int GetTimeOut
		{
			get
			{
				return 0;
			}
		}
		
		/// <summary>
		/// Each Get*Command call hands its cached command the transaction begun here, or none once
		/// it is committed or rolled back.
		/// </summary>
		public bool BeginTransaction()
		{
			try
			{
				// BeginTransaction needs an open connection; if it throws, oledbTransaction keeps
				// its earlier value.
				if(oledbConnection.State != System.Data.ConnectionState.Open)
					oledbConnection.Open();
				oledbTransaction = oledbConnection.BeginTransaction() ;
				return true;
			}
			catch(Exception oEx)
			{
				ClientLogManager.WriteError(oEx);
				return false;
			}
		}

		/// <summary>
		/// Requires a transaction from a successful BeginTransaction, otherwise the call throws;
		/// the field is cleared only once Commit succeeds.
		/// </summary>
		public void CommitTransaction()
		{
			oledbTransaction.Commit () ;
			oledbTransaction = null;
		}

		/// <summary>
		/// Clears the field whether Rollback succeeds or not, swallowing any error, including there
		/// being no transaction.
		/// </summary>
		public void RollbackTransaction() 
		{
			try
			{
				oledbTransaction.Rollback () ;
				oledbTransaction = null;
			}
			catch
			{
				oledbTransaction = null;
			}
		}

		/// <summary>
		/// Creates the shared select command on first use and attaches the current transaction.
		/// </summary>
		protected OleDbCommand GetSelectCommand()
		{
			if(DataAdapter.SelectCommand == null)
			{
				DataAdapter.SelectCommand = new OleDbCommand();
				DataAdapter.SelectCommand.Connection = DataConnection;
				DataAdapter.SelectCommand.CommandTimeout = GetTimeOut;
			}
			DataAdapter.SelectCommand.Transaction = oledbTransaction;
			return DataAdapter.SelectCommand;
		}
		protected OleDbCommand GetTSelectCommand()
		{
			return GetSelectCommand();
		}
		/// <summary>
		/// Works like GetSelectCommand for the adapter's insert command, as do the update and
		/// delete versions below.
		/// </summary>
		protected OleDbCommand GetInsertCommand()
		{		
			if(DataAdapter.InsertCommand == null)
			{
				DataAdapter.InsertCommand = new OleDbCommand();
				DataAdapter.InsertCommand.Connection = DataConnection;
				DataAdapter.InsertCommand.CommandTimeout = GetTimeOut;
			}
			DataAdapter.InsertCommand.Transaction = oledbTransaction;
			return DataAdapter.InsertCommand;
		}
		protected OleDbCommand GetUpdateCommand()
		{
			if(DataAdapter.UpdateCommand == null)
			{
				DataAdapter.UpdateCommand = new OleDbCommand();
				DataAdapter.UpdateCommand.Connection = DataConnection;
				DataAdapter.UpdateCommand.CommandTimeout = GetTimeOut;
			}
			DataAdapter.UpdateCommand.Transaction = oledbTransaction;
			return DataAdapter.UpdateCommand;
		}
		protected OleDbCommand GetDeleteCommand()
		{
			if(DataAdapter.DeleteCommand == null)
			{
				DataAdapter.DeleteCommand = new OleDbCommand();
				DataAdapter.DeleteCommand.Connection = DataConnection;
				DataAdapter.DeleteCommand.CommandTimeout = GetTimeOut;
			}
			DataAdapter.DeleteCommand.Transaction = oledbTransaction;
			return DataAdapter.DeleteCommand;
		}
	}
}
