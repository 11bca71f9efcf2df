/*
 * Sends a payment link for an order to a customer's phone through the provider's payment-request
 * endpoints, and can request a resend. Both methods sign the serialised body with MerchantKey and
 * post the full request under BaseURL. They append the request to Paytm.txt and the raw reply to
 * PaytmResponse.txt, then pass the deserialised reply to InsertResponse. On a successful resend,
 * the returned paymentUrl is also sent locally through SMS.SendMessage. Exceptions are reported to
 * GlobalError and become a reply whose result code is BRIRONEX and whose message is the exception
 * text.
 */
using GeneralClass;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using SystemClass;
using SendSMS;
using BrironexDataControls;

namespace Paytm
{
    public class GenerateSMS : PaytmBase
    {
        /// <summary>
        /// Asks the provider to send the payment request to MobileNo. The head here carries only
        /// client id, version and signature, with no timestamp or channel, and RequestTimestamp is
        /// used only for InsertResponse.
        /// </summary>
        public SMSResponse SendSMS(string OrderID, decimal Amount, string RequestTimestamp, string MobileNo)
        {
            string apiUrl = BaseURL + @"order/sendpaymentrequest";
            SMSResponse json = null;

            try
            {
                var httpReq = (HttpWebRequest)WebRequest.Create(apiUrl);
                httpReq.ContentType = contenttype;
                httpReq.Method = "POST";

                SMSRequest req = new SMSRequest();
                req.head = new SMSHead();
                req.head.clientId = "C11";
                req.head.version = "v1";

                req.body = new SMSBody();
                req.body.mid = MID;
                req.body.merchantOrderId = OrderID;
                // Rounded half away from zero to two decimals and sent in rupees, so 99.995
                // becomes 100.00.
                req.body.amount = Math.Round(Amount, 2, MidpointRounding.AwayFromZero);
                req.body.posId = Environment.MachineName;
                req.body.userPhoneNo = MobileNo;

                // Every body field, userPhoneNo included, is set before signing, because the
                // signature covers the body JSON alone.
                string sign = Checksum.generateSignature(JsonConvert.SerializeObject(req.body), MerchantKey);
                req.head.signature = sign;

                string serializedData = JsonConvert.SerializeObject(req);

                using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
                {
                    streamWriter.Write(serializedData);

                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\Paytm.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + serializedData);
                    sw.Close();
                }

                var httpResp = (HttpWebResponse)httpReq.GetResponse();

                using (var streamReader = new StreamReader(httpResp.GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();

                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\PaytmResponse.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + result);
                    sw.Close();

                    json = JsonConvert.DeserializeObject<SMSResponse>(result);
                }

                InsertResponse(OrderID, Amount, json, "OrderSMS", RequestTimestamp, json.body.resultInfo.resultStatus);
            }
            catch (Exception ex)
            {
                if (json == null || json.body == null || json.body.resultInfo == null)
                {
                    json = new SMSResponse();
                    json.body = new SMSResBody();
                    json.body.resultInfo = new ResultInfo();
                }

                json.body.resultInfo.resultCode = "BRIRONEX";
                json.body.resultInfo.resultMsg = ex.Message;

                GlobalError.ErrorHandling(100, ex, true, ex.Message, "GenerateSMS_SendSMS");
            }

            return json;
        }

        /// <summary>
        /// Requests a resend for OrderID, putting only MID and the order id into the signed body.
        /// Amount and RequestTimestamp are only recorded through InsertResponse, and MobileNo is
        /// used only for the local SMS below.
        /// </summary>
        public SMSResponse ResendSMS(string OrderID, decimal Amount, string RequestTimestamp, string MobileNo)
        {
            string apiUrl = BaseURL + @"order/resendpaymentrequest";
            SMSResponse json = null;

            try
            {
                var httpReq = (HttpWebRequest)WebRequest.Create(apiUrl);
                httpReq.ContentType = contenttype;
                httpReq.Method = "POST";

                ResendSMSRequest req = new ResendSMSRequest();
                req.head = new Head();
                req.head.clientId = "C11";
                req.head.version = "v1";
                req.head.requestTimestamp = RequestTimestamp;
                req.head.channelId = "POS";

                req.body = new ResendSMSBody();
                req.body.mid = MID;
                req.body.merchantOrderId = OrderID;

                string sign = Checksum.generateSignature(JsonConvert.SerializeObject(req.body), MerchantKey);
                req.head.signature = sign;

                string serializedData = JsonConvert.SerializeObject(req);

                using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
                {
                    streamWriter.Write(serializedData);

                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\Paytm.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + serializedData);
                    sw.Close();
                }

                var httpResp = (HttpWebResponse)httpReq.GetResponse();

                using (var streamReader = new StreamReader(httpResp.GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();

                    StreamWriter sw = new StreamWriter(General.gblstrExecutableDir + @"\PaytmResponse.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + result);
                    sw.Close();

                    json = JsonConvert.DeserializeObject<SMSResponse>(result);
                }

                // Once this line succeeds, json, its body and resultInfo are all non-null, so the
                // check below needs no further null guards.
                InsertResponse(OrderID, Amount, json, "ROrderSMS", RequestTimestamp, json.body.resultInfo.resultStatus);

                // For RSPR_001, the provider's paymentUrl is sent to MobileNo through this
                // machine's SMS component. If SendMessage returns false, the method returns null
                // without entering the catch, so callers must check for null as well as for the
                // BRIRONEX code.
                if (json != null && json.body.resultInfo.resultCode == "RSPR_001")
                {
                    SMS sms = new SMS();
                    string msg = "";

                    // If SendMessage throws, the catch keeps the provider reply but overwrites its
                    // code and message, so an accepted resend is reported as BRIRONEX.
                    var smsFlag = sms.SendMessage(MobileNo, json.body.paymentUrl, ref msg, false, false, false, "", "");

                    if (smsFlag == false)
                    {
                        json = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // json is still the deserialised reply when InsertResponse or SendMessage failed,
                // so only its code and message change. Otherwise a new empty reply is built.
                if (json == null || json.body == null || json.body.resultInfo == null)
                {
                    json = new SMSResponse();
                    json.body = new SMSResBody();
                    json.body.resultInfo = new ResultInfo();
                }

                json.body.resultInfo.resultCode = "BRIRONEX";
                json.body.resultInfo.resultMsg = ex.Message;

                GlobalError.ErrorHandling(100, ex, true, ex.Message, "GenerateSMS_ResendSMS");
            }

            return json;
        }
    }
}
