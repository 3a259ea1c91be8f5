/*
 * Reads the whole TDefDisTypeYS table into a typed TDefDisTypeYSData set, filling a table of the
 * same name. Both constructors hand the fill flag to the base class and then read GetParms.
 */
using System.Data.OleDb;
using pos.ClientDataModel;
using pos.ClientDataAccess.DABase;
namespace pos.ClientDataAccess
{
    public class TDefDisTypeYSDA : _OleDbDABase
    {
        private const string mGetAll = "select * from TDefDisTypeYS";
        public TDefDisTypeYSDA() : base(true)
        {
            _parms = GetParms();
        }
        public TDefDisTypeYSDA(bool isFill)
            : base(isFill)
        {       
            _parms = GetParms();        
        }
        public TDefDisTypeYSData GetDataAll()
        {
            return (TDefDisTypeYSData)FillDataSet(new TDefDisTypeYSData(), mGetAll, "TDefDisTypeYS");
        }


    }
}
