using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of TDefCountMult, as the DA classes fill and return it.
    /// </summary>
    public class TDefCountMultData : DataSet
    {
    }
}
