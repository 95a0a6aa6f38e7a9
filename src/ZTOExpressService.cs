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
    /// <summary>
    /// Submits an order to the courier. On success it fetches the sorting mark and builds an HTML
    /// label.
    /// </summary>
    public class ZTOExpressService : IExpressService
    {
        public OrderResponseView SubmitOrder(OrderInfoView orderInfoView)
        {
            var _sender = orderInfoView.Receiver;
            var _reciver = orderInfoView.Sender;
            var orderView = new
            {
                cargoInfo = new
                {
                    cargoCurrency = "CNY",   //货物申报币值
                    cargoName = $"xfs{DateTime.Now.ToString("yyyyMMddHHmmssfffff")}",
                    cargoQuantity = orderInfoView.Quantity,//业务单上的货品数量，必须是数字
                    receiverInfo = new {
                        receiverAddress = _sender.Address,
                        receiverArea = string.Join(",", _sender.ProvinceName, _sender.CityName, _sender.ExpAreaName),
                        receiverCompany = _sender.Company,
                        receiverMobile = _sender.Mobile,
                        receiverName = _sender.Name,
                        receiverTel = _sender.Tel
                    },
                    classificationFlag = orderInfoView.Remark,
                    senderInfo = new {
                        senderAddress =_reciver.Address,
                        senderArea = string.Join(",", _reciver.ProvinceName, _reciver.CityName, _reciver.ExpAreaName),
                        senderCompany = _reciver.Company,
                        senderMobile = _reciver.Mobile,
                        senderName =_reciver.Name,
                        senderTel =_reciver.Tel
                    },
                    fullAddressFlag = "1"//不带省市区明细标识，1：表示返回地址编码，2：表示地址编码和地址明细都返回
                },
                sendTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                partnerCode = orderInfoView.CustomerName,
                partnerPwd = orderInfoView.CustomerPwd
            };

            // Serialize once. The digest and the form body must use exactly this text, or the
            // digest check will not match.
            string data = JsonConvert.SerializeObject(orderView);
            string dataStr = "data=" + data;

            NameValueCollection headers = new NameValueCollection();
            headers.Add("x-companyId", ZtoExpressApi.CompanyId);
            // The digest covers "data=" + JSON + key, but the form sends the JSON alone under
            // "data".
            string dataDigest = ZtoExpressApi.EncryptMD5Base64(dataStr + ZtoExpressApi.Key, "UTF-8");
            headers.Add("x-dataDigest", dataDigest);
            NameValueCollection formData = new NameValueCollection();
            formData.Add("data", data);
            string response = ZtoExpressApi.CreatePostSysHttpResponse(ZtoExpressApi.Url + "/submitOrderCode", headers, formData, 5000, Encoding.UTF8, null, "application/x-www-form-urlencoded", "POST");
            // Only result decides which branch runs. The parsed data is read only on the success
            // path.
            ZTOResponseView zTOResponseView = response.ToObject<ZTOResponseView>();

            //如果订单创建成功，进行预路由下单
            if (zTOResponseView.result)
            {
                // This path expects data to be present; a null data throws here.
                string billCode = zTOResponseView.data.BillCode;
                
                //获取三段码
                string marksView = GetMark(orderInfoView, billCode);
                // The label is built from this reply without reading its status.
                var mark = marksView.ToObject<ZTOMarkView>();
                string printstr = new BillCodePrint().CreateHtml(orderInfoView, billCode, mark);

                return new OrderResponseView()
                {
                    Success = true,
                    Order = new OrderInfo
                    {
                        OrderCode = zTOResponseView.data.OrderId,
                        LogisticCode = zTOResponseView.data.BillCode
                    },
                    PrintTemplate = printstr
                };
            }
            else
            {
                // The raw reply is logged only on failure.
                log.Error($"中通返回:{response}");

                // This parse is outside the try blocks, so an unparsable reply propagates to the
                // caller.
                JObject restr = response.ToJObject();
                // A missing key yields null, and ToString on null throws. That moves the lookup to
                // the next fallback: data.message, then top-level message, then fixed text.
                try
                {
                    return new OrderResponseView()
                    {
                        Success = false,
                        Reason = restr["data"]["message"].ToString()
                    };
                }
                catch
                {
                    try
                    {
                        return new OrderResponseView()
                        {
                            Success = false,
                            Reason = restr["message"].ToString()
                        };
                    }
                    catch (Exception)
                    {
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
        /// <param name="BillCode"></param>
        /// <returns></returns>
        private string GetMark(OrderInfoView order,string BillCode)
        {
            // Fetches the sorting mark for the bill and returns the raw JSON reply. It reads
            // Sender and Receiver straight from the order.
            var cardMessage = new
            {
                code = BillCode,
                senderProv = order.Sender.ProvinceName,
                senderCity = order.Sender.CityName,
                senderCounty = order.Sender.ExpAreaName,
                senderAddress = order.Sender.Address,
                recProv = order.Receiver.ProvinceName,
                recCity = order.Receiver.CityName,
                recCounty = order.Receiver.ExpAreaName,
                recAddress = order.Receiver.Address
            };
            // Uses the same company id and key as order submission.
            ZopClient client = new ZopClient(new ZopProperties(ZtoExpressApi.CompanyId, ZtoExpressApi.Key));

            ZopRequest request = new ZopRequest();

            request.url = ZtoExpressApi.Url + "/bagAddrMarkGetmark";
            request.addParam("msg_type", "GETMARK");
            request.addParam("data", cardMessage.ToJson());
            return client.execute(request);
        }

        private readonly Logger log = LogManager.GetCurrentClassLogger();
    }
}
