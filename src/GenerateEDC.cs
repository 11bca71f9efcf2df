/*
 * Drives card-terminal payments and refunds over HTTP POST. Each public method builds a JSON
 * request, signs it with MerchantKey through Checksum.generateSignature, posts it to a path under
 * BaseURL, and appends both the request and the raw reply to PaytmEDC.txt in the executable
 * directory. The reply is deserialised into the method's response type and passed to
 * InsertResponse with a label naming the call. Payment and status requests come from the two
 * private builders, which sign a key/value map. Refund calls build their request inline and sign
 * the serialised body. MID, TID, ChannelID, MerchantKey, BaseURL and contenttype come from
 * PaytmBase and are shared by every call.
 */
using GeneralClass;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using SystemClass;

namespace Paytm
{
    /// <summary>
    /// Card-terminal (EDC) payment calls: start a payment, poll its status, apply a refund and poll
    /// the refund. Every public method returns a response object and never throws; on any failure
    /// the result code is "BRIRONEX" and the message is the exception text.
    /// </summary>
    public class GenerateEDC : PaytmBase
    {
        /// <summary>
        /// Starts a terminal payment for OrderID. RequestTimestamp is used three ways: as the head
        /// timestamp, as the signed transaction time in the body, and as the value passed to
        /// InsertResponse. RequestStatus takes the same three values and sends them in the same
        /// body fields.
        /// </summary>
        public EDCRes SendRequest(string OrderID, decimal Amount, string RequestTimestamp)
        {
            string apiUrl = BaseURL + @"ecr/payment/request";
            EDCRes json = null;

            try
            {
                var httpReq = (HttpWebRequest)WebRequest.Create(apiUrl);
                httpReq.ContentType = contenttype;
                httpReq.Method = "POST";

                var req = EDCReq(OrderID, Amount, RequestTimestamp);
                string serializedData = JsonConvert.SerializeObject(req);

                // The log line is appended while this writer is still open. The JSON reaches the
                // request stream when the using block disposes the writer, and that must happen
                // before GetResponse is called.
                using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
                {
                    streamWriter.Write(serializedData);

                    // Each log entry is a blank line, the local time and the raw JSON. The file is
                    // opened in append mode and closed at once, so it grows with every request and
                    // reply.
                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\PaytmEDC.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + serializedData);
                    sw.Close();
                }

                // HttpWebRequest.GetResponse throws WebException for a non-success HTTP status, so
                // such replies go to the catch block instead of being deserialised.
                var httpResp = (HttpWebResponse)httpReq.GetResponse();

                using (var streamReader = new StreamReader(httpResp.GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();

                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\PaytmEDC.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + result);
                    sw.Close();

                    json = JsonConvert.DeserializeObject<EDCRes>(result);
                }

                // A response body without resultInfo makes this line throw. The catch block then
                // overwrites the provider's result code with "BRIRONEX", and InsertResponse is not
                // reached for that call.
                InsertResponse(OrderID, Amount, json, "OrderEDC", RequestTimestamp, json.body.resultInfo.resultStatus);
            }
            catch (Exception ex)
            {
                // json is null when the failure happened before deserialising. A reply without a
                // body or resultInfo is replaced the same way, so the marker below can be set.
                if (json == null || json.body == null || json.body.resultInfo == null)
                {
                    json = new EDCRes();
                    json.body = new EDCResBody();
                    json.body.resultInfo = new EDCResultInfo();
                }

                json.body.resultInfo.resultCode = "BRIRONEX";
                json.body.resultInfo.resultMsg = ex.Message;

                GlobalError.ErrorHandling(100, ex, true, ex.Message, "GenerateEDC_SendRequest");
            }

            // On success this is the provider's reply as deserialised. After an exception it is
            // either that reply with its code and message overwritten, or a new object that holds
            // only those two fields.
            return json;
        }

        /// <summary>
        /// Polls the status of a terminal payment. The request carries the same MID, TID,
        /// transaction time and order id as the payment but no amount, and Amount goes only to
        /// InsertResponse. This reply type spells its member resultinfo, unlike the resultInfo of
        /// the other responses.
        /// </summary>
        public EDCStatusRes RequestStatus(string OrderID, decimal Amount, string RequestTimestamp, string CardTypeParameter)
        {
            string apiUrl = BaseURL + @"ecr/payment/status";
            EDCStatusRes json = null;

            try
            {
                var httpReq = (HttpWebRequest)WebRequest.Create(apiUrl);
                httpReq.ContentType = contenttype;
                httpReq.Method = "POST";

                var req = EDCStatusReq(OrderID, Amount, RequestTimestamp);
                string serializedData = JsonConvert.SerializeObject(req);

                using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
                {
                    streamWriter.Write(serializedData);

                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\PaytmEDC.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + serializedData);
                    sw.Close();
                }

                var httpResp = (HttpWebResponse)httpReq.GetResponse();
                string result;
                using (var streamReader = new StreamReader(httpResp.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();

                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\PaytmEDC.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + result);
                    sw.Close();

                    json = JsonConvert.DeserializeObject<EDCStatusRes>(result);
                }

                // Recorded under the label EDCTxnStatus with the caller's timestamp.
                InsertResponse(OrderID, Amount, json, "EDCTxnStatus", RequestTimestamp, json.body.resultinfo.resultStatus);
            }
            catch (Exception ex)
            {
                if (json == null || json.body == null || json.body.resultinfo == null)
                {
                    json = new EDCStatusRes();
                    json.body = new EDCStatusResBody();
                    json.body.resultinfo = new EDCResultInfo();
                }

                json.body.resultinfo.resultCode = "BRIRONEX";
                json.body.resultinfo.resultMsg = ex.Message;

                GlobalError.ErrorHandling(100, ex, true, ex.Message, "GeneratePayReqinEDCTer_CheckEDCTranStatus");
            }

            return json;
        }

        /// <summary>
        /// Applies a refund for OrderID and the provider transaction TransID; RefID is the refund
        /// reference that RefundStatus later polls with. Unlike the terminal payment request, the
        /// amount here is sent in rupees as a string, not in paise.
        /// </summary>
        public EDCRefundRes Refund(string OrderID, string TransID, string RefID, decimal Amount)
        {
            string apiUrl = BaseURL + @"refund/apply";
            EDCRefundRes json = null;

            try
            {
                EDCRefundReq req = new EDCRefundReq();
                req.head = new EDCRefundReqHead();
                req.body = new EDCRefundReqBody();

                req.body.mid = MID;
                req.body.txnType = "REFUND";
                req.body.orderId = OrderID;
                req.body.txnId = TransID;
                req.body.refId = RefID;
                // Rounded half away from zero to two places before conversion, so 10.005 becomes
                // 10.01.
                req.body.refundAmount = BrironexConvert.ToString(Math.Round(Amount, 2, MidpointRounding.AwayFromZero));

                // The signature covers only the serialised body, so every body field must be set
                // before this line; changing req.body afterwards would make the sent body differ
                // from the signed one. The head is not part of the signed string, which is why the
                // signature can be stored in it.
                string sign = Checksum.generateSignature(JsonConvert.SerializeObject(req.body), MerchantKey);
                req.head.signature = sign;
                string serializedData = JsonConvert.SerializeObject(req);

                var httpReq = (HttpWebRequest)WebRequest.Create(apiUrl);
                httpReq.ContentType = contenttype;
                httpReq.Method = "POST";
                httpReq.ContentLength = serializedData.Length;

                string result;

                using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
                {
                    streamWriter.Write(serializedData);

                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\PaytmEDC.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + serializedData);
                    sw.Close();
                }

                var httpResp = (HttpWebResponse)httpReq.GetResponse();

                using (var streamReader = new StreamReader(httpResp.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();

                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\PaytmEDC.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + result);
                    sw.Close();

                    json = JsonConvert.DeserializeObject<EDCRefundRes>(result);
                }

                // Both refund calls pass an empty timestamp to InsertResponse, because their
                // requests carry none.
                InsertResponse(OrderID, Amount, json, "EDCRefund", "", json.body.resultInfo.resultStatus);
            }
            catch (Exception ex)
            {
                if (json == null || json.body == null || json.body.resultInfo == null)
                {
                    json = new EDCRefundRes();
                    json.body = new EDCRefundResBody();
                    json.body.resultInfo = new ResultInfo();
                }

                json.body.resultInfo.resultCode = "BRIRONEX";
                json.body.resultInfo.resultMsg = ex.Message;

                GlobalError.ErrorHandling(100, ex, true, ex.Message, "GeneratePayReqinEDCTer_EDCApplyRefund");
            }

            return json;
        }

        /// <summary>
        /// Polls a refund by MID, order id and RefID. Amount is not sent and is only recorded
        /// through InsertResponse. The head type is shared with Refund, and only its signature is
        /// filled in.
        /// </summary>
        public EDCRefundStatusRes RefundStatus(string OrderID, decimal Amount, string RefID)
        {
            string apiUrl = BaseURL + @"v2/refund/status";
            EDCRefundStatusRes json = null;

            try
            {
                EDCRefundStatusReq req = new EDCRefundStatusReq();
                req.body = new EDCRefundStatusBody();
                req.head = new EDCRefundReqHead();

                req.body.mid = MID;
                req.body.orderId = OrderID;
                req.body.refId = RefID;

                // Same order as Refund: the body is complete before it is serialised for signing,
                // and the whole request is serialised only after the head holds the signature.
                string sign = Checksum.generateSignature(JsonConvert.SerializeObject(req.body), MerchantKey);
                req.head.signature = sign;
                string serializedData = JsonConvert.SerializeObject(req);

                var httpReq = (HttpWebRequest)WebRequest.Create(apiUrl);
                httpReq.ContentType = contenttype;
                httpReq.Method = "POST";

                using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
                {
                    streamWriter.Write(serializedData);

                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\PaytmEDC.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + serializedData);
                    sw.Close();
                }

                var httpResp = (HttpWebResponse)httpReq.GetResponse();
                string result;
                using (var streamReader = new StreamReader(httpResp.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();

                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\PaytmEDC.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + result);
                    sw.Close();

                    json = JsonConvert.DeserializeObject<EDCRefundStatusRes>(result);
                }

                InsertResponse(OrderID, Amount, json, "EDCRefundStatus", "", json.body.resultInfo.resultStatus);
            }
            catch (Exception ex)
            {
                if (json == null || json.body == null || json.body.resultInfo == null)
                {
                    json = new EDCRefundStatusRes();
                    json.body = new RefundStatusResBody();
                    json.body.resultInfo = new ResultInfo();
                }

                json.body.resultInfo.resultCode = "BRIRONEX";
                json.body.resultInfo.resultMsg = ex.Message;

                GlobalError.ErrorHandling(100, ex, true, ex.Message, "GeneratePayReqinEDCTer_EDCCheckRefundStatus");
            }

            return json;
        }

        /// <summary>
        /// Builds the signed payment request. The checksum is computed from paramMap, not from the
        /// serialised body, so the map and req.body must carry identical values under the same
        /// names. A field added to one and not the other would be sent but not signed, or signed
        /// but not sent.
        /// </summary>
        private EDCReq EDCReq(string OrderID, decimal Amount, string RequestTimestamp)
        {
            EDCReq req = new EDCReq();

            req.head = new EDCReqHead();
            req.head.requestTimeStamp = RequestTimestamp;
            req.head.channelId = ChannelID;
            // Placeholder until the checksum is computed below. The head is not in paramMap, so
            // this value does not affect the signature.
            req.head.checksum = "";
            req.head.version = "3.1";

            var paramMap = new System.Collections.Generic.Dictionary<string, string>();
            paramMap.Add("paytmMid", MID);
            paramMap.Add("paytmTid", TID);
            paramMap.Add("transactionDateTime", RequestTimestamp);
            paramMap.Add("merchantTransactionId", OrderID);
            // Rupees to paise: 12.34 becomes 1234. Digits beyond 2 decimal places are handled by
            // BrironexConvert.ToInt64; for example, 12.345 gives 1234.5 before that conversion.
            paramMap.Add("transactionAmount", BrironexConvert.ToInt64(Amount * 100).ToString());

            req.body = new EDCReqBody();
            req.body.paytmMid = MID;
            req.body.paytmTid = TID;
            req.body.transactionDateTime = RequestTimestamp;
            req.body.merchantTransactionId = OrderID;
            // Uses the same expression as the map entry, so both hold the same paise string.
            req.body.transactionAmount = BrironexConvert.ToInt64(Amount * 100).ToString();

            string MySign = Checksum.generateSignature(paramMap, MerchantKey);
            req.head.checksum = MySign;

            return req;
        }

        /// <summary>
        /// Same shape as EDCReq without an amount. The map and body each carry four values, so the
        /// status checksum covers only MID, TID, transaction time and order id.
        /// </summary>
        private EDCStatusReq EDCStatusReq(string OrderID, decimal Amount, string RequestTimestamp)
        {
            EDCStatusReq req = new EDCStatusReq();

            req.head = new EDCReqHead();
            req.head.requestTimeStamp = RequestTimestamp;
            req.head.channelId = ChannelID;
            req.head.checksum = "";
            req.head.version = "3.1";

            var paramMap = new System.Collections.Generic.Dictionary<string, string>();
            paramMap.Add("paytmMid", MID);
            paramMap.Add("paytmTid", TID);
            paramMap.Add("transactionDateTime", RequestTimestamp);
            paramMap.Add("merchantTransactionId", OrderID);

            req.body = new EDCStatusReqBody();
            req.body.paytmMid = MID;
            req.body.paytmTid = TID;
            req.body.transactionDateTime = RequestTimestamp;
            req.body.merchantTransactionId = OrderID;

            string MySign = Checksum.generateSignature(paramMap, MerchantKey);
            req.head.checksum = MySign;

            return req;
        }
    }
}
