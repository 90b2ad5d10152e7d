// Stand-in for the vendored Tiny JSON's missing parser, mapper and builder: hands the work to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Tiny
{
    public static class JsonParser
    {
        // Unparsable text gives null.
        public static object ParseValue(string json)
        {
            try { return JToken.Parse(json); }
            catch (JsonException) { return null; }
        }
    }

    public static class JsonMapper
    {
        // Objects map by their public fields only (CupData's computed properties stay out).
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                return base.GetSerializableMembers(type).Where(m => m is FieldInfo).ToList();
            }
        }

        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new FieldsOnly() });

        public static T DecodeJsonObject<T>(object jsonObj)
        {
            return ((JToken)jsonObj).ToObject<T>(serializer);
        }

        public static void EncodeValue(object value, JsonBuilder builder)
        {
            using (var writer = new JsonTextWriter(new StringWriter(builder.text)) { Formatting = builder.pretty ? Formatting.Indented : Formatting.None })
                serializer.Serialize(writer, value);
        }
    }

    public class JsonBuilder
    {
        internal readonly StringBuilder text = new StringBuilder();
        internal readonly bool pretty;

        public JsonBuilder(bool pretty) { this.pretty = pretty; }

        public override string ToString() { return text.ToString(); }
    }
}
