/*
 * Loads TDefDisYS rows into TDefDisYSData, either all of them or only those linked to one discount
 * type through the TDefDisRelYS table.
 */
using System.Data.OleDb;
using pos.ClientDataModel;
using pos.ClientDataAccess.DABase;
namespace pos.ClientDataAccess
{
    public class TDefDisYSDA : _OleDbDABase
    {
        private const string mGetAll = "select * from TDefDisYS";
        public TDefDisYSDA() : base(true)
        {
            _parms = GetParms();
        }
        public TDefDisYSDA(bool isFill)
            : base(isFill)
        {       
            _parms = GetParms();        
        }
        public TDefDisYSData GetDataAll()
        {
            return (TDefDisYSData)FillDataSet(new TDefDisYSData(), mGetAll, "TDefDisYS");
        }
        public TDefDisYSData GetDataByType(string distype)
        {
            // The join matches on DisCount, so a TDefDisYS row appears once for each matching
            // relation row of that type. Quotes in distype are doubled, and a null distype becomes
            // an empty literal.
            string commandText="select a.* from tdefdisys a ,tdefdisrelys b where a.DisCount=b.disCount and b.DisTypeId= '"+(distype == null ? distype : distype.Replace("'", "''"))+"'";
            return (TDefDisYSData)FillDataSet(new TDefDisYSData(), commandText, "TDefDisYS");
        }

    }
}
