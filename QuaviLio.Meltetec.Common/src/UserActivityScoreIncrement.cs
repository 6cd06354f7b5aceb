/*
 * An amount added to a user's activity score, with a DateTimeOffset serialized as "date".
 */
using Newtonsoft.Json;
using System;

namespace QuaviLio.Meltetec.Common
{
    public class UserActivityScoreIncrement
    {
        public string UserID { get; set; }

        [JsonProperty("date")]
        public DateTimeOffset ActivityWhenLocal { get; set; }

        public double Amount { get; set; }
    }
}
