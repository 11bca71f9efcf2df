// Stand-in for the customer display on a serial port (a device that isn't here): each call
// prints one line of what the screen would show.
using System;

namespace PaytmQrDisplay
{
    public class QrDisplay
    {
        public void displayTxnQr(string MID, string Port, int BaudRate, int Parity, int DataBits, int StopBits, string OrderID, string Amount, string QrData, string Currency, int Mode)
        {
            Console.WriteLine("Display " + Port + ": order " + OrderID + ", " + Currency + " " + Amount + ", QR " + QrData);
        }

        public void showSuccessScreen(string MID, string Port, int BaudRate, int Parity, int DataBits, int StopBits, string OrderID, string Amount, string Currency, int Mode)
        {
            Console.WriteLine("Display " + Port + ": order " + OrderID + ", " + Currency + " " + Amount + ", payment successful");
        }
    }
}
