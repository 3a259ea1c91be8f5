using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of TaccStock, as the DA classes fill and return it.
    /// </summary>
    public class TaccStockData : DataSet
    {
    }
}
