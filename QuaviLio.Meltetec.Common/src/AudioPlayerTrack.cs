/*
 * Plain data for a track an audio player can list: its type, display text, image and whether the
 * image is stored locally, the codes of the article instance, set and series and the sentence ID
 * it refers to, and whether the current user may access it.
 */
using System;

namespace QuaviLio.Meltetec.Common
{
    public class AudioPlayerTrack
    {
        public AudioPlayerTrackType Type { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string ArticleInstanceCode { get; set; }

        public string ArticleSetCode { get; set; }

        public string ArticleSeriesCode { get; set; }

        public string SentenceID { get; set; }

        public int EpisodeNumber { get; set; }

        public string Edition { get; set; }

        public string ImageName { get; set; }

        public bool ImageIsAvailableLocally { get; set; }

        public bool IsAccessibleForCurrentUser { get; set; }
    }
}
