/*
 * Reads the merchant credentials and gateway address for the current firm and branch from
 * system-default rows, then sends signed JSON requests to three gateway endpoints: transaction
 * status, refund apply and refund status. Each call builds a head and body object, signs the
 * serialized body with the merchant key, posts the whole envelope, appends the request and reply
 * text to two log files beside the executable, deserializes the reply into a typed class and
 * records it through InsertResponse. When an exception is caught, the method returns a response
 * object whose result code is set to a fixed marker and whose message is the exception text. The
 * remaining classes are plain shapes whose property names become the JSON field names Newtonsoft
 * reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using GeneralClass;
using PaytmQrDisplay;
using SendSMS;
using Newtonsoft.Json;

namespace Paytm
{
    /// <summary>
    /// Each instance loads its settings once, in the constructor, and every request method then
    /// reads those fields, so credentials changed in the database after construction are not seen
    /// until a new instance is made.
    /// </summary>
    public class PaytmBase
    {

        #region Declarations
        /// <summary>
        /// Decrypted merchant id; it is written into every request body and stays empty when its
        /// setting row is missing.
        /// </summary>
        protected string MID;
        /// <summary>
        /// Decrypted terminal id; it is checked only by Validata for the EDC card type and is not
        /// sent by any method here.
        /// </summary>
        protected string TID;
        /// <summary>
        /// Decrypted merchant key; it is used only as the signing key for request bodies and is
        /// never written into a request.
        /// </summary>
        protected string MerchantKey;
        /// <summary>
        /// Prefix that picks this firm's and branch's rows out of the shared settings table.
        /// </summary>
        protected string FirmCode;
        protected string contenttype;
        protected string BaseURL;
        protected string ChannelID;
        /// <summary>
        /// Kept after construction so CheckTranStatus can look up the display port without querying
        /// the database again.
        /// </summary>
        protected System.Data.DataSet dsSysDefault;
        #endregion

        public PaytmBase()
        {
            MID = "";
            TID = "";
            MerchantKey = "";
            // The branch number is padded to two digits. For example, a RegSrNo of "ab12" with
            // branch 3 gives "AB12/03".
            FirmCode = SystemClass.General.objSystemDef.RegSrNo.ToUpper() + "/" + SystemClass.General.objSystemDef.BranchNo.ToString().PadLeft(2, '0');
            contenttype = "application/json";
            BaseURL = "https://securegw-stage.paytm.in/";
            ChannelID = "";            

            // The settings are fetched for the logged-in user, and each lookup below reads the
            // first table of the returned set.
            dsSysDefault = blGetSystemDefault(SystemClass.General.objSystemDef.UserID);
            // The key is the firm prefix plus a suffix, for example "AB12/03MIDKey". The value is
            // stored encrypted and is decrypted here; without the row, MID stays empty and
            // Validata reports it.
            DataRow[] foundRows = dsSysDefault.Tables[0].Select("SysDefKey = '" + FirmCode + "MIDKey'");
            if (foundRows.Length != 0)
            {
                MID = GeneralClass.AESEncryption.Decrypt(GeneralClass.BrironexConvert.ToString(foundRows[0]["SysDefValue"]));
            }

            foundRows = dsSysDefault.Tables[0].Select("SysDefKey = '" + FirmCode + "MKey'");
            if (foundRows.Length != 0)
            {
                MerchantKey = GeneralClass.AESEncryption.Decrypt(GeneralClass.BrironexConvert.ToString(foundRows[0]["SysDefValue"]));
            }

            foundRows = dsSysDefault.Tables[0].Select("SysDefKey = '" + FirmCode + "TIDKey'");
            if (foundRows.Length != 0)
            {
                TID = GeneralClass.AESEncryption.Decrypt(GeneralClass.BrironexConvert.ToString(foundRows[0]["SysDefValue"]));
            }

            // Unlike the three credential keys, this key carries no firm prefix, so one channel
            // value serves every firm and branch.
            foundRows = dsSysDefault.Tables[0].Select("SysDefKey = 'ChannelID'");
            if (foundRows.Length != 0)
            {
                ChannelID = GeneralClass.AESEncryption.Decrypt(GeneralClass.BrironexConvert.ToString(foundRows[0]["SysDefValue"]));
            }

            // The gateway's address may be set by a plain PaytmURL row, found as ChannelID is and
            // ending in a slash; without it the staging address above stays.
            foundRows = dsSysDefault.Tables[0].Select("SysDefKey = 'PaytmURL'");
            if (foundRows.Length != 0)
            {
                // Unlike the credential rows, this value is used as stored and is not decrypted.
                BaseURL = GeneralClass.BrironexConvert.ToString(foundRows[0]["SysDefValue"]);
            }
        }

        #region Check Transaction Status
        /// <summary>
        /// OrderID and the loaded MID form the request. Amount and RequestTimestamp are used only
        /// for the stored record and the success display, and CardTypeParameter only decides
        /// whether the display runs.
        /// </summary>
        public StatusResponse CheckTranStatus(string OrderID, decimal Amount, string RequestTimestamp, string CardTypeParameter)
        {
            StatusResponse objStatusRes = null;

            try
            {
                var postURL = BaseURL + "v3/order/status";
                QRStatus objQRStatus = new QRStatus();
                // Only the signature of this head is filled in. clientId, version,
                // requestTimestamp and channelId stay null and are written as nulls under the
                // serializer's default settings.
                objQRStatus.head = new Head();

                objQRStatus.body = new BaseBody();
                objQRStatus.body.mid = MID;
                objQRStatus.body.orderId = OrderID;

                // The signature covers only the body's JSON as serialized at this point. Any
                // change to the body after this line would leave the signature describing
                // different text from what is posted.
                var checksum = Checksum.generateSignature(JsonConvert.SerializeObject(objQRStatus.body), MerchantKey);
                objQRStatus.head.signature = checksum;
                var ReqJSONString = JsonConvert.SerializeObject(objQRStatus);

                HttpWebRequest createRequest = (HttpWebRequest)WebRequest.Create(postURL);
                createRequest.ContentType = contenttype;
                createRequest.Method = "POST";

                // Disposing this writer closes the request stream, which finishes the upload
                // before GetResponse is called. The request JSON is also appended to Paytm.txt
                // with a timestamp.
                using (var streamWriter = new StreamWriter(createRequest.GetRequestStream()))
                {
                    streamWriter.Write(ReqJSONString);
                    StreamWriter sw = new StreamWriter(SystemClass.General.gblstrExecutableDir + "\\Paytm.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + ReqJSONString);
                    sw.Close();
                }

                // GetResponse throws a WebException for error HTTP statuses, and that exception
                // ends up in the catch block below.
                HttpWebResponse response = (HttpWebResponse)createRequest.GetResponse();
                String responseString = "";

                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    responseString = reader.ReadToEnd();
                    StreamWriter sw = new StreamWriter(SystemClass.General.gblstrExecutableDir + "\\PaytmResponse.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + responseString);
                    sw.Close();

                    // Json.NET falls back to case-insensitive matching of property names, so the
                    // reply's result field fills resultinfo whatever its casing. If the reply has
                    // no body or result field, the next line throws and the catch path takes over.
                    objStatusRes = JsonConvert.DeserializeObject<StatusResponse>(responseString);

                    if (objStatusRes.body.resultinfo.resultCode == "01")
                    {
                        string Port = "";
                        // Builds the same prefix as FirmCode, so the key reads like
                        // "AB12/03MPort".
                        System.Data.DataRow[] foundRows = dsSysDefault.Tables[0].Select("SysDefKey = '" + SystemClass.General.objSystemDef.RegSrNo.ToUpper() + "/" + SystemClass.General.objSystemDef.BranchNo.ToString().PadLeft(2, '0') + "MPort'");
                        if (foundRows.Length != 0)
                        {
                            Port = BrironexConvert.ToString(foundRows[0]["SysDefValue"]);
                        }

                        // The success screen is shown only when a port setting exists and the
                        // payment came through the QR card type.
                        if (Port.Length > 0 && CardTypeParameter == "PAYTMQR")
                        {
                            QrDisplay objQrDisplay = new QrDisplay();
                            // The amount is passed as text formatted by the current culture, and
                            // the remaining numeric arguments are fixed settings for the display
                            // device.
                            objQrDisplay.showSuccessScreen(MID, Port, 9600, 0, 8, 1, OrderID, Amount.ToString(), "Rs", 0);
                        }
                    }
                }

                // The reply is recorded whatever its result code, together with the status text
                // the gateway returned.
                InsertResponse(OrderID, Amount, objStatusRes, "TxnStatus", RequestTimestamp, objStatusRes.body.resultinfo.resultStatus);

            }
            catch (Exception ex)
            {
                // If the failure happened after deserialization, for example in the display call
                // or in InsertResponse, the gateway's reply is kept and only its code and message
                // are overwritten. A fresh shell is built only when there is nothing to keep.
                if (objStatusRes == null || objStatusRes.body == null || objStatusRes.body.resultinfo == null)
                {
                    objStatusRes = new StatusResponse();
                    objStatusRes.body = new StatusResBody();
                    objStatusRes.body.resultinfo = new ResultInfo();
                }

                objStatusRes.body.resultinfo.resultCode = "BRIRONEX";
                objStatusRes.body.resultinfo.resultMsg = ex.Message;
                // Reports the error under this method's tag. No InsertResponse row is written on
                // this path.
                SystemClass.GlobalError.ErrorHandling(100, ex, true, ex.Message, "PaytmBase_CheckTranStatus");
            }

            return objStatusRes;
        }
        #endregion

        #region Refund Amount
        /// <summary>
        /// Asks the gateway to refund Amount against an earlier order and transaction. RefID is the
        /// caller's own reference, and CheckRefundStatus later uses it to look up the same refund.
        /// </summary>
        public RefundResponse ApplyRefund(string OrderID, string TransID, string RefID, decimal Amount)
        {
            var postURL = BaseURL + "refund/apply";

            RefundResponse objRes = null;

            try
            {
                RefundRequest objReq = new RefundRequest();
                // Refund requests use the bare head that carries only the signature, unlike the
                // status request's fuller Head.
                objReq.head = new BaseHead();

                objReq.body = new RefundBody();
                objReq.body.mid = MID;
                objReq.body.txnType = "REFUND";
                objReq.body.orderId = OrderID;
                objReq.body.txnId = TransID;
                objReq.body.refId = RefID;
                // The refund amount is rounded to two places with halves rounded away from zero.
                // For example, 10.005 becomes 10.01 and 10.004 becomes 10.00.
                objReq.body.refundAmount = Math.Round(Amount, 2, MidpointRounding.AwayFromZero);

                var checksum = Checksum.generateSignature(JsonConvert.SerializeObject(objReq.body), MerchantKey);
                objReq.head.signature = checksum;
                var ReqJSONString = JsonConvert.SerializeObject(objReq);

                HttpWebRequest createRequest = (HttpWebRequest)WebRequest.Create(postURL);
                createRequest.ContentType = contenttype;
                createRequest.Method = "POST";

                using (var streamWriter = new StreamWriter(createRequest.GetRequestStream()))
                {
                    streamWriter.Write(ReqJSONString);
                    StreamWriter sw = new StreamWriter(SystemClass.General.gblstrExecutableDir + "\\Paytm.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + ReqJSONString);
                    sw.Close();
                }

                HttpWebResponse response = (HttpWebResponse)createRequest.GetResponse();
                String responseString = "";

                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    responseString = reader.ReadToEnd();
                    StreamWriter sw = new StreamWriter(SystemClass.General.gblstrExecutableDir + "\\PaytmResponse.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + responseString);
                    sw.Close();

                    objRes = JsonConvert.DeserializeObject<RefundResponse>(responseString);
                }

                // No request timestamp is stored for refunds, so an empty string fills that
                // column.
                InsertResponse(OrderID, Amount, objRes, "Refund", "", objRes.body.resultInfo.resultStatus);
            }
            catch (Exception ex)
            {
                // Same recovery as in CheckTranStatus: an existing reply keeps its fields, and a
                // shell is built only when none can be reused.
                if (objRes == null || objRes.body == null || objRes.body.resultInfo == null)
                {
                    objRes = new RefundResponse();
                    objRes.body = new RefundResBody();
                    objRes.body.resultInfo = new ResultInfo();
                }

                objRes.body.resultInfo.resultCode = "BRIRONEX";
                objRes.body.resultInfo.resultMsg = ex.Message;
                SystemClass.GlobalError.ErrorHandling(100, ex, true, ex.Message, "PaytmBase_ApplyRefund");
            }
            return objRes;
        }
        #endregion

        #region Refund Status
        /// <summary>
        /// The request sends only MID, OrderID and RefID. Amount goes only into the stored record.
        /// </summary>
        public RefundStatusResponse CheckRefundStatus(string OrderID, decimal Amount, string RefID)
        {
            var postURL = BaseURL + "v2/refund/status";

            RefundStatusResponse objRes = null;

            try
            {
                RefundStatusRequest objReq = new RefundStatusRequest();
                // RefundStatusBody does not derive from BaseBody but declares the same mid and
                // orderId fields plus refId.
                objReq.body = new RefundStatusBody();
                objReq.head = new BaseHead();
                objReq.body.mid = MID;
                objReq.body.orderId = OrderID;
                objReq.body.refId = RefID;

                var checksum = Checksum.generateSignature(JsonConvert.SerializeObject(objReq.body), MerchantKey);
                objReq.head.signature = checksum;
                var ReqJSONString = JsonConvert.SerializeObject(objReq);

                HttpWebRequest createRequest = (HttpWebRequest)WebRequest.Create(postURL);
                createRequest.ContentType = contenttype;
                createRequest.Method = "POST";

                using (var streamWriter = new StreamWriter(createRequest.GetRequestStream()))
                {
                    streamWriter.Write(ReqJSONString);
                    StreamWriter sw = new StreamWriter(SystemClass.General.gblstrExecutableDir + "\\Paytm.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + ReqJSONString);
                    sw.Close();
                }

                HttpWebResponse response = (HttpWebResponse)createRequest.GetResponse();
                String responseString = "";

                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    responseString = reader.ReadToEnd();
                    StreamWriter sw = new StreamWriter(SystemClass.General.gblstrExecutableDir + "\\PaytmResponse.txt", true);
                    sw.WriteLine(Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + responseString);
                    sw.Close();

                    objRes = JsonConvert.DeserializeObject<RefundStatusResponse>(responseString);
                }

                // Records the reply as a "RefundStatus" entry, again with an empty timestamp.
                InsertResponse(OrderID, Amount, objRes, "RefundStatus", "", objRes.body.resultInfo.resultStatus);
            }
            catch (Exception ex)
            {
                if (objRes == null || objRes.body == null || objRes.body.resultInfo == null)
                {
                    objRes = new RefundStatusResponse();
                    objRes.body = new RefundStatusResBody();
                    objRes.body.resultInfo = new ResultInfo();
                }

                objRes.body.resultInfo.resultCode = "BRIRONEX";
                objRes.body.resultInfo.resultMsg = ex.Message;
                SystemClass.GlobalError.ErrorHandling(100, ex, true, ex.Message, "PaytmBase_CheckRefundStatus");
            }
            return objRes;
        }
        #endregion

        #region Insert Response
        /// <summary>
        /// The two arrays are matched by position, so a new parameter must be added at the same
        /// index in both. The response is stored as a re-serialization of the typed object, so
        /// reply fields with no matching property are dropped from the saved text.
        /// </summary>
        public void InsertResponse(string OrderID, decimal Amount, object objResponse, string PayType, string RequestTimeStamp, string ResultStatus)
        {
            string[] parname = { "APICode", "UniqueID", "Amount", "Response", "PayType", "ReqTimeStamp", "ResultStatus" };
            object[] values = { "Paytm", OrderID, Amount, JsonConvert.SerializeObject(objResponse), PayType, RequestTimeStamp, ResultStatus };

            // Called only from the success path of each request method, so a call that ends in an
            // exception leaves no row from this method.
            SystemClass.GlobalConnection.ExecuteSP("uspInsertAPIResponse", parname, values);
        }
        #endregion

        #region Validate Paytm
        /// <summary>
        /// Returns "InCred" when the credentials needed for the given card type are missing, and an
        /// empty string otherwise. "PAYTMEDC" needs MID, key, terminal and channel; any other
        /// value, including null, needs only MID and key.
        /// </summary>
        public string Validata(string CardType = null)
        {
            if (CardType != null && CardType == "PAYTMEDC")
            {
                if (MID.Length == 0 || MerchantKey.Length == 0 || TID.Length == 0 || ChannelID.Length == 0)
                {
                    return "InCred";
                }
            }

            // This general check also runs for EDC, but any case it would catch has already
            // returned above.
            if (MID.Length == 0 || MerchantKey.Length == 0)
            {
                return "InCred";
            }

            return "";
        }
        #endregion

        /// <summary>
        /// Fills a typed settings dataset through the stored procedure, filtered by user id. The
        /// constructor relies on its first table having SysDefKey and SysDefValue columns.
        /// </summary>
        public DataSet blGetSystemDefault(long FKUserID)
        {
            DataSet ds = new BrironexDataControls.DataSets.dsSysDefaults();

            string[] parname = { "FKUserID" };
            object[] values = { FKUserID };
            SystemClass.GlobalConnection.GetDataSet(ds, "uspSysDefaultGet", parname, values);
            return ds;
        }

    }

    #region QR Payment Code
    /// <summary>
    /// Request envelope that pairs the full Head with a Body carrying the amount, business type,
    /// point-of-sale id and image flag.
    /// </summary>
    public class QRRequest
    {
        public Head head { get; set; }
        public Body body { get; set; }
    }
    /// <summary>
    /// Status request envelope. Its body is only BaseBody, so the signed JSON holds just mid and
    /// orderId.
    /// </summary>
    public class QRStatus
    {
        public Head head { get; set; }
        public BaseBody body { get; set; }
    }
    /// <summary>
    /// Head holding only the signature. The refund request types use it directly, and the other
    /// head types extend it.
    /// </summary>
    public class BaseHead
    {
        public string signature { get; set; }
    }
    /// <summary>
    /// Adds client, version, timestamp and channel fields to the signature. CheckTranStatus fills
    /// only the signature.
    /// </summary>
    public class Head : BaseHead
    {
        public string clientId { get; set; }
        public string version { get; set; }
        public string requestTimestamp { get; set; }
        public string channelId { get; set; }
    }
    /// <summary>
    /// Shared by the QR body, the refund body and the EDC refund body, so a field added here
    /// appears in all three signed bodies.
    /// </summary>
    public class BaseBody
    {
        public string mid { get; set; }
        public string orderId { get; set; }
    }
    /// <summary>
    /// Full QR body. orderDetails here is a string, while the orderDetail class below holds it as a
    /// bool.
    /// </summary>
    public class Body : BaseBody
    {
        public decimal amount { get; set; }
        public string businessType { get; set; }
        public string posId { get; set; }
        public string orderDetails { get; set; }
        public bool imageRequired { get; set; }
    }
    #region Refund Apply

    /// <summary>
    /// Refund body. The amount is a decimal that ApplyRefund rounds to two places before signing.
    /// </summary>
    public class RefundBody : BaseBody
    {
        public string txnType { get; set; }
        public string txnId { get; set; }
        public string refId { get; set; }
        public decimal refundAmount { get; set; }
    }
    #endregion
    #region QR Sub Classes
    /// <summary>
    /// Pair of flags with the same names as two Body fields, held here as booleans.
    /// </summary>
    public class orderDetail
    {
        public bool orderDetails { get; set; }
        public bool imageRequired { get; set; }
    }
    public class InvoiceDetails
    {
        public string productDetails { get; set; }
        public string productId { get; set; }
        public string productType { get; set; }
    }
    /// <summary>
    /// Reply envelope for the QR request, carrying the QR id and result in its body.
    /// </summary>
    public class QRResponse
    {
        public ResHead head { get; set; }
        public QRResBody body { get; set; }
    }
    /// <summary>
    /// Shared reply head for the QR, status, refund and SMS responses.
    /// </summary>
    public class ResHead
    {
        public string responseTimestamp { get; set; }
        public string version { get; set; }
    }
    /// <summary>
    /// Result block shared by every non-EDC reply. The request methods read resultStatus for the
    /// stored record and overwrite resultCode and resultMsg on failure.
    /// </summary>
    public class ResultInfo
    {
        public string resultStatus { get; set; }
        public string resultCode { get; set; }
        public string resultMsg { get; set; }
    }
    /// <summary>
    /// Property casing here differs from RefundResBody's resultInfo, but case-insensitive matching
    /// fills either from the same JSON field.
    /// </summary>
    public class QRResBody
    {
        public string qrCodeId { get; set; }
        public ResultInfo resultinfo { get; set; }
    }

    public class StatusResponse
    {
        public ResHead head { get; set; }
        public StatusResBody body { get; set; }
    }
    /// <summary>
    /// Status reply body. The transaction amount is kept as text, as received, rather than parsed.
    /// </summary>
    public class StatusResBody
    {
        public ResultInfo resultinfo { get; set; }
        public string orderId { get; set; }
        public string txnId { get; set; }
        public string txnAmount { get; set; }
    }
    #endregion
    #endregion

    #region Refund Code
    public class RefundRequest
    {
        public BaseHead head { get; set; }
        public RefundBody body { get; set; }
    }
    public class RefundResponse
    {
        public ResHead head { get; set; }
        public RefundResBody body { get; set; }
    }
    /// <summary>
    /// Refund reply body. ApplyRefund reads resultInfo from it, and the amounts and ids remain as
    /// strings.
    /// </summary>
    public class RefundResBody
    {
        public ResultInfo resultInfo { get; set; }
        public string orderId { get; set; }
        public string refId { get; set; }
        public string refundId { get; set; }
        public string txnId { get; set; }
        public string refundAmount { get; set; }
    }
    /// <summary>
    /// Refund status request envelope using the signature-only head.
    /// </summary>
    public class RefundStatusRequest
    {
        public BaseHead head { get; set; }
        public RefundStatusBody body { get; set; }
    }
    /// <summary>
    /// Body of the refund status request, holding the three values CheckRefundStatus signs.
    /// </summary>
    public class RefundStatusBody
    {
        public string mid { get; set; }
        public string orderId { get; set; }
        public string refId { get; set; }
    }
    public class RefundStatusResponse
    {
        public ResHead head { get; set; }
        public RefundStatusResBody body { get; set; }
    }

    #region Sub Classes
    /// <summary>
    /// Refund status reply body. It carries timestamps and statuses for each stage as strings, plus
    /// a per-method breakdown in refundDetailInfoList.
    /// </summary>
    public class RefundStatusResBody
    {
        public string orderId { get; set; }
        public string userCreditInitiateStatus { get; set; }
        public string mid { get; set; }
        public string merchantRefundRequestTimestamp { get; set; }
        public ResultInfo resultInfo { get; set; }
        public string txnTimestamp { get; set; }
        public string acceptRefundTimestamp { get; set; }
        public string acceptRefundStatus { get; set; }
        public List<RefundDetailInfoList> refundDetailInfoList { get; set; }
        public string userCreditInitiateTimestamp { get; set; }
        public string totalRefundAmount { get; set; }
        public string refId { get; set; }
        public string txnAmount { get; set; }
        public string refundId { get; set; }
        public string txnId { get; set; }
        public string refundAmount { get; set; }
    }

    /// <summary>
    /// One entry of the refund breakdown, with the method, amount and expected credit date for that
    /// part.
    /// </summary>
    public class RefundDetailInfoList
    {
        public string refundType { get; set; }
        public string payMethod { get; set; }
        public string userCreditExpectedDate { get; set; }
        public string userMobileNo { get; set; }
        public string refundAmount { get; set; }
    }
    #endregion
    #endregion

    #region Paytm Wallet Code - Resend SMS

    /// <summary>
    /// Request envelope pairing an SMS head with the SMS body.
    /// </summary>
    public class SMSRequest
    {
        public SMSHead head { get; set; }
        public SMSBody body { get; set; }
    }
    /// <summary>
    /// Adds client id and version to the signature-only head.
    /// </summary>
    public class SMSHead : BaseHead
    {
        public string clientId { get; set; }
        public string version { get; set; }
    }
    #region Send SMS Sub Classes
    /// <summary>
    /// SMS body. It names the order field merchantOrderId rather than orderId and does not derive
    /// from BaseBody.
    /// </summary>
    public class SMSBody
    {
        public string mid { get; set; }
        public string merchantOrderId { get; set; }
        public decimal amount { get; set; }
        public string userPhoneNo { get; set; }
        public string posId { get; set; }
    }
    /// <summary>
    /// Reply envelope for the SMS request, built on the shared reply head.
    /// </summary>
    public class SMSResponse
    {
        public ResHead head { get; set; }
        public SMSResBody body { get; set; }
    }

    /// <summary>
    /// Carries the payment link returned for the SMS request with the shared result block.
    /// </summary>
    public class SMSResBody
    {
        public string paymentUrl { get; set; }
        public ResultInfo resultInfo { get; set; }
    }
    #endregion

    #region Resend SMS Code
    /// <summary>
    /// Resend request. It reuses the full Head but sends only the merchant id and order id.
    /// </summary>
    public class ResendSMSRequest
    {
        public Head head { get; set; }
        public ResendSMSBody body { get; set; }
    }

    #region Resent SMS Sub Classes
    /// <summary>
    /// Minimal body naming the order to resend for.
    /// </summary>
    public class ResendSMSBody
    {
        public string mid { get; set; }
        public string merchantOrderId { get; set; }
    }
    #endregion
    #endregion
    #endregion

    #region Paytm EDC
    /// <summary>
    /// EDC request envelope, with a head of its own that carries a checksum field instead of
    /// signature.
    /// </summary>
    public class EDCReq
    {
        public EDCReqHead head { get; set; }
        public EDCReqBody body { get; set; }
    }

    #region Head
    /// <summary>
    /// EDC head. Timestamp, channel and checksum travel in the head rather than only a signature.
    /// </summary>
    public class EDCReqHead
    {
        public string version { get; set; }
        public string requestTimeStamp { get; set; }
        public string channelId { get; set; }
        public string checksum { get; set; }
    }
    #endregion

    #region Body
    /// <summary>
    /// EDC body uses paytm-prefixed id fields and sends the amount and date-time as strings.
    /// </summary>
    public class EDCReqBody
    {
        public string paytmMid { get; set; }
        public string paytmTid { get; set; }
        public string transactionDateTime { get; set; }
        public string merchantTransactionId { get; set; }
        public string transactionAmount { get; set; }
    }
    #endregion

    /// <summary>
    /// EDC reply envelope. It reuses the request head shape for its head.
    /// </summary>
    public class EDCRes
    {
        public EDCReqHead head { get; set; }
        public EDCResBody body { get; set; }
    }

    #region Response Body
    /// <summary>
    /// EDC reply body echoing the ids, with an EDC-specific result block.
    /// </summary>
    public class EDCResBody
    {
        public string merchantTransactionId { get; set; }
        public string paytmMid { get; set; }
        public string paytmTid { get; set; }
        public EDCResultInfo resultInfo { get; set; }
    }
    #endregion

    #region Sub Classes
    /// <summary>
    /// Transaction type, CHN and Name fields grouped as strings.
    /// </summary>
    public class EDCReqExInfo
    {
        public string txnType { get; set; }
        public string CHN { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Same as ResultInfo with an added resultCodeId field.
    /// </summary>
    public class EDCResultInfo
    {
        public string resultStatus { get; set; }
        public string resultCodeId { get; set; }
        public string resultCode { get; set; }
        public string resultMsg { get; set; }
    }
    #endregion

    //Status
    public class EDCStatusReq
    {
        /// <summary>
        /// EDC status request, reusing the EDC request head.
        /// </summary>
        public EDCReqHead head { get; set; }
        public EDCStatusReqBody body { get; set; }
    }
    /// <summary>
    /// Same fields as the EDC request body except the amount.
    /// </summary>
    public class EDCStatusReqBody
    {
        public string paytmMid { get; set; }
        public string paytmTid { get; set; }
        public string transactionDateTime { get; set; }
        public string merchantTransactionId { get; set; }
    }

    #region Status Response
    /// <summary>
    /// EDC status reply envelope with its own head type.
    /// </summary>
    public class EDCStatusRes
    {
        public EDCStatusResHead head { get; set; }
        public EDCStatusResBody body { get; set; }
    }
    /// <summary>
    /// Holds the same four fields as EDCReqHead, declared in a different order.
    /// </summary>
    public class EDCStatusResHead
    {
        public string requestTimeStamp { get; set; }
        public string channelId { get; set; }
        public string checksum { get; set; }
        public string version { get; set; }
    }
    #region Body
    /// <summary>
    /// EDC status reply body. It adds acquirement id and masked card number, with the result under
    /// lowercase resultinfo.
    /// </summary>
    public class EDCStatusResBody
    {
        public string paytmMid { get; set; }
        public string paytmTid { get; set; }
        public string transactionDateTime { get; set; }
        public string merchantTransactionId { get; set; }
        public string transactionAmount { get; set; }
        public string acquirementId { get; set; }
        public string issuerMaskCardNo { get; set; }
        public EDCResultInfo resultinfo { get; set; }
    }
    #endregion
    #endregion

    //Refund
    #region EDC Refund Apply
    public class EDCRefundReq
    {
        /// <summary>
        /// EDC refund request, whose head holds only a signature like the standard refund request.
        /// </summary>
        public EDCRefundReqHead head { get; set; }
        public EDCRefundReqBody body { get; set; }

    }

    #region Request Head
    /// <summary>
    /// Signature-only head declared separately from BaseHead, with no inheritance between them.
    /// </summary>
    public class EDCRefundReqHead
    {
        public string signature { get; set; }
    }
    #endregion
    #region Request Body
    /// <summary>
    /// EDC refund body. Unlike RefundBody, the refund amount here is a string.
    /// </summary>
    public class EDCRefundReqBody : BaseBody
    {
        public string txnType { get; set; }
        public string txnId { get; set; }
        public string refId { get; set; }
        public string refundAmount { get; set; }
    }
    #endregion

    #region EDC Refund Response
    /// <summary>
    /// EDC refund reply envelope with its own head type.
    /// </summary>
    public class EDCRefundRes
    {
        public EDCRefundResHead head { get; set; }
        public EDCRefundResBody body { get; set; }
    }
    /// <summary>
    /// Adds a signature to the usual reply head fields.
    /// </summary>
    public class EDCRefundResHead
    {
        public string responseTimestamp { get; set; }
        public string signature { get; set; }
        public string version { get; set; }
    }
    /// <summary>
    /// The EDC refund is answered by the same refund/apply reply as any other refund.
    /// </summary>
    public class EDCRefundResBody : RefundResBody
    {
    }
    #endregion
    #endregion

    #region EDC Check Refund Status

    /// <summary>
    /// EDC refund status request. Its body has the same three fields as RefundStatusBody.
    /// </summary>
    public class EDCRefundStatusReq
    {
        public EDCRefundReqHead head { get; set; }
        public EDCRefundStatusBody body { get; set; }
    }

    #region Check Refund Status Body
    /// <summary>
    /// Standalone body with mid, order id and reference id.
    /// </summary>
    public class EDCRefundStatusBody
    {
        public string mid { get; set; }
        public string orderId { get; set; }
        public string refId { get; set; }
    }
    #endregion

    #region EDC Refund Status Res
    /// <summary>
    /// Its body is typed as RefundStatusResBody rather than EDCRefundStatusResBody, so the result
    /// deserializes into the plain ResultInfo without resultCodeId.
    /// </summary>
    public class EDCRefundStatusRes
    {
        public EDCRefundResHead head { get; set; }
        public RefundStatusResBody body { get; set; }
    }

    #region EDC Refund Status Res Body
    /// <summary>
    /// Same fields as RefundStatusResBody, with the result block typed as EDCResultInfo.
    /// </summary>
    public class EDCRefundStatusResBody
    {
        public string orderId { get; set; }
        public string userCreditInitiateStatus { get; set; }
        public string mid { get; set; }
        public string merchantRefundRequestTimestamp { get; set; }
        public EDCResultInfo resultInfo { get; set; }
        public string txnTimestamp { get; set; }
        public string acceptRefundTimestamp { get; set; }
        public string acceptRefundStatus { get; set; }
        public List<RefundDetailInfoList> refundDetailInfoList { get; set; }
        public string userCreditInitiateTimestamp { get; set; }
        public string totalRefundAmount { get; set; }
        public string refId { get; set; }
        public string txnAmount { get; set; }
        public string refundId { get; set; }
        public string txnId { get; set; }
        public string refundAmount { get; set; }
    }
    #endregion
    #endregion
    #endregion

    #endregion

    /// <summary>
    /// Internal class that declares no members.
    /// </summary>
    internal class TransactionStatus
    {
    }

}
