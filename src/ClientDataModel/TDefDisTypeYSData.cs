using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of TDefDisTypeYS, as the DA classes fill and return it.
    /// </summary>
    public class TDefDisTypeYSData : DataSet
    {
    }
}
