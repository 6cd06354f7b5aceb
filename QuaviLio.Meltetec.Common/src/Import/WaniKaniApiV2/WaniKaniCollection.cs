/*
 * Generic envelope for a WaniKani API v2 collection response, mapped from its JSON field names.
 * The importer reads Data for the items and Pages for the next-page link. DataUpdatedAt is
 * nullable so that a null or absent timestamp deserializes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaviLio.Meltetec.Common.Import.WaniKaniApiV2
{
    public class WaniKaniCollection<T>
    {
        [JsonProperty("object")]
        public string Object { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("pages")]
        public WaniKaniPages Pages { get; set; }

        [JsonProperty("total_count")]
        public int TotalCount { get; set; }

        [JsonProperty("data_updated_at")]
        public DateTimeOffset? DataUpdatedAt { get; set; }
        
        [JsonProperty("data")]
        public List<T> Data { get; set; }
    }
}
