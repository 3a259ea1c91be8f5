using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of TDefTicketDis, as the DA classes fill and return it.
    /// </summary>
    public class TDefTicketDisData : DataSet
    {
    }
}
