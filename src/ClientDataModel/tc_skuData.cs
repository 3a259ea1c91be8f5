using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of tc_sku, as the DA classes fill and return it.
    /// </summary>
    public class tc_skuData : DataSet
    {
        public const string TableName = "tc_sku";
    }
}
