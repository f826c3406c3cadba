// Stand-in for the JsonFx.Json library (JsonReader/JsonWriter), handed on to System.Text.Json.
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        /// <summary>Reads json into a T; null, empty or malformed input throws, as the channels catch it.</summary>
        public static T Deserialize<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new JsonException("Empty JSON input");
            return JsonSerializer.Deserialize<T>(json, JsonOptions.Options);
        }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), JsonOptions.Options);
        }
    }

    internal static class JsonOptions
    {
        // Public fields and properties under their C# names, enums as numbers, names read in any case.
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Converters = { new HashtableConverter() },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnlyForEngineValues } }
        };

        // Engine values (Vector3, Quaternion, Color...) keep their fields only: their computed
        // properties (normalized, magnitude...) would loop or repeat the fields.
        private static void FieldsOnlyForEngineValues(JsonTypeInfo info)
        {
            Type t = info.Type;
            if (info.Kind != JsonTypeInfoKind.Object || !t.IsValueType || t.Namespace != "UnityEngine")
                return;
            if (t.GetFields(BindingFlags.Public | BindingFlags.Instance).Length == 0)
                return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                if (!(info.Properties[i].AttributeProvider is FieldInfo))
                    info.Properties.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// A Hashtable is written as an object named by its keys' ToString(); it is read back empty,
    /// since its keys' types are not in the text (PlayerStats.SetupTricks rebuilds its table).
    /// </summary>
    internal class HashtableConverter : JsonConverter<Hashtable>
    {
        public override Hashtable Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            reader.Skip();
            return new Hashtable();
        }

        public override void Write(Utf8JsonWriter writer, Hashtable value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            foreach (DictionaryEntry entry in value)
            {
                writer.WritePropertyName(entry.Key.ToString());
                JsonSerializer.Serialize(writer, entry.Value, entry.Value == null ? typeof(object) : entry.Value.GetType(), options);
            }
            writer.WriteEndObject();
        }
    }
}
