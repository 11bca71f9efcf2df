using System.Data;

namespace BrironexDataControls.DataSets
{
    /// <summary>
    /// The typed data set of a user's system defaults: table 0 holds SysDefKey, SysDefValue rows.
    /// </summary>
    public class dsSysDefaults : DataSet
    {
        public dsSysDefaults()
        {
            DataTable table = Tables.Add("SysDefaults");
            table.Columns.Add("SysDefKey", typeof(string));
            table.Columns.Add("SysDefValue", typeof(string));
        }
    }
}
