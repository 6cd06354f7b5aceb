/*
 * Holds the immutable outcome of one Kanshudo import: whether data was fetched, the kanji the
 * service returned, the merged known set that was saved, and the import time.
 */
using System;

namespace QuaviLio.SatoriReader.Mobile.Engine.Import
{
    public class KanshudoImportResult
    {
        /// <summary>
        /// False when no import ran; both strings are then null.
        /// </summary>
        public bool Retrieved { get; private set; }
        public string KanshudoKnown { get; private set; }
        public string MergedKnown { get; private set; }
        public DateTimeOffset WhenLastImported { get; private set; }

        public KanshudoImportResult(bool retrieved, string kanshudoKnown, string mergedKnown, DateTimeOffset whenLastImported)
        {
            this.Retrieved = retrieved;
            this.KanshudoKnown = kanshudoKnown;
            this.MergedKnown = mergedKnown;
            this.WhenLastImported = whenLastImported;
        }
    }
}
