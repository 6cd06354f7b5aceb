using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// An example sentence
    /// </summary>
    public class ExampleSentence : SpecialItem
    {
        // The Japanese sentence
        [JsonProperty("japanese")]
        public Article Japanese { get; set; }

        // English translation of the sentence
        [JsonProperty("english")]
        public string English { get; set; }
    }
}
