using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of tc_store, as the DA classes fill and return it.
    /// </summary>
    public class tc_storeData : DataSet
    {
        public const string TableName = "tc_store";
    }
}
