// Stand-in for the payment gateway: a small HTTP server on 127.0.0.1 that keeps its orders in
// memory and computes every reply from the request. GET pay?orderId=... stands for the customer
// paying by QR, link or card. Start: dotnet run --project stubs/gateway -- PORT MID MERCHANTKEY TID
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Paytm;

namespace PaytmGateway
{
    public class Gateway
    {
        private class Order
        {
            public decimal Amount;
            public string Phone, TxnId, Tid, TransactionDateTime;
            public Dictionary<string, Refund> Refunds = new Dictionary<string, Refund>();
        }

        private class Refund
        {
            public string RefundId;
            public decimal Amount;
        }

        private readonly string Prefix, MID, MerchantKey, TID;
        private readonly Dictionary<string, Order> Orders = new Dictionary<string, Order>();
        private readonly HttpListener Listener = new HttpListener();
        private int Counter;

        public static void Main(string[] args)
        {
            new Gateway(int.Parse(args[0]), args[1], args[2], args[3]).Start();
            Thread.Sleep(Timeout.Infinite);
        }

        public Gateway(int Port, string MID, string MerchantKey, string TID)
        {
            Prefix = "http://127.0.0.1:" + Port + "/";
            this.MID = MID;
            this.MerchantKey = MerchantKey;
            this.TID = TID;
        }

        public void Start()
        {
            Listener.Prefixes.Add(Prefix);
            Listener.Start();
            Console.WriteLine("Gateway stand-in listening on " + Prefix);
            new Thread(() => { while (true) Handle(Listener.GetContext()); }) { IsBackground = true }.Start();
        }

        private void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.Trim('/');
            string reply;
            if (path == "pay")
            {
                reply = Pay(ctx.Request.QueryString["orderId"]);
            }
            else
            {
                string request = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                JObject body;
                try
                {
                    JObject req = JsonConvert.DeserializeObject<JObject>(request, new JsonSerializerSettings { FloatParseHandling = FloatParseHandling.Decimal, DateParseHandling = DateParseHandling.None });
                    body = Verify(path, req) ?? Answer(path, (JObject)req["body"]);
                }
                catch (Exception ex)
                {
                    body = Fail("Malformed request: " + ex.Message);
                }
                JObject head = new JObject { ["responseTimestamp"] = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString(), ["version"] = "v1" };
                reply = new JObject { ["head"] = head, ["body"] = body }.ToString(Formatting.None);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.ContentType = path == "pay" ? "text/plain" : "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>
        /// A failure reply for a wrong mid or signature, else null. ecr/ requests sign the body's
        /// fields as a map in head.checksum; the others sign the body's JSON as sent in head.signature.
        /// </summary>
        private JObject Verify(string path, JObject req)
        {
            JObject body = (JObject)req["body"];
            if ((string)(body["mid"] ?? body["paytmMid"]) != MID)
            {
                return Fail("Invalid mid");
            }
            string expected = path.StartsWith("ecr/")
                ? Checksum.generateSignature(body.Properties().ToDictionary(p => p.Name, p => (string)p.Value), MerchantKey)
                : Checksum.generateSignature(body.ToString(Formatting.None), MerchantKey);
            string given = (string)(path.StartsWith("ecr/") ? req["head"]["checksum"] : req["head"]["signature"]);
            return given == expected ? null : Fail("Invalid signature");
        }

        private JObject Answer(string path, JObject body)
        {
            Order order;
            switch (path)
            {
                case "paymentservices/qr/create":
                    return NewOrder((string)body["orderId"], (decimal)body["amount"], out order)
                        ?? Result("SUCCESS", "QR_0001", "QR code created", new { qrCodeId = "QR" + (++Counter).ToString("D8") });

                case "order/sendpaymentrequest":
                    string id = (string)body["merchantOrderId"];
                    JObject refused = NewOrder(id, (decimal)body["amount"], out order);
                    if (refused != null) return refused;
                    order.Phone = (string)body["userPhoneNo"];
                    return Result("SUCCESS", "SPR_001", "Payment link sent to " + order.Phone, new { paymentUrl = PayURL(id) });

                case "order/resendpaymentrequest":
                    id = (string)body["merchantOrderId"];
                    if (!Orders.TryGetValue(id, out order) || order.TxnId != null) return Fail("No pending order " + id);
                    return Result("SUCCESS", "RSPR_001", "Payment link sent again", new { paymentUrl = PayURL(id) });

                case "v3/order/status":
                    id = (string)body["orderId"];
                    if (!Orders.TryGetValue(id, out order)) return Fail("Order not found");
                    // Pay here always succeeds, so a status is only PENDING or TXN_SUCCESS. A real
                    // gateway can also report a failed payment.
                    if (order.TxnId == null) return Result("PENDING", "402", "Payment pending", new { orderId = id, txnAmount = order.Amount.ToString("0.00") });
                    return Result("TXN_SUCCESS", "01", "Txn Success", new { orderId = id, txnId = order.TxnId, txnAmount = order.Amount.ToString("0.00") });

                case "refund/apply":
                    return ApplyRefund(body);

                case "v2/refund/status":
                    Refund refund = null;
                    if (!Orders.TryGetValue((string)body["orderId"], out order) || !order.Refunds.TryGetValue((string)body["refId"], out refund)) return Fail("Refund not found");
                    return Result("TXN_SUCCESS", "10", "Refund successful", new
                    {
                        orderId = (string)body["orderId"], refId = (string)body["refId"], refundId = refund.RefundId, txnId = order.TxnId,
                        refundAmount = refund.Amount.ToString("0.00"), txnAmount = order.Amount.ToString("0.00"),
                        totalRefundAmount = order.Refunds.Values.Sum(r => r.Amount).ToString("0.00")
                    });

                case "ecr/payment/request":
                    if ((string)body["paytmTid"] != TID) return Fail("Unknown terminal");
                    refused = NewOrder((string)body["merchantTransactionId"], long.Parse((string)body["transactionAmount"]) / 100m, out order);
                    if (refused != null) return refused;
                    order.Tid = TID;
                    order.TransactionDateTime = (string)body["transactionDateTime"];
                    return Result("SUCCESS", "A", "Payment request accepted", new { merchantTransactionId = (string)body["merchantTransactionId"], paytmMid = MID, paytmTid = TID });

                case "ecr/payment/status":
                    if (!Orders.TryGetValue((string)body["merchantTransactionId"], out order) || order.Tid != (string)body["paytmTid"] || order.TransactionDateTime != (string)body["transactionDateTime"]) return Fail("Transaction not found");
                    var edc = new
                    {
                        paytmMid = MID, paytmTid = order.Tid, transactionDateTime = order.TransactionDateTime, merchantTransactionId = (string)body["merchantTransactionId"],
                        transactionAmount = ((long)(order.Amount * 100)).ToString(), acquirementId = order.TxnId
                    };
                    return order.TxnId == null ? Result("PENDING", "P", "Payment pending", edc) : Result("SUCCESS", "S", "Payment successful", edc);
            }
            return Fail("Unknown address " + path);
        }

        private JObject ApplyRefund(JObject body)
        {
            if (!Orders.TryGetValue((string)body["orderId"], out Order order) || order.TxnId == null) return Fail("No paid order " + (string)body["orderId"]);
            if ((string)body["txnId"] != order.TxnId) return Fail("txnId does not match the order");
            string refId = (string)body["refId"];
            if (string.IsNullOrEmpty(refId) || order.Refunds.ContainsKey(refId)) return Fail("refId missing or used before");
            decimal amount = (decimal)body["refundAmount"];
            decimal left = order.Amount - order.Refunds.Values.Sum(r => r.Amount);
            if (amount <= 0 || amount > left) return Fail("Refund amount must be above 0 and at most " + left.ToString("0.00"));
            Refund refund = new Refund { RefundId = "RF" + (++Counter).ToString("D8"), Amount = amount };
            order.Refunds[refId] = refund;
            return Result("PENDING", "601", "Refund request accepted", new
            {
                orderId = (string)body["orderId"], refId, refundId = refund.RefundId, txnId = order.TxnId, refundAmount = amount.ToString("0.00")
            });
        }

        private JObject NewOrder(string id, decimal amount, out Order order)
        {
            order = new Order { Amount = amount };
            if (string.IsNullOrEmpty(id) || Orders.ContainsKey(id)) return Fail("Order id missing or used before");
            if (amount <= 0) return Fail("Amount must be above 0");
            Orders[id] = order;
            return null;
        }

        private string Pay(string id)
        {
            if (id == null || !Orders.TryGetValue(id, out Order order)) return "Order not found";
            // The ??= keeps the first txnId, so paying twice returns the same one.
            order.TxnId ??= "T" + (++Counter).ToString("D12");
            return "Order " + id + " paid, txnId " + order.TxnId;
        }

        private string PayURL(string id)
        {
            return Prefix + "pay?orderId=" + Uri.EscapeDataString(id);
        }

        private static JObject Result(string status, string code, string msg, object fields)
        {
            JObject body = fields == null ? new JObject() : JObject.FromObject(fields);
            body["resultInfo"] = new JObject { ["resultStatus"] = status, ["resultCode"] = code, ["resultMsg"] = msg };
            return body;
        }

        private static JObject Fail(string msg)
        {
            return Result("FAILURE", "501", msg, null);
        }
    }
}
