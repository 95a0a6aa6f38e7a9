/*
 * Thin extension methods that pass straight through to Newtonsoft.Json, so callers deserialize,
 * parse to a JObject or serialize with its default settings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jalrano.Kuaidi.Json
{
    public static class JsonExtensions
    {
        public static T ToObject<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static JObject ToJObject(this string json)
        {
            return JObject.Parse(json);
        }

        public static string ToJson(this object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
