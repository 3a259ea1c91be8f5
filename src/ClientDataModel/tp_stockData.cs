using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of tp_stock, as the DA classes fill and return it.
    /// </summary>
    public class tp_stockData : DataSet
    {
    }
}
