using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaviLio.Meltetec.Common
{
    public class SpecialItemCreationConverter : JsonCreationConverter<SpecialItem>
    {
        protected override SpecialItem Create(System.Type objectType, JObject jsonObject)
        {
            var type = jsonObject["type"];
            // The cast throws when "type" is missing or not numeric. Only ExampleSentence is mapped.
            if ((int)type == (int)SpecialItemType.ExampleSentence)
            {
                // ExampleSentence
                return new ExampleSentence();
            }

            // Other type values yield null, which the base converter receives in place of an item.
            return null;
        }

        /// <summary>
        /// Only reading is customised; writing uses default serialisation.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }
    }
}
