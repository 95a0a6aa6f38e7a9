using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace Jalrano.Kuaidi.Zto.Common
{
    /// <summary>
    /// Settings and HTTP helpers for the courier's open platform. The calling program sets
    /// CompanyId, Key and Url before the first order.
    /// </summary>
    public static class ZtoExpressApi
    {
        public static string CompanyId { get; set; }
        public static string Key { get; set; }

        /// <summary>
        /// Base address of the open platform; the API names are appended to it.
        /// </summary>
        public static string Url { get; set; }

        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>
        /// Base64 of the MD5 of the text's bytes in the given charset.
        /// </summary>
        public static string EncryptMD5Base64(string text, string charset)
        {
            return Convert.ToBase64String(MD5.HashData(Encoding.GetEncoding(charset).GetBytes(text)));
        }

        /// <summary>
        /// Sends formData url-encoded in encoding, with the headers, and returns the reply body
        /// whatever its status. timeout is in milliseconds; userAgent is sent only when given.
        /// </summary>
        public static string CreatePostSysHttpResponse(string url, NameValueCollection headers, NameValueCollection formData, int timeout, Encoding encoding, string userAgent, string contentType, string method)
        {
            string body = string.Join("&", formData.AllKeys.Select(k => HttpUtility.UrlEncode(k, encoding) + "=" + HttpUtility.UrlEncode(formData[k], encoding)));
            using (var request = new HttpRequestMessage(new HttpMethod(method), url))
            using (var cancel = new CancellationTokenSource(timeout))
            {
                request.Content = new StringContent(body, encoding, contentType);
                foreach (string name in headers.AllKeys)
                    request.Headers.TryAddWithoutValidation(name, headers[name]);
                if (userAgent != null)
                    request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
                using (var response = client.Send(request, cancel.Token))
                using (var reader = new StreamReader(response.Content.ReadAsStream(cancel.Token), encoding))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
