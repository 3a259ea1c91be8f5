using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of tc_posdiscount, as the DA classes fill and return it.
    /// </summary>
    public class tc_posdiscountData : DataSet
    {
    }
}
