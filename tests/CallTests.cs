using System.Data;
using Xunit;

namespace Paytm.Tests
{
    /// <summary>
    /// One test for each public call, through the library's classes against the gateway stand-in
    /// and MariaDB.
    /// </summary>
    public class CallTests : DatabaseTest
    {
        [Fact]
        public void CreateQRShowsTheQRAndStoresTheUnroundedAmount()
        {
            string order = NewOrderID();
            QRResponse res = null;
            string shown = Printed(() => res = new GenerateQR().CreateQR(order, 10.125m, Timestamp));

            Assert.Equal("QR_0001", res.body.resultinfo.resultCode);
            // The shown amount keeps all three decimals, 10.125, not a rounded 10.13.
            Assert.Contains("Display COM3: order " + order + ", Rs 10.125, QR " + res.body.qrCodeId, shown);
            DataRow row = Stored(order, "OrderQR");
            Assert.Equal(10.125m, (decimal)row["Amount"]);
            Assert.Equal("SUCCESS", row["ResultStatus"]);
        }

        [Fact]
        public void SendSMSReturnsThePaymentLink()
        {
            string order = NewOrderID();
            SMSResponse res = new GenerateSMS().SendSMS(order, 25m, Timestamp, "9876543210");

            Assert.Equal("http://127.0.0.1:18090/pay?orderId=" + order, res.body.paymentUrl);
            Assert.Equal("SUCCESS", Stored(order, "OrderSMS")["ResultStatus"]);
        }

        [Fact]
        public void ResendSMSSendsTheLinkLocallyOrReturnsNullWhenRefused()
        {
            string order = NewOrderID();
            GenerateSMS sms = new GenerateSMS();
            sms.SendSMS(order, 25m, Timestamp, "9876543210");
            SMSResponse res = null;
            string sent = Printed(() => res = sms.ResendSMS(order, 25m, Timestamp, "9876543210"));

            Assert.Equal("RSPR_001", res.body.resultInfo.resultCode);
            Assert.Contains("SMS to 9876543210: http://127.0.0.1:18090/pay?orderId=" + order, sent);
            Assert.Equal("SUCCESS", Stored(order, "ROrderSMS")["ResultStatus"]);
            Assert.Null(sms.ResendSMS(order, 25m, Timestamp, "98765-43210"));
        }

        [Fact]
        public void CheckTranStatusOfAPaidQROrderShowsTheSuccessScreen()
        {
            string order = NewOrderID();
            GenerateQR qr = new GenerateQR();
            qr.CreateQR(order, 40m, Timestamp);
            // Pay takes the last word of "Order ... paid, txnId T...", which is the new txnId.
            string txnId = Pay(order);
            StatusResponse res = null;
            string shown = Printed(() => res = qr.CheckTranStatus(order, 40m, Timestamp, "PAYTMQR"));

            Assert.Equal("01", res.body.resultinfo.resultCode);
            Assert.Equal(txnId, res.body.txnId);
            // The decimal 40m prints as "40", so the expected line has no decimals.
            Assert.Contains("Display COM3: order " + order + ", Rs 40, payment successful", shown);
            Assert.Equal("TXN_SUCCESS", Stored(order, "TxnStatus")["ResultStatus"]);
        }

        [Fact]
        public void ApplyRefundSendsTheRoundedAmount()
        {
            string order = NewOrderID();
            GenerateQR qr = new GenerateQR();
            qr.CreateQR(order, 50m, Timestamp);
            RefundResponse res = qr.ApplyRefund(order, Pay(order), "REF1", 20.005m);

            Assert.Equal("PENDING", res.body.resultInfo.resultStatus);
            Assert.Equal("20.01", res.body.refundAmount);
            Assert.Equal(20.005m, (decimal)Stored(order, "Refund")["Amount"]);
        }

        [Fact]
        public void CheckRefundStatusReadsTheRefund()
        {
            string order = NewOrderID();
            GenerateQR qr = new GenerateQR();
            qr.CreateQR(order, 50m, Timestamp);
            qr.ApplyRefund(order, Pay(order), "REF1", 20m);
            RefundStatusResponse res = qr.CheckRefundStatus(order, 20m, "REF1");

            Assert.Equal("TXN_SUCCESS", res.body.resultInfo.resultStatus);
            Assert.Equal("20.00", res.body.refundAmount);
            Assert.Equal("50.00", res.body.txnAmount);
            Assert.Equal("TXN_SUCCESS", Stored(order, "RefundStatus")["ResultStatus"]);
        }

        [Fact]
        public void EDCSendRequestIsAccepted()
        {
            string order = NewOrderID();
            EDCRes res = new GenerateEDC().SendRequest(order, 12.34m, Timestamp);

            Assert.Equal("SUCCESS", res.body.resultInfo.resultStatus);
            Assert.Equal("SUCCESS", Stored(order, "OrderEDC")["ResultStatus"]);
        }

        [Fact]
        public void EDCRequestStatusOfAPaidPaymentGivesItsAmountInPaise()
        {
            string order = NewOrderID();
            GenerateEDC edc = new GenerateEDC();
            edc.SendRequest(order, 12.34m, Timestamp);
            string txnId = Pay(order);
            EDCStatusRes res = edc.RequestStatus(order, 12.34m, Timestamp, "PAYTMEDC");

            Assert.Equal("SUCCESS", res.body.resultinfo.resultStatus);
            Assert.Equal(txnId, res.body.acquirementId);
            Assert.Equal("1234", res.body.transactionAmount);
            Assert.Equal("SUCCESS", Stored(order, "EDCTxnStatus")["ResultStatus"]);
        }

        [Fact]
        public void EDCRefundSendsTheAmountAsText()
        {
            string order = NewOrderID();
            GenerateEDC edc = new GenerateEDC();
            edc.SendRequest(order, 30m, Timestamp);
            EDCRefundRes res = edc.Refund(order, Pay(order), "REF1", 10.005m);

            Assert.Equal("PENDING", res.body.resultInfo.resultStatus);
            Assert.Equal("10.01", res.body.refundAmount);
            Assert.Equal("PENDING", Stored(order, "EDCRefund")["ResultStatus"]);
        }

        [Fact]
        public void EDCRefundStatusReadsTheRefund()
        {
            string order = NewOrderID();
            GenerateEDC edc = new GenerateEDC();
            edc.SendRequest(order, 30m, Timestamp);
            edc.Refund(order, Pay(order), "REF1", 10m);
            EDCRefundStatusRes res = edc.RefundStatus(order, 10m, "REF1");

            Assert.Equal("TXN_SUCCESS", res.body.resultInfo.resultStatus);
            // totalRefundAmount sums every refund on the order. Here a single refund of 10 gives
            // "10.00".
            Assert.Equal("10.00", res.body.totalRefundAmount);
            Assert.Equal("TXN_SUCCESS", Stored(order, "EDCRefundStatus")["ResultStatus"]);
        }
    }
}
