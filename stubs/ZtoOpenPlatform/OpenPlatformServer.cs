// Stand-in for the courier's open platform, for trying and testing the library without it. It
// checks the signature of each call, accepts or rejects orders, issues order ids and bill codes,
// and computes a sorting mark from the receiver's address.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace ZtoOpenPlatform
{
    /// <summary>
    /// Answers the two order APIs from local rules rather than from a courier's records. Each
    /// request is read on its own task and checked against a digest recomputed from the form and
    /// this instance's key. Order ids and bill codes count up per server instance from a fixed base
    /// and are not stored. Site codes and sorting marks are MD5 hashes of the address text, so the
    /// same address always gets the same mark.
    /// </summary>
    public class OpenPlatformServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string companyId;
        private readonly string key;
        private long issued;

        public OpenPlatformServer(string companyId, string key)
        {
            this.companyId = companyId;
            this.key = key;
        }

        /// <summary>
        /// Starts serving on an HttpListener prefix such as http://127.0.0.1:8765/.
        /// </summary>
        public void Start(string prefix)
        {
            listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) when (!listener.IsListening) { return; }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status = 200;
            object reply;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                NameValueCollection form = HttpUtility.ParseQueryString(body, Encoding.UTF8);
                string path = context.Request.Url.AbsolutePath;
                if (path.EndsWith("/submitOrderCode"))
                    reply = SubmitOrderCode(context.Request.Headers, form);
                else if (path.EndsWith("/bagAddrMarkGetmark"))
                    reply = GetMark(context.Request.Headers, form);
                else
                {
                    status = 404;
                    reply = new { result = false, message = "no such API: " + path };
                }
            }
            catch (Exception e)
            {
                status = 500;
                reply = new { result = false, message = e.Message };
            }
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The digest is the base64 MD5 of the signed text followed by the key.
        /// </summary>
        private bool Signed(NameValueCollection headers, string signedText)
        {
            string digest = Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(signedText + key)));
            return headers["x-companyId"] == companyId && headers["x-dataDigest"] == digest;
        }

        private object SubmitOrderCode(NameValueCollection headers, NameValueCollection form)
        {
            if (!Signed(headers, "data=" + form["data"]))
                return new { result = false, message = "签名校验失败 (company id or data digest does not match)" };

            JObject order = JObject.Parse(form["data"] ?? "{}");
            JToken receiver = order.SelectToken("cargoInfo.receiverInfo") ?? new JObject();
            string[] missing = new[]
            {
                Missing(order, "partnerCode"),
                Missing(receiver, "receiverName"),
                Missing(receiver, "receiverMobile") != null ? Missing(receiver, "receiverTel") : null,
                Missing(receiver, "receiverAddress")
            }.Where(name => name != null).ToArray();
            if (missing.Length > 0)
                return new { result = false, data = new { message = "缺少必填项: " + string.Join(", ", missing) } };

            long number = Interlocked.Increment(ref issued);
            string city = ((string)receiver["receiverArea"] ?? "").Split(',').ElementAtOrDefault(1) ?? "";
            return new
            {
                result = true,
                data = new
                {
                    orderId = $"{DateTime.Now:yyMMddHHmmss}{number:D6}",
                    billCode = (730000000000 + number).ToString(),
                    update = "1",
                    siteCode = (10000 + Code(city, 90000)).ToString(),
                    siteName = city
                }
            };
        }

        private static string Missing(JToken token, string name)
        {
            return string.IsNullOrEmpty((string)token[name]) ? name : null;
        }

        private object GetMark(NameValueCollection headers, NameValueCollection form)
        {
            string raw = string.Join("&", form.AllKeys.Select(k => k + "=" + form[k]));
            if (!Signed(headers, raw))
                return new { status = false, statusCode = "DIGEST_ERROR", message = "签名校验失败", result = (object)null };
            if (form["msg_type"] != "GETMARK")
                return new { status = false, statusCode = "MSG_TYPE_ERROR", message = "unknown msg_type: " + form["msg_type"], result = (object)null };

            JObject card = JObject.Parse(form["data"] ?? "{}");
            string province = (string)card["recProv"], city = (string)card["recCity"], county = (string)card["recCounty"];
            // One rule, no table: the city picks the first segment, the county the second.
            string mark = $"{100 + Code(province + city, 900)}-{(char)('A' + Code(city + county, 26))}{Code(county, 100):D2}";
            string bagAddr = (city ?? "").TrimEnd('市') + "转";
            return new { status = true, statusCode = "SUCCESS", message = "请求成功", result = new { mark, bagAddr } };
        }

        /// <summary>
        /// A number below range that stays the same for the same text, from run to run.
        /// </summary>
        private static int Code(string text, int range)
        {
            return (int)(BitConverter.ToUInt32(MD5.HashData(Encoding.UTF8.GetBytes(text ?? "")), 0) % range);
        }
    }
}
