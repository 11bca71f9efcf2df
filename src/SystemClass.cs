using System;
using System.Data;
using System.IO;
using MySqlConnector;

namespace SystemClass
{
    /// <summary>
    /// The firm and user the program runs for. The calling program sets these fields.
    /// </summary>
    public class SystemDef
    {
        public string RegSrNo = "";
        public int BranchNo;
        public long UserID;
    }

    /// <summary>
    /// Values set by the calling program before any gateway class is created.
    /// </summary>
    public static class General
    {
        public static SystemDef objSystemDef = new SystemDef();
        public static string gblstrExecutableDir = AppContext.BaseDirectory;
        public static string gblstrConnectionString = "";
    }

    public static class GlobalError
    {
        /// <summary>
        /// Appends the time, error number, source and message to ErrorLog.txt beside the
        /// executable. A library opens no window, so ShowMessage changes nothing here.
        /// </summary>
        public static void ErrorHandling(int ErrorNo, Exception ex, bool ShowMessage, string Message, string Source)
        {
            File.AppendAllText(Path.Combine(General.gblstrExecutableDir, "ErrorLog.txt"),
                DateTime.Now.ToString() + "\t" + ErrorNo + "\t" + Source + "\t" + Message + Environment.NewLine);
        }
    }

    /// <summary>
    /// Runs the stored procedures of the MariaDB database named by General.gblstrConnectionString.
    /// Parameter names and values are positional pairs.
    /// </summary>
    public static class GlobalConnection
    {
        private static MySqlCommand SPCommand(MySqlConnection con, string SPName, string[] ParNames, object[] Values)
        {
            MySqlCommand cmd = new MySqlCommand(SPName, con);
            cmd.CommandType = CommandType.StoredProcedure;
            for (int i = 0; i < ParNames.Length; i++)
            {
                cmd.Parameters.AddWithValue(ParNames[i], Values[i] ?? DBNull.Value);
            }
            return cmd;
        }

        public static void ExecuteSP(string SPName, string[] ParNames, object[] Values)
        {
            using (MySqlConnection con = new MySqlConnection(General.gblstrConnectionString))
            {
                con.Open();
                SPCommand(con, SPName, ParNames, Values).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Fills table 0 of the given data set with the procedure's first result.
        /// </summary>
        public static void GetDataSet(DataSet ds, string SPName, string[] ParNames, object[] Values)
        {
            using (MySqlConnection con = new MySqlConnection(General.gblstrConnectionString))
            {
                con.Open();
                new MySqlDataAdapter(SPCommand(con, SPName, ParNames, Values)).Fill(ds.Tables[0]);
            }
        }
    }
}
