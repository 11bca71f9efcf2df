/*
 * Reads its settings from PAYTM_* environment variables, falling back to built-in defaults, and
 * stores them in the static SystemClass.General fields. Only after that does it create the
 * GenerateQR, GenerateSMS or GenerateEDC object that the first argument selects. The reply is
 * printed as indented JSON and the exit code is 0. An unknown or missing command prints the usage
 * text to standard error and returns 1.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Paytm;
using SystemClass;

namespace PaytmExample
{
    /// <summary>
    /// Plays the point-of-sale program for one call: sets SystemClass.General from the
    /// environment (else the seed's firm), runs the call its arguments name and prints the reply.
    /// </summary>
    public class Program
    {
        private const string Usage = @"usage: validate [CARDTYPE] | qr ORDER AMOUNT | sms ORDER AMOUNT MOBILE | resend ORDER AMOUNT MOBILE
  | status ORDER AMOUNT CARDTYPE | refund ORDER TXNID REFID AMOUNT | refundstatus ORDER AMOUNT REFID
  | edc ORDER AMOUNT TIMESTAMP | edcstatus ORDER AMOUNT TIMESTAMP | edcrefund ORDER TXNID REFID AMOUNT
  | edcrefundstatus ORDER AMOUNT REFID";

        public static int Main(string[] args)
        {
            // The connection string is read by GlobalConnection each time it opens a connection,
            // so it must be set before any call runs.
            General.gblstrConnectionString = Setting("PAYTM_DB", "Server=127.0.0.1;Database=paytm;User ID=paytm;Password=paytm");
            General.objSystemDef = new SystemDef
            {
                RegSrNo = Setting("PAYTM_REGSRNO", "AB12"),
                BranchNo = int.Parse(Setting("PAYTM_BRANCHNO", "7")),
                UserID = long.Parse(Setting("PAYTM_USERID", "1"))
            };
            // GlobalError writes ErrorLog.txt into this folder.
            General.gblstrExecutableDir = Setting("PAYTM_DIR", AppContext.BaseDirectory);

            // One timestamp serves the qr, sms, resend and status calls. The edc commands take
            // their timestamp from the arguments instead.
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // InvariantCulture makes "10.125" parse the same in every locale. A missing argument
            // at index i throws IndexOutOfRangeException rather than printing the usage text.
            Func<int, decimal> amount = i => decimal.Parse(args[i], CultureInfo.InvariantCulture);
            object reply;
            // With no arguments the empty string falls through to the default branch.
            switch (args.Length == 0 ? "" : args[0])
            {
                // Without a card type, Validata gets null.
                case "validate": reply = new GenerateQR().Validata(args.Length > 1 ? args[1] : null); break;
                case "qr": reply = new GenerateQR().CreateQR(args[1], amount(2), now); break;
                case "sms": reply = new GenerateSMS().SendSMS(args[1], amount(2), now, args[3]); break;
                case "resend": reply = new GenerateSMS().ResendSMS(args[1], amount(2), now, args[3]); break;
                case "status": reply = new GenerateQR().CheckTranStatus(args[1], amount(2), now, args[3]); break;
                case "refund": reply = new GenerateQR().ApplyRefund(args[1], args[2], args[3], amount(4)); break;
                case "refundstatus": reply = new GenerateQR().CheckRefundStatus(args[1], amount(2), args[3]); break;
                case "edc": reply = new GenerateEDC().SendRequest(args[1], amount(2), args[3]); break;
                // The card type is fixed to PAYTMEDC here, while the status command takes it from
                // the arguments.
                case "edcstatus": reply = new GenerateEDC().RequestStatus(args[1], amount(2), args[3], "PAYTMEDC"); break;
                case "edcrefund": reply = new GenerateEDC().Refund(args[1], args[2], args[3], amount(4)); break;
                case "edcrefundstatus": reply = new GenerateEDC().RefundStatus(args[1], amount(2), args[3]); break;
                default: Console.Error.WriteLine(Usage); return 1;
            }
            // A null reply is serialised as the text null.
            Console.WriteLine(JsonConvert.SerializeObject(reply, Formatting.Indented));
            return 0;
        }

        private static string Setting(string Name, string Default)
        {
            // Only an unset variable takes the default. A variable set to an empty string yields
            // the empty string.
            return Environment.GetEnvironmentVariable(Name) ?? Default;
        }
    }
}
