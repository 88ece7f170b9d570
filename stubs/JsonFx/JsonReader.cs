// Stand-in for JsonFx's JsonReader (namespace Pathfinding.Serialization.JsonFx): reads JSON into the
// public fields and properties of a type through System.Text.Json.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Pathfinding.Serialization.JsonFx
{
    public static class JsonReader
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, NumberHandling = JsonNumberHandling.AllowReadingFromString };

        public static T Deserialize<T>(string value)
        {
            return (T)Deserialize(value, typeof(T));
        }

        public static object Deserialize(string value, Type type)
        {
            return string.IsNullOrEmpty(value) ? null : JsonSerializer.Deserialize(value, type, options);
        }
    }
}
