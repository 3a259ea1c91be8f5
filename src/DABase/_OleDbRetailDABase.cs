using System;
using System.Data;
using System.Data.OleDb;

namespace pos.ClientDataAccess.DABase
{
	/// <summary>
	/// _OleDbRetailDABase 的摘要說明。
	/// </summary>
	public class _OleDbRetailDABase : IDisposable
	{
		#region Private Functions..

		protected OleDbParameter[] _parms;
		/// <summary>
		/// Read from configuration once, when the instance is created. Later configuration changes
		/// do not reach an existing instance.
		/// </summary>
		private string _conString = pos.ClientConfig.XmlAppConfig.OleDbRetailConString;
		private OleDbConnection _connection = null;
		private OleDbCommand _command = null;
		private OleDbDataAdapter _dataAdapter = null;
		private OleDbTransaction _transaction = null;

		#endregion

		protected OleDbTransaction myDbTransaction
		{
			// Null until a transaction has been begun. No method of this class commits or rolls it
			// back, so subclasses that read it own its completion.
			get{ return _transaction; }
		}

		protected OleDbDataAdapter myDbDataAdapter
		{
			get{ return _dataAdapter; }
		}

		protected OleDbConnection myDbConnection
		{
			get { return _connection; }
		}

		private OleDbCommand myDbCommand
		{
			get { return _command; }
		}

		#region Construction Functions..
		/// <summary>
		/// Creates the connection but does not open it. The command and adapter are built only by
		/// the isFill overload, so with this constructor _dataAdapter stays null.
		/// </summary>
		public _OleDbRetailDABase()
		{
			_connection = new OleDbConnection();
			_connection.ConnectionString = this._conString;
			// GetParms is virtual and is called here from the base constructor, so a subclass
			// override runs before that subclass's own constructor body.
			_parms = GetParms();
		}

		/// <summary>
		/// Pass true before calling FillDataSet or any Prepare method. Those methods use
		/// _dataAdapter without a null check.
		/// </summary>
		public _OleDbRetailDABase(bool isFill) : this()
		{
			if(isFill)
			{
				_command = new OleDbCommand();
				_dataAdapter = new OleDbDataAdapter();
				_command.Connection = _connection;
				_dataAdapter.SelectCommand = _command;
			}
		}
		#endregion

		#region DataBase Function..

		/// <summary>
		/// Returns true without reopening when the connection is already open. Open failures are
		/// logged and reported as false, not thrown.
		/// </summary>
		private bool DBOpen() 
		{
			if (this._connection.State == ConnectionState.Open) return true;
			try 
			{
				_connection.Open();
				return true;
			}
			catch (Exception ev)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ev);
				return false;
			}
		}

		
		#endregion

		#region Select_Function Section
		/// <summary>
		/// A general method for getting dataset from different tables
		/// </summary>
		/// <param name="ds">A empty DataSet object.</param>
		/// <param name="cmdText">SQL string.</param>
		/// <param name="fillTable">
		/// Separate with ";" to support multi-tables..
		/// The table will be seperated with ";"
		/// </param>
		/// <param name="type">Command type</param>
		/// <returns></returns>
		protected DataSet FillDataSet(DataSet ds, string cmdText, string fillTable, CommandType type,bool hasTrans)
		{
			// With hasTrans the connection is opened and a transaction begun for the select command.
			if(hasTrans)
			{
				if(!this.BeginTransaction())
				{
					return null;
				}
			}
			else
			{
				if(!this.DBOpen())
				{
					return null;
				}
			}
			_dataAdapter.SelectCommand.CommandType = type;
			_dataAdapter.SelectCommand.CommandText = cmdText;
			try
			{

				// Fill adds rows to fillTable in ds, or creates it if absent. On any error the SQL
				// text is logged alongside the exception and null is returned.
				_dataAdapter.Fill(ds, fillTable);
			}
			catch (OleDbException ev)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ev);
				pos.ClientConfig.ClientLogManager.WriteInfo(cmdText);
				return null;
			}
			catch (Exception ev)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ev);
				pos.ClientConfig.ClientLogManager.WriteInfo(cmdText);
				return null;
			}
			// The connection is left open after filling. Dispose closes it.
			return ds;
		}

		protected DataSet FillDataSet(DataSet ds, string cmdText, string fillTable, CommandType type)
		{
			return FillDataSet(ds,cmdText,fillTable,type,false);
		}

		protected DataSet FillDataSet(DataSet ds, string cmdText, string fillTable)
		{
			return FillDataSet(ds,cmdText,fillTable,CommandType.Text,false);
		}

		public DataSet FillDataSet(DataSet ds,string cmdText  ,IDbDataParameter[] parms, string fillTable, CommandType type,bool hasTrans)
		{
			if(hasTrans)
			{
				if(!this.BeginTransaction())
				{
					return null;
				}
			}
			else
			{
				if(!this.DBOpen())
				{
					return null;
				}
			}
			_dataAdapter.SelectCommand.CommandType = type;
			_dataAdapter.SelectCommand.CommandText = cmdText;
			// The shared select command's earlier parameters are cleared. A null parms array throws
			// before the try block.
			_dataAdapter.SelectCommand.Parameters.Clear();
			if(parms.Length>0)
			{
				for (int i = 0;i<parms.Length;i++)
					_dataAdapter.SelectCommand.Parameters.Add(parms[i]);
			}
			try
			{
				_dataAdapter.Fill(ds, fillTable);
			}
			catch (Exception ev)
			{
				pos.ClientConfig.ClientLogManager.WriteError(ev);
				return null;
			}
			return ds;
		}

		public DataSet FillDataSet(DataSet ds,string cmdText  ,IDbDataParameter[] parms, string fillTable, CommandType type)
		{
			return this.FillDataSet(ds,cmdText,parms,fillTable,type,false);
		}

		public DataSet FillDataSet(DataSet ds,string cmdText  ,IDbDataParameter[] parms, string fillTable)
		{
			return this.FillDataSet(ds,cmdText,parms,fillTable,CommandType.Text,false);
		}
		#endregion

		#region Insert_Function Section
		private void PrepareSelect()
		{
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = this._connection;
			cmd.CommandType = CommandType.Text;
			_dataAdapter.SelectCommand = cmd;
		}

		/// <summary>
		/// Replaces any earlier insert command, then opens the connection so the subclass can
		/// execute directly. An open failure is only logged.
		/// </summary>
		protected void PrepareInsert()
		{
			_dataAdapter.InsertCommand = null;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = _connection;
			cmd.CommandType = CommandType.Text;
			_dataAdapter.InsertCommand = cmd;
			this.DBOpen();
		}

		protected void PrepareUpdate()
		{
			_dataAdapter.UpdateCommand = null;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = _connection;
			cmd.CommandType = CommandType.Text;
			_dataAdapter.UpdateCommand = cmd;
			this.DBOpen();
		}

		protected void PrepareDelete()
		{
			_dataAdapter.DeleteCommand = null;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = _connection;
			cmd.CommandType = CommandType.Text;
			_dataAdapter.DeleteCommand = cmd;
			this.DBOpen();
		}
		#endregion

		#region Destruction Functions..
		~_OleDbRetailDABase() 
		{
			this.Dispose(false);
		}

		public void Dispose() 
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool Disposing) 
		{
			// Locks on the instance itself, so callers holding that lock will block disposal.
			lock (this) 
			{
				// The finalizer path passes false and touches no managed objects.
				if (Disposing) 
				{
					if (this._connection != null) 
					{
						this._connection.Dispose();
						this._connection = null;
					}
					if (this._command != null) 
					{
						this._command.Dispose();
						this._command = null;
					}
					if (this._dataAdapter != null) 
					{
						this._dataAdapter.Dispose();
						this._dataAdapter = null;
					}
					// The transaction reference is dropped without rollback. Disposing the
					// connection ends it.
					if (this._transaction!=null)
						this._transaction = null ;
				}
			}
		}
		#endregion


		private bool BeginTransaction()
		{
			 bool success=this.DBOpen();
			 if(!success)
				return false;
			 try
			 {
				this._transaction  = this._connection.BeginTransaction();
			 }
			 catch (Exception ev)
			 {
				// A transaction still pending from an earlier fill cannot be begun again.
				pos.ClientConfig.ClientLogManager.WriteError(ev);
				return false;
			 }
			 this._dataAdapter.SelectCommand.Transaction = this._transaction;
			return success;
		}


		#region Some VirualFunctions...

		public OleDbParameter MakeParameter(string name, OleDbType dbType,int size, string srcColumn)
		{
			return new OleDbParameter(name,dbType,size,srcColumn);
		}

		public IDbDataParameter MakeParameter(string parameterName, OleDbType dbType, int size, ParameterDirection direction, bool isNullable, byte precision, byte scale, string srcColumn, DataRowVersion srcVersion,object myvalue)
		{
			return new OleDbParameter(parameterName,dbType,size,direction,isNullable,precision,scale,srcColumn,srcVersion,myvalue);
		}

		public void AddParameters(OleDbCommand cmd,OleDbParameter[] parms)
		{
			// Clears the command's existing parameters first, so the supplied array fully replaces
			// them.
			cmd.Parameters.Clear();
			foreach(OleDbParameter parm in parms)
				cmd.Parameters.Add(parm);
		}

		protected virtual OleDbParameter[] GetParms()
		{
			// Subclasses override this to supply _parms; the base returns null.
			return null;
		}

		/// <summary>
		/// Runs cmdText on a retail connection of its own, binding the row's value of each column
		/// to the "?" markers in order. Returns the rows changed, or -1 after logging the error.
		/// </summary>
		protected int ExecuteRowCommand(string cmdText, DataRow row, params string[] columns)
		{
			return _OleDbDABase.ExecuteRowCommand(this._conString, cmdText, row, columns);
		}

		#endregion
	
	}
}
