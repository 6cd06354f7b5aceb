/*
 * Two flags telling whether a context's audio is accessible to the user and whether it is stored
 * locally.
 */
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    public class UserReviewCardContextAudio
    {
        [JsonProperty("isAccessibleForUser")]
        public bool IsAccessibleForUser { get; set; }

        [JsonProperty("isAvailableLocally")]
        public bool IsAvailableLocally { get; set; }
    }
}
