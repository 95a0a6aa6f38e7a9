using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace Jalrano.Kuaidi.Zto.Common
{
    /// <summary>
    /// Company id and key that sign the open platform's requests.
    /// </summary>
    public class ZopProperties
    {
        public ZopProperties(string companyId, string key)
        {
            CompanyId = companyId;
            Key = key;
        }

        public string CompanyId { get; }
        public string Key { get; }
    }

    /// <summary>
    /// One call of the open platform: its address and form params, kept in the order added.
    /// </summary>
    public class ZopRequest
    {
        public string url { get; set; }
        public NameValueCollection param { get; } = new NameValueCollection();

        public void addParam(string name, string value)
        {
            param.Add(name, value);
        }
    }

    /// <summary>
    /// Signs and posts a ZopRequest. The digest is the base64 MD5 of the raw params,
    /// "name=value&amp;name=value" in the order added, followed by the key.
    /// </summary>
    public class ZopClient
    {
        private readonly ZopProperties properties;

        public ZopClient(ZopProperties properties)
        {
            this.properties = properties;
        }

        public string execute(ZopRequest request)
        {
            string raw = string.Join("&", request.param.AllKeys.Select(k => k + "=" + request.param[k]));
            NameValueCollection headers = new NameValueCollection();
            headers.Add("x-companyId", properties.CompanyId);
            headers.Add("x-dataDigest", ZtoExpressApi.EncryptMD5Base64(raw + properties.Key, "UTF-8"));
            return ZtoExpressApi.CreatePostSysHttpResponse(request.url, headers, request.param, 5000, Encoding.UTF8, null, "application/x-www-form-urlencoded", "POST");
        }
    }
}
