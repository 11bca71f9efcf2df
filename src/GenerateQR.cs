/*
 * Requests a UPI QR code for an order and, when the provider returns one, shows it on an attached
 * display. The request body is signed with MerchantKey before the full request is serialised and
 * posted under BaseURL. The request is appended to Paytm.txt and the raw reply to
 * PaytmResponse.txt. A port setting looked up in dsSysDefault decides whether QrDisplay is called,
 * and the reply is then passed to InsertResponse as OrderQR. Failures are reported through
 * GlobalError, and the returned result code is set to BRIRONEX with the exception text as its
 * message.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using SystemClass;
using System.Data;
using BrironexDataControls;
using GeneralClass;
using PaytmQrDisplay;

namespace Paytm
{
    public class GenerateQR : PaytmBase
    {
        public QRResponse CreateQR(string OrderID, decimal Amount, string RequestTimestamp)
        {
            string apiUrl = BaseURL + @"paymentservices/qr/create";
            QRResponse json = null;

            try
            {

                var httpReq = (HttpWebRequest)WebRequest.Create(apiUrl);
                httpReq.ContentType = contenttype;
                httpReq.Method = "POST";

                QRRequest req = new QRRequest();
                req.head = new Head();
                req.head.clientId = "C11";
                req.head.version = "v1";
                req.head.requestTimestamp = RequestTimestamp;
                req.head.channelId = "POS";

                req.body = new Body();
                req.body.mid = MID;
                req.body.orderId = OrderID;
                // Rounded half away from zero to two decimals, so 12.345 is sent as 12.35. The
                // display call below receives Amount unrounded.
                req.body.amount = Math.Round(Amount, 2, MidpointRounding.AwayFromZero);
                req.body.businessType = "UPI_QR_CODE";
                req.body.posId = Environment.MachineName;
                req.body.orderDetails = "";
                req.body.imageRequired = true;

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

                    json = JsonConvert.DeserializeObject<QRResponse>(result);

                    // The display step runs only for result code QR_0001 with a non-blank
                    // qrCodeId. A reply without a body or resultinfo throws here and goes to the
                    // catch block.
                    if (json.body.resultinfo.resultCode == "QR_0001" && !string.IsNullOrWhiteSpace(json.body.qrCodeId))
                    {
                        string PortNo = "";
                        // The key joins the upper-cased RegSrNo, a slash, the branch number padded
                        // to two digits, and MPort; RegSrNo abc with branch 3 gives ABC/03MPort.
                        // Only the first matching row is read, and no row or an empty value skips
                        // the display.
                        DataRow[] dr = dsSysDefault.Tables[0].Select("SysDefKey = '" + General.objSystemDef.RegSrNo.ToUpper() + "/" + General.objSystemDef.BranchNo.ToString().PadLeft(2, '0') + "MPort'");
                        if (dr.Length != 0) { PortNo = BrironexConvert.ToString(dr[0]["SysDefValue"]); }

                        if (PortNo.Length > 0)
                        {
                            QrDisplay display = new QrDisplay();
                            // This runs before InsertResponse. An exception from the display
                            // therefore sends an already created QR code to the catch block, where
                            // its result code is replaced with BRIRONEX and the reply is not
                            // recorded.
                            display.displayTxnQr(MID, PortNo, 9600, 0, 8, 1, OrderID, Amount.ToString(), json.body.qrCodeId, "Rs", 0);
                        }
                    }
                }

                InsertResponse(OrderID, Amount, json, "OrderQR", RequestTimestamp, json.body.resultinfo.resultStatus);
            }
            catch (Exception ex)
            {
                if (json == null || json.body == null || json.body.resultinfo == null)
                {
                    json = new QRResponse();
                    json.body = new QRResBody();
                    json.body.resultinfo = new ResultInfo();
                }

                json.body.resultinfo.resultCode = "BRIRONEX";
                json.body.resultinfo.resultMsg = ex.Message;

                GlobalError.ErrorHandling(100, ex, true, ex.Message, "GenerateQR_CreateQR");
            }

            return json;
        }
    }
}
