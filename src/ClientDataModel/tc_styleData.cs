using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of tc_style, as the DA classes fill and return it.
    /// </summary>
    public class tc_styleData : DataSet
    {
    }
}
