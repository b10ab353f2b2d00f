// Stand-in for the MiniJSON plug-in (XUtil.MiniJSON): JSON to Hashtable / ArrayList / string /
// double / bool, as MiniJSON gives them, with Newtonsoft.Json doing the parsing. Bad JSON gives null.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace XUtil
{
    public class MiniJSON
    {
        public static object jsonDecode(string json)
        {
            if (json == null) return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                    return Decode(JToken.ReadFrom(reader));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        static object Decode(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Hashtable table = new Hashtable();
                    foreach (JProperty p in ((JObject)token).Properties()) table[p.Name] = Decode(p.Value);
                    return table;
                case JTokenType.Array:
                    ArrayList list = new ArrayList();
                    foreach (JToken item in token.Children()) list.Add(Decode(item));
                    return list;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return System.Convert.ToDouble(((JValue)token).Value);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
