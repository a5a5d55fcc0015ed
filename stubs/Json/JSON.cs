// Stand-in for the outside JSON class (Procurios.Public.JSON), which no registry serves: only the two members
// the parts call. Parsing and writing are handed on to Newtonsoft.Json. Arrays decode to ArrayList, objects to
// SortedList, strings stay strings, numbers become double; text that is not JSON decodes to null.
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Procurios.Public
{
    public class JSON
    {
        public static object JsonDecode(string json)
        {
            try
            {
                JToken token = JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                return token == null ? null : ToValue(token);
            }
            catch (JsonException) { return null; }
        }

        public static string JsonEncode(object json)
        {
            return JsonConvert.SerializeObject(json, Formatting.None);
        }

        static object ToValue(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Array:
                    ArrayList list = new ArrayList();
                    foreach (JToken item in token) list.Add(ToValue(item));
                    return list;
                case JTokenType.Object:
                    SortedList table = new SortedList();
                    foreach (JProperty property in ((JObject)token).Properties()) table[property.Name] = ToValue(property.Value);
                    return table;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return token.ToObject<double>();
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
