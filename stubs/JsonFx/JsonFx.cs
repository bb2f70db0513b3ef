// Stand-in for JsonFx.Json (JsonWriter), handing on to Newtonsoft.Json with JsonFx's rules: public fields and
// public read/write properties, enums by name.
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            Converters = { new StringEnumConverter() },
        };

        public static string Serialize(object value) { return JsonConvert.SerializeObject(value, settings); }

        class Resolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                if (member is PropertyInfo pi && !pi.CanWrite) p.Ignored = true; // JsonFx skips read-only properties
                return p;
            }
        }
    }
}
