using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
    /// <summary>
    /// Base for converters that must pick the concrete T subtype from the JSON itself before
    /// filling in its properties.
    /// </summary>
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        /// <summary>
        /// Create an instance of objectType, based properties in the JSON object
        /// </summary>
        /// <param name="objectType">type of object expected</param>
        /// <param name="jsonObject">
        /// contents of JSON object that will be deserialized
        /// </param>
        protected abstract T Create(Type objectType, JObject jsonObject);
        /// <summary>
        /// Also accepts subclasses of T, so one converter serves a whole type hierarchy.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }
        /// <summary>
        /// The JSON is loaded into a JObject first so Create can inspect it, then it is read a
        /// second time to populate the chosen object.
        /// </summary>
        public override object ReadJson(JsonReader reader,
                                        Type objectType,
                                         object existingValue,
                                         JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            // Load JObject from stream
            JObject jObject = JObject.Load(reader);
            // Create target object based on JObject
            T target = Create(objectType, jObject);
            // Populate the object properties
            serializer.Populate(jObject.CreateReader(), target);
            return target;
        }
        /// <summary>
        /// Read-only converter; serializing a T through it throws.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
