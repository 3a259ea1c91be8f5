using System.Data;

namespace pos.ClientDataModel
{
    /// <summary>
    /// Data set of sys_parm, as the DA classes fill and return it.
    /// </summary>
    public class sys_parmData : DataSet
    {
    }
}
