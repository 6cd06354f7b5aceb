/*
 * Json.NET models for a version 2 REST API: a generic resource envelope whose Data holds a
 * subject, assignment or level-progression shape, plus a holder for previous and next page links.
 * JsonProperty attributes bind each property to a snake_case field name. Renaming a C# property is
 * therefore harmless, but changing an attribute string breaks binding. Timestamps are nullable
 * DateTimeOffset, so fields that are null or absent in the JSON come back as null rather than a
 * default date.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using NodaTime;

namespace QuaviLio.Meltetec.Common.Import.WaniKaniApiV2
{
    /// <summary>
    /// ID, object type, url and update time describe the resource itself; T selects the payload
    /// shape, e.g. WaniKaniResource&lt;WaniKaniAssignment&gt;.
    /// </summary>
    public class WaniKaniResource<T>
    {
        [JsonProperty("id")] public int ID { get; set; }

        [JsonProperty("object")] public string Object { get; set; }
        [JsonProperty("url")] public string Url { get; set; }
        [JsonProperty("data_updated_at")] public DateTimeOffset? DataUpdatedAt { get; set; }
        [JsonProperty("data")] public T Data { get; set; }
    }

    public class WaniKaniPages
    {
        [JsonProperty("per_page")] public int PerPage { get; set; }
        [JsonProperty("previous_url")] public string PreviousUrl { get; set; }
        [JsonProperty("next_url")] public string NextUrl { get; set; }
    }

    public class WaniKaniLevelProgression
    {
        [JsonProperty("abandoned_at")] public DateTimeOffset? AbandonedAt { get; set; }
        [JsonProperty("completed_at")] public DateTimeOffset? CompletedAt { get; set; }
        [JsonProperty("created_at")] public DateTimeOffset? CreatedAt { get; set; }
        [JsonProperty("passed_at")] public DateTimeOffset? PassedAt { get; set; }
        [JsonProperty("started_at")] public DateTimeOffset? StartedAt { get; set; }
        [JsonProperty("unlocked_at")] public DateTimeOffset? UnlockedAt { get; set; }
        [JsonProperty("level")] public int Level { get; set; }
    }

    public class WaniKaniKanjiSubject
    {
        [JsonProperty("created_at")] public DateTimeOffset? CreatedAt { get; set; }
        [JsonProperty("hidden_at")] public DateTimeOffset? HiddenAt { get; set; }
        [JsonProperty("level")] public int Level { get; set; }
        [JsonProperty("characters")] public string Characters { get; set; }
    }
    
    public class WaniKaniAssignment
    {
        [JsonProperty("subject_id")] public int SubjectID { get; set; }
        [JsonProperty("subject_type")] public string SubjectType { get; set; }
        /// <summary>
        /// srs_stage is bound as a string, so comparing stages numerically requires parsing it
        /// first.
        /// </summary>
        [JsonProperty("srs_stage")] public string SrsStage { get; set; }
        [JsonProperty("srs_stage_name")] public string SrsStageName { get; set; }
        [JsonProperty("created_at")] public DateTimeOffset? CreatedAt { get; set; }
        [JsonProperty("unlocked_at")] public DateTimeOffset? UnlockedAt { get; set; }
        [JsonProperty("started_at")] public DateTimeOffset? StartedAt { get; set; }
        [JsonProperty("passed_at")] public DateTimeOffset? PassedAt { get; set; }
        [JsonProperty("burned_at")] public DateTimeOffset? BurnedAt { get; set; }
        [JsonProperty("available_at")] public DateTimeOffset? AvailableAt { get; set; }
        [JsonProperty("resurrected_at")] public DateTimeOffset? ResurrectedAt { get; set; }
        /// <summary>
        /// Passed is a non-nullable bool, so a missing field reads as false.
        /// </summary>
        [JsonProperty("passed")] public bool Passed { get; set; }
    }
}
