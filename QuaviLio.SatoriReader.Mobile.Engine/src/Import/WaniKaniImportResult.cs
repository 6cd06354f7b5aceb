/*
 * Holds the immutable outcome of one WaniKani import: whether data was fetched, the kanji the API
 * returned, the merged known set that was saved, and the import time.
 */
using System;

namespace QuaviLio.SatoriReader.Mobile.Engine.Import
{
    public class WaniKaniImportResult
    {
        /// <summary>
        /// False when no import ran; both strings are then null.
        /// </summary>
        public bool Retrieved { get; private set; }
        public string WaniKaniKnown { get; private set; }
        public string MergedKnown { get; private set; }
        public DateTimeOffset WhenLastImported { get; private set; }

        public WaniKaniImportResult(bool retrieved, string waniKaniKnown, string mergedKnown, DateTimeOffset whenLastImported)
        {
            this.Retrieved = retrieved;
            this.WaniKaniKnown = waniKaniKnown;
            this.MergedKnown = mergedKnown;
            this.WhenLastImported = whenLastImported;
        }
    }
}
