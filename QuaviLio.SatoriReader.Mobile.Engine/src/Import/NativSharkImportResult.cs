/*
 * Holds the immutable outcome of one NativShark import: whether data was fetched, the kanji the
 * service returned, the merged known set that was saved, and when the import ran.
 */
using System;

namespace QuaviLio.SatoriReader.Mobile.Engine.Import
{
    public class NativSharkImportResult
    {
        /// <summary>
        /// False when nothing was imported; both strings are then null.
        /// </summary>
        public bool Retrieved { get; private set; }
        public string NativSharkKnown { get; private set; }
        public string MergedKnown { get; private set; }
        public DateTimeOffset WhenLastImported { get; private set; }

        public NativSharkImportResult(bool retrieved, string nativSharkKnown, string mergedKnown, DateTimeOffset whenLastImported)
        {
            this.Retrieved = retrieved;
            this.NativSharkKnown = nativSharkKnown;
            this.MergedKnown = mergedKnown;
            this.WhenLastImported = whenLastImported;
        }
    }
}
