using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of TDefPosDisSku, as the DA classes fill and return it.
    /// </summary>
    public class TDefPosDisSkuData : DataSet
    {
    }
}
