using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of the day's sale, line and payment totals that td_saledDA fills.
    /// </summary>
    public class td_RetailData : DataSet
    {
    }
}
