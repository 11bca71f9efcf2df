/*
 * Tests for GenerateQR and GenerateEDC built on the DatabaseTest fixture. Each test creates or
 * reuses an order, makes the gateway calls and checks the resultStatus, resultMsg or resultCode in
 * the reply. Some tests first rewrite SysDefault rows, either the signing key or PaytmURL, before
 * any request is sent. One test starts a local HttpListener that stands in for the gateway.
 */
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace Paytm.Tests
{
    /// <summary>
    /// The rules the calls rest on: pending orders, refund limits, EDC look-ups, signatures, an
    /// unreachable gateway and a reply without resultInfo.
    /// </summary>
    public class RuleTests : DatabaseTest
    {
        [Fact]
        public void SuccessScreenOnlyForAPaidOrderOfTheQRCardType()
        {
            string order = NewOrderID();
            GenerateQR qr = new GenerateQR();
            qr.CreateQR(order, 40m, Timestamp);
            StatusResponse res = null;

            // While the order is unpaid, the status check with type PAYTMQR must print nothing and
            // report PENDING.
            Assert.Equal("", Printed(() => res = qr.CheckTranStatus(order, 40m, Timestamp, "PAYTMQR")));
            Assert.Equal("PENDING", res.body.resultinfo.resultStatus);
            Pay(order);
            // The order is now paid, but the type is PAYTMEDC, so nothing may be printed here
            // either.
            Assert.Equal("", Printed(() => qr.CheckTranStatus(order, 40m, Timestamp, "PAYTMEDC")));
        }

        [Fact]
        public void RefundOverWhatIsLeftIsRefused()
        {
            string order = NewOrderID();
            GenerateQR qr = new GenerateQR();
            qr.CreateQR(order, 50m, Timestamp);
            string txnId = Pay(order);

            // 50 is paid and this refund takes 30, so it is accepted as PENDING and 20 remains.
            Assert.Equal("PENDING", qr.ApplyRefund(order, txnId, "REF1", 30m).body.resultInfo.resultStatus);
            // The second refund of 30 is more than the 20 left, so it must come back as FAILURE.
            Assert.Equal("FAILURE", qr.ApplyRefund(order, txnId, "REF2", 30m).body.resultInfo.resultStatus);
        }

        [Fact]
        public void EDCStatusWithAnotherTimestampIsNotFound()
        {
            string order = NewOrderID();
            GenerateEDC edc = new GenerateEDC();
            edc.SendRequest(order, 12.34m, Timestamp);

            // This timestamp differs from the one used in SendRequest, so the lookup must fail.
            Assert.Equal("FAILURE", edc.RequestStatus(order, 12.34m, "20261213120001", "PAYTMEDC").body.resultinfo.resultStatus);
        }

        [Fact]
        public void SignatureUnderAnotherKeyIsRefused()
        {
            // Deletes every AB12/07MKey row and inserts one per user holding that user's
            // AB12/07MIDKey value. Requests are then signed with the wrong key.
            Execute("DELETE FROM SysDefault WHERE SysDefKey = @p0; INSERT INTO SysDefault SELECT FKUserID, @p0, SysDefValue FROM SysDefault WHERE SysDefKey = @p1", "AB12/07MKey", "AB12/07MIDKey");

            Assert.Equal("Invalid signature", new GenerateQR().CreateQR(NewOrderID(), 10m, Timestamp).body.resultinfo.resultMsg);
            Assert.Equal("Invalid signature", new GenerateEDC().SendRequest(NewOrderID(), 10m, Timestamp).body.resultInfo.resultMsg);
        }

        [Fact]
        public void UnreachableGatewayIsAnsweredWithBRIRONEX()
        {
            // Nothing listens on port 1 of the loopback address, so every call fails to connect.
            Execute("UPDATE SysDefault SET SysDefValue = @p0 WHERE SysDefKey = 'PaytmURL'", "http://127.0.0.1:1/");
            GenerateQR qr = new GenerateQR();

            Assert.Equal("BRIRONEX", qr.CheckTranStatus("ORD1", 10m, Timestamp, "PAYTMQR").body.resultinfo.resultCode);
            Assert.Equal("BRIRONEX", qr.ApplyRefund("ORD1", "T1", "REF1", 10m).body.resultInfo.resultCode);
            Assert.Equal("BRIRONEX", qr.CheckRefundStatus("ORD1", 10m, "REF1").body.resultInfo.resultCode);
        }

        [Fact]
        public void ReplyWithoutResultInfoIsAnsweredWithBRIRONEX()
        {
            HttpListener gateway = new HttpListener();
            gateway.Prefixes.Add("http://127.0.0.1:18091/");
            gateway.Start();
            // Answers every request the same way, forever. IsBackground lets the test process exit
            // while this thread is still blocked in GetContext.
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext ctx = gateway.GetContext();
                    // The reply is valid JSON, but its body has no resultInfo.
                    byte[] reply = Encoding.UTF8.GetBytes("{\"head\":{\"version\":\"v1\"},\"body\":{}}");
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            Execute("UPDATE SysDefault SET SysDefValue = @p0 WHERE SysDefKey = 'PaytmURL'", "http://127.0.0.1:18091/");
            GenerateEDC edc = new GenerateEDC();

            // All seven calls must map the missing resultInfo to BRIRONEX, including the QR-named
            // methods on the EDC object.
            Assert.Equal("BRIRONEX", edc.SendRequest("ORD1", 10m, Timestamp).body.resultInfo.resultCode);
            Assert.Equal("BRIRONEX", edc.RequestStatus("ORD1", 10m, Timestamp, "PAYTMEDC").body.resultinfo.resultCode);
            Assert.Equal("BRIRONEX", edc.Refund("ORD1", "T1", "REF1", 10m).body.resultInfo.resultCode);
            Assert.Equal("BRIRONEX", edc.RefundStatus("ORD1", 10m, "REF1").body.resultInfo.resultCode);
            Assert.Equal("BRIRONEX", edc.CheckTranStatus("ORD1", 10m, Timestamp, "PAYTMQR").body.resultinfo.resultCode);
            Assert.Equal("BRIRONEX", edc.ApplyRefund("ORD1", "T1", "REF1", 10m).body.resultInfo.resultCode);
            Assert.Equal("BRIRONEX", edc.CheckRefundStatus("ORD1", 10m, "REF1").body.resultInfo.resultCode);
        }
    }
}
