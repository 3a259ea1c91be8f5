/*
 * OLE DB version of the data-access base: each instance holds a connection built from the
 * configured OLE DB string and, when constructed with isFill true, a select command attached to a
 * data adapter. The FillDataSet overloads open the connection or begin a transaction, set the
 * command text and fill the caller's DataSet, logging and returning null on failure.
 * ExecuteRowCommand stands apart: it writes one row's values on a connection of its own, outside
 * the instance connection and any transaction begun by a fill.
 */
using System;
using System.Data;
using System.Data.OleDb;
using pos.ClientConfig;

namespace pos.ClientDataAccess.DABase
{
    public class _OleDbDABase:IDisposable
    {
        #region Private Properties
        /// <summary>
        /// Read once per instance; ExecuteRowCommand uses the same string for its separate
        /// connection.
        /// </summary>
        private string _conString = XmlAppConfig.OleDbConString;
        private OleDbConnection _connection =null;
        private OleDbCommand _command=null;
        private OleDbDataAdapter _dataAdapter=null;
        private OleDbTransaction _transaction=null;
        protected OleDbParameter[] _parms;
		#endregion

        #region Constructors
        public _OleDbDABase()
        {
		    _connection=new OleDbConnection();
			_connection.ConnectionString=_conString;
			     
		    // GetParms is virtual, so a derived override runs here before the derived constructor
		    // body; the base version leaves _parms null.
		    _parms				 = GetParms();
        }

		/// <summary>
		/// Without isFill true the command and adapter stay null, and FillDataSet, the Prepare
		/// methods and BeginTransaction then throw NullReferenceException.
		/// </summary>
		public _OleDbDABase(bool isFill):this()
		{
			if(isFill)
			{ 
				_command=new OleDbCommand();
				_dataAdapter=new OleDbDataAdapter();
			
				_command.Connection=_connection;   
				_dataAdapter.SelectCommand=_command;
			}
		}
		#endregion

		#region Database Open Close
        /// <summary>
        /// Returns true if already open; otherwise opens, logging and returning false on failure so
        /// callers test the result.
        /// </summary>
        private bool DBOpen()
        {
            if (_connection.State == ConnectionState.Open)
                return true;

            try
            {
                _connection.Open();
                return true;
            }
            catch (Exception e)
            {
                ClientLogManager.WriteError(e);
                return false;
            }
        }
		#endregion
		
		#region DataFill
		protected DataSet FillDataSet(DataSet ds, string cmdText, string fillTable, CommandType type, bool hasTrans)
		{
			// hasTrans begins a transaction and binds it to the select command; otherwise the
			// connection is only opened. Either failure returns null.
			if(!(hasTrans?BeginTransaction():DBOpen()))
			return null;
			
			// No parameters are cleared on this path, so any left by an earlier parameterised fill
			// are still bound.
			_dataAdapter.SelectCommand.CommandType= type ;
			_dataAdapter.SelectCommand.CommandText=cmdText; 
			try 
			{
				// With the connection already open, Fill leaves it open after reading into ds's
				// table fillTable.
				_dataAdapter.Fill(ds,fillTable);				
			} 
            catch (OleDbException oleEx)
            {
                ClientLogManager.WriteError(oleEx);
                return null;
            }
			catch(Exception oEx)
			{
				ClientLogManager.WriteError(oEx);
				return null;
			}
			return ds;
		}
		
		protected DataSet FillDataSet(DataSet ds, string cmdText, string fillTable,CommandType type)
		{
			return FillDataSet(ds
								,cmdText
								,fillTable
								,type
								,false);
		}
			
		protected DataSet FillDataSet(DataSet ds,string cmdText,string fillTable)
		{
			return FillDataSet(ds
							   ,cmdText
							   ,fillTable
							   ,CommandType.Text,false);
		}
		
		public DataSet FillDataSet(DataSet ds, string cmdText,IDbDataParameter[] parms,string fillTable, CommandType type, bool hasTrans)
		{
			if(!(hasTrans?BeginTransaction():DBOpen()))
			return null;
			
			_dataAdapter.SelectCommand.CommandType= type ;
			_dataAdapter.SelectCommand.CommandText=cmdText;
			// Drops the previous call's parameters from the shared command before these are added.
			_dataAdapter.SelectCommand.Parameters.Clear();
			
			// parms must not be null; an empty array runs the command with none. The added
			// parameters remain until the next parameterised fill.
			if (parms.Length >0) 
			{
				for ( int i = 0; i < parms.Length ; i++ ) 
					_dataAdapter.SelectCommand.Parameters.Add ( parms[i] );
			}
			try 
			{
				_dataAdapter.Fill(ds,fillTable);				
			} 
			catch(Exception oEx)
			{
				ClientLogManager.WriteError(oEx);
				return null;
			}
			return ds;
		}
		
		public DataSet FillDataSet(DataSet ds, string cmdText, IDbDataParameter[] parms, string fillTable, CommandType type)
		{
			return FillDataSet(ds
							   ,cmdText
							   ,parms
							   ,fillTable
							   ,type
							   ,false);
		}
		
		public DataSet FillDataSet(DataSet ds, string cmdText, IDbDataParameter[] parms, string fillTable) 
		{
			return FillDataSet(ds
							   ,cmdText
							   ,parms
							   ,fillTable
							   ,CommandType.Text
							   ,false);
		}
		#endregion

        #region Create Command Object
        /// <summary>
        /// Replaces the select command with a fresh text command on the instance connection; a
        /// transaction BeginTransaction bound to the old command is not carried over.
        /// </summary>
        protected void PrepareSelect()
        {
            OleDbCommand _command = new OleDbCommand();
            _command.Connection = _connection;
            _command.CommandType = CommandType.Text;
            _dataAdapter.SelectCommand = _command;
        }


        /// <summary>
        /// Each of these three first detaches the adapter's current command for that operation,
        /// installs a fresh text command, then tries to open the connection without checking the
        /// result.
        /// </summary>
        protected void PrepareInsert()
        {
            this._dataAdapter.InsertCommand = null;
            OleDbCommand _command = new OleDbCommand();
            _command.Connection = _connection;
            _command.CommandType = CommandType.Text;
            _dataAdapter.InsertCommand = _command;
            DBOpen();
        }


        protected void PrepareUpdate()
        {
            this._dataAdapter.UpdateCommand = null;
            OleDbCommand _command = new OleDbCommand();
            _command.Connection = _connection;
            _command.CommandType = CommandType.Text;
            _dataAdapter.UpdateCommand = _command;
            DBOpen();
        }


        protected void PrepareDelete()
        {
            this._dataAdapter.DeleteCommand = null;
            OleDbCommand _command = new OleDbCommand();
            _command.Connection = _connection;
            _command.CommandType = CommandType.Text;
            _dataAdapter.DeleteCommand = _command;
            DBOpen();
        }
        #endregion

        #region IDisposable Members
        ~_OleDbDABase()
        {
            Dispose(false);
        }

        public void Dispose() 
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        private void Dispose(bool Disposing)
        {
            lock (this)
            {
                if (Disposing)
                {
                    if (_connection != null)
                    {
                        _connection.Dispose();
                        _connection = null;
                    }

                    if (_command != null)
                    {
                        _command.Dispose();
                        _command = null;
                    }

                    if (_dataAdapter != null)
                    {
                        _dataAdapter.Dispose();
                        _dataAdapter = null;
                    }
                    // Only the reference is dropped; the transaction is not committed or rolled
                    // back, and the finalizer path skips all of this.
                    if (_transaction != null)
                        _transaction = null;
                }
            }
        }
        #endregion

        #region DataTransaction
        /// <summary>
        /// Binds the transaction to the select command so the next Fill runs in it; this class
        /// never commits it, and the only access to it is myDbTransaction.
        /// </summary>
        private bool BeginTransaction()
        {
			bool _bReturn=DBOpen();
			if(!_bReturn)
				return false;
			try
			{
				_transaction=_connection.BeginTransaction();
			}
			catch(Exception e)
			{
				// A transaction still pending from an earlier fill cannot be begun again.
				ClientLogManager.WriteError(e);
				return false;
			}
			_dataAdapter.SelectCommand.Transaction=_transaction;
			return _bReturn;
		}
		#endregion
		
		#region Expose Internal Object
        protected OleDbTransaction myDbTransaction
        {
            get { return _transaction; }
        }

        protected OleDbDataAdapter myDbDataAdapter
        {
            get { return _dataAdapter; }
        }

        protected OleDbConnection myDbConnection
        {
            get { return _connection; }
        }

        private OleDbCommand myDbCommand
        {
            get { return _command; }
        }
		#endregion

        #region MakeParameter Method
        /// <summary>
        /// srcColumn links the parameter to a DataTable column, so an adapter Update takes each
        /// row's value from it.
        /// </summary>
        public OleDbParameter MakeParameter(string name, OleDbType dbType, int size, string srcColumn)
		{
			return new OleDbParameter (name, dbType,size,srcColumn);
		}
		
		public IDbDataParameter MakeParameter(string parameterName,OleDbType dbType,
			int size,
			ParameterDirection direction,
			bool isNullable,
			byte precision,
			byte scale,
			string srcColumn,
			DataRowVersion srcVersion,
			object myvalue)
		{
			return new OleDbParameter (parameterName, dbType,size,direction,isNullable,precision, scale, srcColumn, srcVersion, myvalue);
		}
		#endregion

        #region Parameter
        /// <summary>
        /// Clears cmd's parameters before adding; parms must not be null.
        /// </summary>
        public void AddParameters(OleDbCommand cmd, OleDbParameter[] parms)
		{
			cmd.Parameters.Clear();
			foreach(OleDbParameter parm in parms)
				cmd.Parameters.Add(parm); 
		}

        protected virtual OleDbParameter[] GetParms()
        {
            return null;
        }
        #endregion

        #region Update Row
        /// <summary>
        /// Runs cmdText on a connection of its own, binding the row's value of each column to the
        /// "?" markers in order. Returns the rows changed, or -1 after logging the error.
        /// </summary>
        protected int ExecuteRowCommand(string cmdText, DataRow row, params string[] columns)
        {
            return ExecuteRowCommand(_conString, cmdText, row, columns);
        }

        /// <summary>
        /// The same on the database that conString names; the retail base calls it too.
        /// </summary>
        internal static int ExecuteRowCommand(string conString, string cmdText, DataRow row, string[] columns)
        {
            int result;
            // The using block disposes the connection on every path out, so it never stays open
            // after the call.
            using (OleDbConnection con = new OleDbConnection(conString))
            {
                OleDbCommand cmd = new OleDbCommand(cmdText, con);
                // Each column becomes a parameter named "@" plus its name, bound by position: with
                // "UPDATE T SET A=? WHERE B=?" and columns A, B, row["A"] fills the first marker
                // and row["B"] the second, so columns must follow marker order.
                foreach (string column in columns)
                    cmd.Parameters.AddWithValue("@" + column, row[column]);
                try
                {
                    con.Open();
                    result = OleDbHelp.ExecuteNonQuery(cmd, false);
                }
                catch (Exception ex)
                {
                    ClientLogManager.WriteError(ex);
                    result = -1;
                }
            }
            return result;
        }
        #endregion
	}
}
