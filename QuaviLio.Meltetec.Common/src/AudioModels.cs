using System;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Times are in the same units on both ends. A negative value is treated as unset by the
    /// canonical-time logic in SentenceAudioFile.
    /// </summary>
    public class AudioClip
    {
        /// <summary>
        /// Generally points to a file on disk or somewhere online, like an S3 bucket.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Start at a particular time.
        /// </summary>
        public double StartTime { get; set; }

        /// <summary>
        /// End at a particular time.
        /// </summary>
        public double EndTime { get; set; }
    }

    public class Contributor
    {
        /// <summary>
        /// Key: Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Name of this contributor.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description of this contributor.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Image for this person.
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// Checksum capturing the state of this object.
        /// </summary>
        public string ImageChecksum { get; set; }

        /// <summary>
        /// Determines order matters with respect to other contributors.
        /// </summary>
        public int Order { get; set; }
    }

    /// <summary>
    /// The SentenceID is the ID of the sentence as provided by ArticleInstance.
    /// </summary>
    public class SentenceAudioFile
    {
        /// <summary>
        /// Key: FilenameWithExtension
        /// </summary>
        public string FilenameWithExtension { get; set; }

        /// <summary>
        /// Data contained within file.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Checksum of the parent audio file, used to determine whether the file is stale.
        /// </summary>
        public string ArticleAudioChecksum { get; set; }

        /// <summary>
        /// Start time within parent audio file.
        /// </summary>
        public double StartTime { get; set; }

        /// <summary>
        /// End time within parent audio file.
        /// </summary>
        public double EndTime { get; set; }

        /// <summary>
        /// Canonical form used for staleness comparison, not for display.
        /// </summary>
        public string CanonicalStartTime
        {
            get { return GetCanonicalAudioTimeString(StartTime); }
        }

        public string CanonicalEndTime
        {
            get { return GetCanonicalAudioTimeString(EndTime); }
        }
        
        public SentenceAudioFile()
        {
        }

        /// <summary>
        /// Stores the filename, data, parent audio value and start and end times.
        /// </summary>
        public SentenceAudioFile(string filenameWithExtension, byte[] data, string articleAudioChecksum, double startTime, double endTime)
        {
            this.FilenameWithExtension = filenameWithExtension;
            this.Data = data;
            this.ArticleAudioChecksum = articleAudioChecksum;
            this.StartTime = startTime;
            this.EndTime = endTime;
        }

        /// <summary>
        /// Compares rounded time strings, so times differing beyond five decimals count as equal.
        /// For example, 1.000001 and 1.0 both become "1".
        /// </summary>
        public bool IsUpToDate(string referenceArticleAudioChecksum, double referenceStartTime, double referenceEndTime)
        {
            return 
                this.ArticleAudioChecksum == referenceArticleAudioChecksum && 
                GetCanonicalAudioTimeString(this.StartTime) == GetCanonicalAudioTimeString(referenceStartTime) &&
                GetCanonicalAudioTimeString(this.EndTime) == GetCanonicalAudioTimeString(referenceEndTime);
        }

        public static string GetFilenameWithExtension(string sentenceID)
        {
            return String.Format("{0}.mp3", sentenceID);
        }

        /// <summary>
        /// Uses the current culture, so the decimal separator can vary between machines.
        /// </summary>
        public string GetCanonicalAudioTimeString(double time)
        {
            // Negative values are allowed, but need to be translated into something canonical.
            if (time < 0.0)
                return "-1";

            // Number format chosen to just use a few decimal places. If there are lots of
            // decimals then entire files could end up being overwritten, even if the data
            // is not substantially different.
            return time.ToString("0.#####");
        }
    }
}
