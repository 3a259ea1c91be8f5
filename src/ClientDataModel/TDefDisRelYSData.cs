using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of TDefDisRelYS, as the DA classes fill and return it.
    /// </summary>
    public class TDefDisRelYSData : DataSet
    {
    }
}
