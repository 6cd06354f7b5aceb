using System.Collections.Generic;

namespace QuaviLio.Meltetec.Common
{
    public static class ArticleSeriesExtensionMethods
    {
        /// <summary>
        /// Takes all of the sets out of a series and puts them into a playlist.
        /// </summary>
        /// <param name="preferEditionIndex">When possible, the tracks will refer to this edition of every episode.
        /// If the episode has fewer editions then it will fall back to its last edition.</param>
        public static IEnumerable<AudioPlayerTrack> ToPlaylist(this ArticleSeries series, int preferEditionIndex, UserSession session)
        {
            var tracks = new List<AudioPlayerTrack>();

            // Don't let people get to negative editions.
            if (preferEditionIndex < 0)
                preferEditionIndex = 0;

            foreach (var set in series.ArticleSets)
            {
                // This should never happen, but gracefully handle it.
                if (set.Instances.Count == 0 || !set.IsPublished)
                    continue;

                var index = preferEditionIndex;
                // If an episode has fewer editions than requested, it falls back to its last one.
                // For example, preferEditionIndex 2 with two instances uses index 1.
                if (index >= set.Instances.Count)
                    index = set.Instances.Count - 1;

                var instance = set.Instances[index];

                var track = new AudioPlayerTrack
                {
                    Type = AudioPlayerTrackType.ArticleInstanceAudio,
                    Title = set.Title,
                    Description = set.Description,
                    ArticleInstanceCode = instance.Code,
                    ArticleSetCode = set.Code,
                    ArticleSeriesCode = series.Code,
                    SentenceID = null,
                    Edition = instance.Difficulty,
                    EpisodeNumber = set.EpisodeNumber,
                    ImageName = set.ImageName,
                    ImageIsAvailableLocally = set.ImageIsAvailableLocally,
                    IsAccessibleForCurrentUser = set.IsAccessibleForUser(session)
                };

                tracks.Add(track);
            }

            return tracks;
        }
    }
}
