using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of td_saled, as the DA classes fill and return it.
    /// </summary>
    public class td_saledData : DataSet
    {
    }
}
