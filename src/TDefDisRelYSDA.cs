/*
 * Loads TDefDisRelYS rows into TDefDisRelYSData, either the whole table or only the rows for one
 * DisTypeId. Each query fills a table of that same name.
 */
using System;
using System.Data.OleDb;
using pos.ClientDataModel;
using pos.ClientDataAccess.DABase;

namespace pos.ClientDataAccess
{
    public class TDefDisRelYSDA : _OleDbDABase
    {
        private const string mGetAll = "select * from TDefDisRelYS";
        public TDefDisRelYSDA() : base(true)
        {
            _parms = GetParms();
        }
        public TDefDisRelYSDA(bool isFill)
            : base(isFill)
        {       
            _parms = GetParms();        
        }
        public TDefDisRelYSData GetDataAll()
        {
            return (TDefDisRelYSData)FillDataSet(new TDefDisRelYSData(), mGetAll, "TDefDisRelYS");
        }
        public TDefDisRelYSData GetDataByDisType(string disTypeId)
        {
            // Single quotes are doubled so the id stays inside one SQL string literal. A null id
            // concatenates as empty text, so it matches DisTypeId = ''.
            string commandText = "select * from TDefDisRelYS where DisTypeId = '" + (disTypeId == null ? disTypeId : disTypeId.Replace("'", "''")) + "'";
            return (TDefDisRelYSData)FillDataSet(new TDefDisRelYSData(), commandText, "TDefDisRelYS");
        }

    }
}
