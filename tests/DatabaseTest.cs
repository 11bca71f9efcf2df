using System;
using System.Data;
using System.IO;
using MySqlConnector;
using SystemClass;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Paytm.Tests
{
    /// <summary>
    /// Sets the firm the way the calling program does and lays the seed's settings anew before
    /// each test, so a test may change them freely.
    /// </summary>
    public abstract class DatabaseTest
    {
        static DatabaseTest()
        {
            General.gblstrConnectionString = Environment.GetEnvironmentVariable("PAYTM_DB") ?? "Server=127.0.0.1;Database=paytm;User ID=paytm;Password=paytm";
            General.objSystemDef = new SystemDef { RegSrNo = "ab12", BranchNo = 7, UserID = 1 };
        }

        protected DatabaseTest()
        {
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.sql")));
        }

        protected static void Execute(string Sql, params object[] Values)
        {
            using (MySqlConnection con = new MySqlConnection(General.gblstrConnectionString))
            {
                con.Open();
                MySqlCommand cmd = new MySqlCommand(Sql, con);
                for (int i = 0; i < Values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, Values[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The newest row that a call stored for the order under the pay type.
        /// </summary>
        protected static DataRow Stored(string OrderID, string PayType)
        {
            using (MySqlConnection con = new MySqlConnection(General.gblstrConnectionString))
            {
                MySqlCommand cmd = new MySqlCommand("SELECT * FROM APIResponse WHERE UniqueID = @p0 AND PayType = @p1 ORDER BY ID DESC LIMIT 1", con);
                cmd.Parameters.AddWithValue("@p0", OrderID);
                cmd.Parameters.AddWithValue("@p1", PayType);
                DataTable table = new DataTable();
                new MySqlDataAdapter(cmd).Fill(table);
                return table.Rows[0];
            }
        }
    }
}
