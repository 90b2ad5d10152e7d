/*
 * Entry point: Decode parses the text with JsonParser and then maps it to T, giving default(T) for
 * null, empty or null-parsed input; Encode has JsonMapper write a value into a JsonBuilder,
 * indented if pretty is set.
 */
namespace Tiny 
{
    public static class Json
    {
        public const string Version = "1.0";

        public static T Decode<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);

            var val = JsonParser.ParseValue(json);
            if (val == null) return default(T);

            return JsonMapper.DecodeJsonObject<T>(val);
        }

        public static string Encode(object value, bool pretty = false)
        {
            var sb = new JsonBuilder(pretty);
            JsonMapper.EncodeValue(value, sb);
            return sb.ToString();
        }
    }

}
