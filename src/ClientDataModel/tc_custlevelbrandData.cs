using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of tc_custlevelbrand, as the DA classes fill and return it.
    /// </summary>
    public class tc_custlevelbrandData : DataSet
    {
    }
}
