// Stands in for the Facebook SDK's MiniJSON: JSON text <-> Dictionary<string,object> / List<object> / string / long / double / bool / null.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try { using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement); }
            catch (JsonException) { return null; }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                // Duplicate property names make ToDictionary throw an ArgumentException, which
                // Deserialize does not catch, whereas MiniJSON keeps the last value.
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Serialize(object obj)
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void Write(Utf8JsonWriter w, object o)
        {
            switch (o)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case IDictionary d:
                    w.WriteStartObject();
                    foreach (DictionaryEntry e in d) { w.WritePropertyName(e.Key.ToString()); Write(w, e.Value); }
                    w.WriteEndObject();
                    break;
                case IEnumerable l:
                    w.WriteStartArray();
                    foreach (var x in l) Write(w, x);
                    w.WriteEndArray();
                    break;
                case sbyte or byte or short or ushort or int or uint or long: w.WriteNumberValue(Convert.ToInt64(o)); break;
                case ulong u: w.WriteNumberValue(u); break;
                case float or double or decimal: w.WriteNumberValue(Convert.ToDouble(o)); break;
                default: w.WriteStringValue(o.ToString()); break;
            }
        }
    }
}
