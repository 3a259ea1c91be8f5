/*
 * Reads the whole TDefCountMult table into a typed TDefCountMultData set. Both constructors pass
 * the fill flag to the base class and then load the parameter set from GetParms.
 */
using System.Data.OleDb;
using pos.ClientDataModel;
using pos.ClientDataAccess.DABase;
namespace pos.ClientDataAccess
{
    public class TDefCountMultDA : _OleDbDABase
    {
        private const string mGetAll = "select * from TDefCountMult";
        public TDefCountMultDA() : base(true)
        {
            _parms = GetParms();
        }
        public TDefCountMultDA(bool isFill)
            : base(isFill)
        {
            _parms = GetParms();
        }
        public TDefCountMultData GetDataAll()
        {
            return (TDefCountMultData)FillDataSet(new TDefCountMultData(), mGetAll, "TDefCountMult");
        }
    }
}
