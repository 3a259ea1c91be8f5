using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of td_saled_dt1, as the DA classes fill and return it.
    /// </summary>
    public class td_saled_dt1Data : DataSet
    {
    }
}
