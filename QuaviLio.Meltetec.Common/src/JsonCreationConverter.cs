/*
 * Base for Newtonsoft.Json converters that choose the concrete object from the JSON itself.
 * ReadJson loads the whole object, lets the subclass's Create construct the instance, then fills
 * its properties through the serializer. Writing is turned off, so serialization uses default
 * handling.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaviLio.Meltetec.Common
{
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jsonObject);

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var jsonObject = JObject.Load(reader);

            T value = Create(objectType, jsonObject);

            // Populate gets a fresh reader over the loaded JObject, because the original reader
            // has already moved past it.
            serializer.Populate(jsonObject.CreateReader(), value);

            return value;
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException("This converter only supports reading JSON.");
        }
    }
}
