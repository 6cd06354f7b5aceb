/*
 * Enums for article resources, word forms, notes, reading settings, review-card ordering, audio
 * playback and theme. Most are plain numbered lists. WordForm gives each member its own bit so
 * values can be combined. ArticleResourceType, ArticleSeriesTileAspectRatio and
 * ArticleSeriesTileWidth carry StringEnumConverter, so Json.NET writes their names.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using NodaTime;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Each form after NotSet is a distinct power of two, so forms OR together, e.g. Polite|Past =
    /// 2|16 = 18; 1 &lt;&lt; 15 is not assigned.
    /// </summary>
    public enum WordForm : int
    {
        NotSet = 0,

        Dictionary = 1,
        Polite = 1 << 1,
        TeForm = 1 << 2,
        Volitional = 1 << 3,
        Past = 1 << 4,
        Negative = 1 << 5,
        Progressive = 1 << 6,
        WantToDoForm = 1 << 7,
        Adverb = 1 << 8,
        NegativeTeFormVerbStyle = 1 << 9,
        NegativeTeFormAdjectiveStyle = 1 << 10,
        Continuative = 1 << 11,
        Potential = 1 << 12,
        Causative = 1 << 13,
        Passive = 1 << 14,
        ConditionalEbaStyle = 1 << 16,
        ConditionalRaStyle = 1 << 17,
        ConditionalOther = 1 << 18,
        Imperative = 1 << 19,
        Abbreviation = 1 << 20,

        /// <summary>
        /// 1 &lt;&lt; 30 is the highest bit that keeps an int positive; 1 &lt;&lt; 31 would be
        /// negative.
        /// </summary>
        Other = 1 << 30
    }

    public enum SpecialItemType : int
    {
        NotSet = 0,
        ExampleSentence = 1,
    }

    /// <summary>
    /// Members after Unknown take implicit values 1 to 7. Because of the string converter, the name
    /// rather than that number appears in JSON.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ArticleResourceType
    {
        Unknown = 0,
        Series,
        Set,
        Instance,
        Content,
        Image,
        Audio,
        Checksum,
    }

    public enum NoteType : int
    {
        NotSet = 0,

        /// <summary>
        /// SentenceForm and Translation follow implicitly as 2 and 3; Other sits apart at 99.
        /// </summary>
        DictionaryEntry = 1,
        SentenceForm,
        Translation,

        Other = 99
    }

    public enum ParagraphType
    {
        NotSet = 0,

        Headline = 1,
        Blurb = 2,
        Body = 3,
        Other = 4,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ArticleSeriesTileAspectRatio
    {
        NotSpecified = 0,
        AspectRatio1x1 = 1,
        AspectRatio2x1 = 2,
        /// <summary>
        /// The numbers are positions, not derived from the ratio: AspectRatio4x1 is 3 and
        /// AspectRatio6x1 is 4.
        /// </summary>
        AspectRatio4x1 = 3,
        AspectRatio6x1 = 4
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ArticleSeriesTileWidth
    {
        NotSpecified = 0,
        Quarter = 1,
        Half = 2,
        Full = 3
    }

    public enum ArticleFuriganaSetting
    {
        None = 0,
        Knowledge = 1,
        All = 2
    }

    public enum ArticleSpacesSetting
    {
        None = 0,
        Words = 1
    }

    public enum ArticleKanjiSetting
    {
        None = 0,
        Knowledge = 1,
        Standard = 2
    }

    public enum ArticleReadState
    {
        Unspecified = 0,
        Started = 1,
        Completed = 2,
        /// <summary>
        /// Opened on this device but not yet started.
        /// </summary>
        ViewedLocally = 3
    }

    /// <summary>
    /// WhenDue and ConsecutiveCorrect each come as an ascending/descending pair on consecutive
    /// values, 2–3 and 4–5.
    /// </summary>
    public enum UserReviewCardSortOrder
    {
        None = 0,
        Random = 1,
        WhenDueAscending = 2,
        WhenDueDescending = 3,
        ConsecutiveCorrectAscending = 4,
        ConsecutiveCorrectDescending = 5,
    }

    public enum UserReviewCardCreationDirections
    {
        Both = 0,
        JapaneseToEnglishOnly = 1,
        EnglishToJapaneseOnly = 2
    }

    public enum AudioPlayerState
    {
        Playing = 0,
        Paused = 1,
        Loading = 2
    }

    public enum AudioPlayerTrackType
    {
        ArticleInstanceAudio = 0,
        SentenceAudio = 1
    }

    public enum AudioPlayerMode
    {
        Single = 0,
        Continuous = 1,
    }

    public enum SrsKeyboardShortcutsSetting
    {
        SatoriReader = 0,
        Anki = 1
    }

    public enum Theme
    {
        Auto = 0,
        Light = 1,
        Dark = 2
    }
}
