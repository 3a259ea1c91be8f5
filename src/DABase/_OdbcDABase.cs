/*
 * Base for ODBC data-access classes: each instance owns one connection to the DSN named in the
 * client configuration and, when built with isFill true, one select command wired to a data
 * adapter. The FillDataSet overloads funnel into two worker methods. These open the connection or
 * begin a transaction on it, set the select command's text and type, and fill the caller's
 * DataSet, logging and returning null on failure. The connection stays open between calls until
 * Dispose, and derived classes reach the connection, adapter and any transaction through the
 * protected properties.
 */
using System;
using System.Data;
using System.Data.Odbc;
using pos.ClientConfig;

namespace pos.ClientDataAccess.DABase
{
    public abstract class _OdbcDABase:IDisposable
    {
        #region Private Properties
        private string _conString=string.Concat("DSN=",XmlAppConfig.MyDSN);
        private OdbcConnection _connection =null;
        private OdbcCommand _command=null;
        private OdbcDataAdapter _dataAdapter=null;
        private OdbcTransaction _transaction=null;
        protected OdbcParameter[] _parms;
		#endregion

        #region Constructors
        public _OdbcDABase()
        {
		    _connection=new OdbcConnection();
			_connection.ConnectionString=_conString;
			     
		    // GetParms is virtual, so a derived override runs here before the derived constructor
		    // body and sees only field initialisers; the base version leaves _parms null.
		    _parms				 = GetParms();
        }

		/// <summary>
		/// Only with isFill true are the command and adapter created; otherwise they stay null and
		/// FillDataSet, the Prepare methods and BeginTransaction throw NullReferenceException.
		/// </summary>
		public _OdbcDABase(bool isFill):this()
		{
			if(isFill)
			{ 
				_command=new OdbcCommand();
				_dataAdapter=new OdbcDataAdapter();
			
				_command.Connection=_connection;   
				_dataAdapter.SelectCommand=_command;
			}
		}
		#endregion

		#region Database Open Close
        /// <summary>
        /// Returns true at once if already open; otherwise opens, and reports failure as false
        /// after logging, so callers test the result instead of catching.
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
			// With hasTrans a transaction is begun and attached to the select command; without it
			// the connection is only opened. Either failure returns null before the command is
			// touched.
			if(!(hasTrans?BeginTransaction():DBOpen()))
			return null;
			
			// This path does not clear parameters, so any left by an earlier parameterised fill
			// stay bound to the shared select command.
			_dataAdapter.SelectCommand.CommandType= type ;
			_dataAdapter.SelectCommand.CommandText=cmdText; 
			try 
			{
				// Since the connection is already open, Fill leaves it open; rows go into ds's
				// table named fillTable, which Fill creates if missing.
				_dataAdapter.Fill(ds,fillTable);				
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
			// Clearing releases the previous call's parameters from the shared command before
			// these are added.
			_dataAdapter.SelectCommand.Parameters.Clear();
			
			// parms must not be null; an empty array runs the command with no parameters. They
			// stay attached after the call until the next parameterised fill clears them.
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
        /// Each Prepare method puts a fresh text command, bound to the instance connection, into
        /// one of the adapter's command slots; the insert, update and delete versions also try to
        /// open the connection without checking the result.
        /// </summary>
        private void PrepareSelect()
        {
            OdbcCommand _command = new OdbcCommand();
            _command.Connection = _connection;
            _command.CommandType = CommandType.Text;
            _dataAdapter.SelectCommand = _command;
        }


        protected void PrepareInsert()
        {
            OdbcCommand _command = new OdbcCommand();
            _command.Connection = _connection;
            _command.CommandType = CommandType.Text;
            _dataAdapter.InsertCommand = _command;
            DBOpen();
        }


        protected void PrepareUpdate()
        {
            OdbcCommand _command = new OdbcCommand();
            _command.Connection = _connection;
            _command.CommandType = CommandType.Text;
            _dataAdapter.UpdateCommand = _command;
            DBOpen();
        }


        protected void PrepareDelete()
        {
            OdbcCommand _command = new OdbcCommand();
            _command.Connection = _connection;
            _command.CommandType = CommandType.Text;
            _dataAdapter.DeleteCommand = _command;
            DBOpen();
        }
        #endregion

        #region IDisposable Members
        ~_OdbcDABase()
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
                    // The transaction is neither committed nor rolled back here; only the
                    // reference is dropped, and only on the Dispose() path.
                    if (_transaction != null)
                        _transaction = null;
                }
            }
        }
        #endregion

        #region DataTransaction
        /// <summary>
        /// Binds the new transaction to the select command so the next Fill runs inside it; nothing
        /// in this class commits it, and derived classes reach it through myDbTransaction.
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
        protected OdbcTransaction myDbTransaction
        {
            get { return _transaction; }
        }

        protected OdbcDataAdapter myDbDataAdapter
        {
            get { return _dataAdapter; }
        }

        protected OdbcConnection myDbConnection
        {
            get { return _connection; }
        }

        private OdbcCommand myDbCommand
        {
            get { return _command; }
        }
		#endregion

        #region MakeParameter Method
        /// <summary>
        /// srcColumn ties the parameter to a DataTable column, so an adapter Update reads each
        /// row's value from that column.
        /// </summary>
        public OdbcParameter MakeParameter(string name, OdbcType dbType, int size, string srcColumn)
		{
			return new OdbcParameter (name, dbType,size,srcColumn);
		}
		
		public IDbDataParameter MakeParameter(string parameterName,OdbcType dbType,
			int size,
			ParameterDirection direction,
			bool isNullable,
			byte precision,
			byte scale,
			string srcColumn,
			DataRowVersion srcVersion,
			object myvalue)
		{
			return new OdbcParameter (parameterName, dbType,size,direction,isNullable,precision, scale, srcColumn, srcVersion, myvalue);
		}
		#endregion

        #region Parameter
        /// <summary>
        /// Clears cmd's parameters first; parms must not be null.
        /// </summary>
        public void AddParameters(OdbcCommand cmd, OdbcParameter[] parms)
		{
			cmd.Parameters.Clear();
			foreach(OdbcParameter parm in parms)
				cmd.Parameters.Add(parm); 
		}

        protected virtual OdbcParameter[] GetParms()
        {
            return null;
        }
        #endregion
    }
}
