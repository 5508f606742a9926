// Stand-in for JsonFx.Json 1.x: reads and writes JSON by handing on to Newtonsoft.Json, with the
// coercions the game's replies need (numbers and strings both ways, "1" to bool, nulls skipped).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    public class JsonReader
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Converters = { new BoolConverter() },
        };
        readonly string input;
        public JsonReader(string input) { this.input = input; }
        public T Deserialize<T>() => Deserialize<T>(input);
        public object Deserialize() => Deserialize(input);

        public static T Deserialize<T>(string value) =>
            string.IsNullOrWhiteSpace(value) ? default : JsonConvert.DeserializeObject<T>(value, Settings);

        /// <summary>Objects come back as Dictionary&lt;string, object&gt;, arrays as object[].</summary>
        public static object Deserialize(string value) =>
            string.IsNullOrWhiteSpace(value) ? null : ToPlain(JToken.Parse(value), true);

        internal static object ToPlain(JToken t, bool arraysAsArrays) => t switch
        {
            JObject o => o.Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value, arraysAsArrays)),
            JArray a => arraysAsArrays ? (object)a.Select(x => ToPlain(x, true)).ToArray() : a.Select(x => ToPlain(x, false)).ToList(),
            JValue v => v.Value,
            _ => null
        };

        class BoolConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => t == typeof(bool);
            public override object ReadJson(Newtonsoft.Json.JsonReader r, Type t, object existing, JsonSerializer s) => r.Value switch
            {
                bool b => b,
                long l => l != 0,
                double d => d != 0,
                string str => str == "1" || str.Equals("true", StringComparison.OrdinalIgnoreCase),
                _ => false
            };
            public override bool CanWrite => false;
            public override void WriteJson(Newtonsoft.Json.JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();
        }
    }

    public class JsonWriter
    {
        public static string Serialize(object value) => JsonConvert.SerializeObject(value, Formatting.None);
    }
}

namespace Facebook.MiniJSON
{
    /// <summary>Stand-in for the Facebook SDK's MiniJSON: objects as Dictionary&lt;string, object&gt;,
    /// arrays as List&lt;object&gt;, numbers as long or double.</summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            // Unlike MiniJSON, which keeps every string as a string, Newtonsoft's default parsing
            // here turns strings that look like dates into DateTime values.
            try { return string.IsNullOrEmpty(json) ? null : JsonFx.Json.JsonReader.ToPlain(JToken.Parse(json), false); }
            catch (JsonException) { return null; }
        }
        public static string Serialize(object obj) => JsonConvert.SerializeObject(obj, Formatting.None);
    }
}
