using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of TDefDisYS, as the DA classes fill and return it.
    /// </summary>
    public class TDefDisYSData : DataSet
    {
    }
}
