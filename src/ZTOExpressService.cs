/*
 * Submits a shipment order over HTTP and, on success, fetches a mark for the returned bill code
 * and renders an HTML print template from it. SubmitOrder builds the order JSON from the sender,
 * the receiver and the partner credentials. It signs that JSON with a digest header, posts it as
 * form data and maps the reply to OrderResponseView. GetMark runs only after a successful submit,
 * because it needs the bill code that the first call returns. On failure the raw reply is logged,
 * and the reason is taken from data.message, then from message, then from a fixed text.
 */
using Jalrano.Kuaidi.Json;
using Jalrano.Kuaidi.Models;
using Jalrano.Kuaidi.Zto.Common;
using Jalrano.Kuaidi.Zto.HtmlPrint;
using Jalrano.Kuaidi.Zto.Models;
using NLog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.Text;

namespace Jalrano.Kuaidi.Zto
{
    public class ZTOExpressService : IExpressService
    {
        public OrderResponseView SubmitOrder(OrderInfoView orderInfoView)
        {
            var receiver = orderInfoView.Receiver;
            var sender = orderInfoView.Sender;
            // Property names and nesting here become the JSON keys that are sent. Each area is
            // province, city and district joined by commas, for example "A,B,C". cargoName is a
            // prefix plus the local time down to five fractional-second digits.
            var orderView = new
            {
                cargoInfo = new
                {
                    cargoCurrency = "CNY",   //货物申报币值
                    cargoName = $"xfs{DateTime.Now.ToString("yyyyMMddHHmmssfffff")}",
                    cargoQuantity = orderInfoView.Quantity,//业务单上的货品数量，必须是数字
                    receiverInfo = new {
                        receiverAddress = receiver.Address,
                        receiverArea = string.Join(",", receiver.ProvinceName, receiver.CityName, receiver.ExpAreaName),
                        receiverCompany = receiver.Company,
                        receiverMobile = receiver.Mobile,
                        receiverName = receiver.Name,
                        receiverTel = receiver.Tel
                    },
                    classificationFlag = orderInfoView.Remark,
                    senderInfo = new {
                        senderAddress = sender.Address,
                        senderArea = string.Join(",", sender.ProvinceName, sender.CityName, sender.ExpAreaName),
                        senderCompany = sender.Company,
                        senderMobile = sender.Mobile,
                        senderName = sender.Name,
                        senderTel = sender.Tel
                    },
                    fullAddressFlag = "1"//不带省市区明细标识，1：表示返回地址编码，2：表示地址编码和地址明细都返回
                },
                sendTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                partnerCode = orderInfoView.CustomerName,
                partnerPwd = orderInfoView.CustomerPwd
            };

            string data = JsonConvert.SerializeObject(orderView);
            // The digest covers the exact text "data=" plus this JSON. The form field below
            // therefore carries this same serialized string rather than a fresh serialization.
            string dataStr = "data=" + data;

            NameValueCollection headers = new NameValueCollection();
            headers.Add("x-companyId", ZtoExpressApi.CompanyId);
            // The shared key is appended to the body text before the digest is computed as UTF-8.
            string dataDigest = ZtoExpressApi.EncryptMD5Base64(dataStr + ZtoExpressApi.Key, "UTF-8");
            headers.Add("x-dataDigest", dataDigest);
            NameValueCollection formData = new NameValueCollection();
            formData.Add("data", data);
            // Posts form-encoded data to the submitOrderCode path under ZtoExpressApi.Url and gets
            // back the raw reply text.
            string response = ZtoExpressApi.CreatePostSysHttpResponse(ZtoExpressApi.Url + "/submitOrderCode", headers, formData, 5000, Encoding.UTF8, null, "application/x-www-form-urlencoded", "POST");
            // Only result, data and message are mapped, and result alone decides which branch
            // follows.
            ZTOResponseView responseView = response.ToObject<ZTOResponseView>();

            //如果订单创建成功，进行预路由下单
            if (responseView.result)
            {
                // This bill code keys both the mark lookup and the printed template.
                string billCode = responseView.data.BillCode;
                
                //获取三段码
                string markJson = GetMark(orderInfoView, billCode);
                var mark = markJson.ToObject<ZTOMarkView>();
                // The parsed mark and the order are combined into the HTML that is returned as
                // PrintTemplate.
                string printTemplate = new BillCodePrint().CreateHtml(orderInfoView, billCode, mark);

                return new OrderResponseView()
                {
                    Success = true,
                    Order = new OrderInfo
                    {
                        OrderCode = responseView.data.OrderId,
                        LogisticCode = responseView.data.BillCode
                    },
                    PrintTemplate = printTemplate
                };
            }
            else
            {
                // The full reply is logged before any parsing, so the raw text is kept even when
                // none of the fallbacks below can read a reason.
                log.Error($"中通返回:{response}");

                JObject responseJson = response.ToJObject();
                try
                {
                    // The first choice is data.message. If data is missing, the indexer yields
                    // null and dereferencing it throws, which falls through to the next attempt.
                    return new OrderResponseView()
                    {
                        Success = false,
                        Reason = responseJson["data"]["message"].ToString()
                    };
                }
                catch
                {
                    try
                    {
                        // The second choice is the top-level message field.
                        return new OrderResponseView()
                        {
                            Success = false,
                            Reason = responseJson["message"].ToString()
                        };
                    }
                    catch (Exception)
                    {
                        // This fixed reason is used when neither path yields a message.
                        return new OrderResponseView()
                        {
                            Success = false,
                            Reason = "B-ZTO-序列返回错误"
                        };
                    }
                }
            }
        }

        /// <summary>
        /// 获取三段码
        /// </summary>
        /// <param name="order"></param>
        /// <param name="billCode"></param>
        /// <returns></returns>
        private string GetMark(OrderInfoView order, string billCode)
        {
            // Unlike the comma-joined areas in the order, this query sends the sender's and
            // receiver's province, city, district and address as separate fields.
            var markQuery = new
            {
                code = billCode,
                senderProv = order.Sender.ProvinceName,
                senderCity = order.Sender.CityName,
                senderCounty = order.Sender.ExpAreaName,
                senderAddress = order.Sender.Address,
                recProv = order.Receiver.ProvinceName,
                recCity = order.Receiver.CityName,
                recCounty = order.Receiver.ExpAreaName,
                recAddress = order.Receiver.Address
            };
            // The client uses the same company id and key as the order digest.
            ZopClient client = new ZopClient(new ZopProperties(ZtoExpressApi.CompanyId, ZtoExpressApi.Key));

            ZopRequest request = new ZopRequest();

            request.url = ZtoExpressApi.Url + "/bagAddrMarkGetmark";
            request.addParam("msg_type", "GETMARK");
            request.addParam("data", markQuery.ToJson());
            // Returns the raw reply string, which the caller parses into ZTOMarkView.
            return client.execute(request);
        }

        /// <summary>
        /// This class-named logger records failed submit replies.
        /// </summary>
        private readonly Logger log = LogManager.GetCurrentClassLogger();
    }
}
