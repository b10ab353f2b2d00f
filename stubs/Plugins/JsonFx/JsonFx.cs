// Stand-in for the JsonFx plug-in (JsonFx.Json.JsonReader / JsonWriter), handing the work on to
// Newtonsoft.Json: public fields and read/write properties by their own names, enums by name, and
// untyped JSON (a Hashtable target, object members) read the JsonFx way: objects as dictionaries,
// arrays as typed arrays when their items share one type (so a list of names comes back string[]).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value) =>
            JsonFxSettings.Read(value, typeof(T)) is object o ? (T)o : default(T);
    }

    public class JsonWriter
    {
        public static string Serialize(object value) =>
            JsonConvert.SerializeObject(value, JsonFxSettings.settings);
    }

    // Shared with the PlayerPrefsPro stand-in, which stores classes the same way.
    internal static class JsonFxSettings
    {
        internal static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            Converters = { new StringEnumConverter(), new UntypedConverter() },
            DateParseHandling = DateParseHandling.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        internal static object Read(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (UntypedConverter.Handles(type))
                return UntypedConverter.Convert(Parse(json), type);
            return JsonConvert.DeserializeObject(json, type, settings);
        }

        internal static JToken Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        // Read-only properties are left out, as JsonFx writes only what it can read back.
        class Resolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization)
                    .Where(p => !(p.DeclaringType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                      .FirstOrDefault(pi => pi.Name == p.UnderlyingName) is PropertyInfo pi)
                                || pi.GetSetMethod() != null)
                    .ToList();
            }
        }
    }

    internal class UntypedConverter : JsonConverter
    {
        internal static bool Handles(Type t) => t == typeof(object) || t == typeof(Hashtable) || t == typeof(ArrayList);

        public override bool CanConvert(Type t) => Handles(t);
        public override bool CanWrite => false;
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) =>
            Convert(JToken.ReadFrom(reader), objectType);

        internal static object Convert(JToken token, Type target)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    IDictionary map = target == typeof(Hashtable) ? new Hashtable() : (IDictionary)new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) map[p.Name] = Convert(p.Value, typeof(object));
                    return map;
                case JTokenType.Array:
                    List<object> items = token.Children().Select(c => Convert(c, typeof(object))).ToList();
                    if (target == typeof(ArrayList)) return new ArrayList(items);
                    Type element = items.Count > 0 && items.All(i => i != null && i.GetType() == items[0].GetType()) ? items[0].GetType() : typeof(object);
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; ++i) array.SetValue(items[i], i);
                    return array;
                case JTokenType.Integer:
                    object n = ((JValue)token).Value;
                    if (n is long l) return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                    return System.Convert.ToDouble(n);
                case JTokenType.Float: return System.Convert.ToDouble(((JValue)token).Value);
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                default: return ((JValue)token).Value;
            }
        }
    }
}
