using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of TDefMarkBalanceType, as the DA classes fill and return it.
    /// </summary>
    public class TDefMarkBalanceTypeData : DataSet
    {
    }
}
