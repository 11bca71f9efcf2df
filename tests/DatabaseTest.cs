using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using MySqlConnector;
using PaytmGateway;
using SystemClass;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Paytm.Tests
{
    /// <summary>
    /// Sets the firm the way the calling program does, starts the gateway stand-in with the
    /// seed's plain credentials, and lays the seed's settings anew before each test, so a test
    /// may change them freely.
    /// </summary>
    public abstract class DatabaseTest
    {
        protected const string Timestamp = "20261213120000";
        private static readonly HttpClient Client = new HttpClient();

        static DatabaseTest()
        {
            new Gateway(18090, "TESTMID00000000000001", "TestMerchantKey1", "70000001").Start();
            General.gblstrConnectionString = Environment.GetEnvironmentVariable("PAYTM_DB") ?? "Server=127.0.0.1;Database=paytm;User ID=paytm;Password=paytm";
            General.objSystemDef = new SystemDef { RegSrNo = "ab12", BranchNo = 7, UserID = 1 };
        }

        protected DatabaseTest()
        {
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.sql")));
        }

        protected static string NewOrderID()
        {
            return "ORD" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>
        /// The customer pays the order at the stand-in's pay address; returns the new txnId.
        /// </summary>
        protected static string Pay(string OrderID)
        {
            return Client.GetStringAsync("http://127.0.0.1:18090/pay?orderId=" + OrderID).Result.Split(' ').Last();
        }

        /// <summary>
        /// What the call prints, as the display and SMS stand-ins do.
        /// </summary>
        protected static string Printed(Action Call)
        {
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                Call();
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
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
