using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of TDefDiscount, as the DA classes fill and return it.
    /// </summary>
    public class TDefDiscountData : DataSet
    {
    }
}
