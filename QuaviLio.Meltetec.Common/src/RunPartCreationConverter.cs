/*
 * Picks the concrete RunPart when reading JSON: an object with a "parts" key becomes a Word,
 * anything else a NonWord. With CanWrite false, writing falls back to default serialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaviLio.Meltetec.Common
{
    public class RunPartCreationConverter : JsonCreationConverter<RunPart>
    {
        protected override RunPart Create(System.Type objectType, JObject jsonObject)
        {
            if (jsonObject["parts"] != null)
            {
                return new Word();
            }

            return new NonWord();
        }

        public override bool CanWrite
        {
            get { return false; }
        }
    }
}
