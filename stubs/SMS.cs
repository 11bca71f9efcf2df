// Stand-in for the local SMS gateway: prints the message it would deliver.
using System;
using System.Linq;

namespace SendSMS
{
    public class SMS
    {
        /// <summary>
        /// Returns false, with msg saying why, for a number that is empty or not all digits.
        /// </summary>
        public bool SendMessage(string MobileNo, string Message, ref string msg, bool Unicode, bool Flash, bool Schedule, string ScheduleTime, string SenderID)
        {
            if (string.IsNullOrEmpty(MobileNo) || !MobileNo.All(char.IsAsciiDigit))
            {
                msg = "Invalid mobile number: " + MobileNo;
                return false;
            }
            Console.WriteLine("SMS to " + MobileNo + ": " + Message);
            msg = "Sent";
            return true;
        }
    }
}
