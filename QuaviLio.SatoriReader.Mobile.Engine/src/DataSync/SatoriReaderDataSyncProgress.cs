/*
 * Wraps a status message for sync progress reports, formatting it with string.Format.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine.DataSync
{
    public class SatoriReaderDataSyncProgress
    {
        public string StatusMessage { get; set; }

        public static SatoriReaderDataSyncProgress FromMessage(string message)
        {
            // The message still goes through string.Format with no arguments, so literal braces
            // must be doubled or a FormatException is thrown.
            return SatoriReaderDataSyncProgress.FromMessage(message, new string[] { });
        }

        public static SatoriReaderDataSyncProgress FromMessage(string format, params object[] args)
        {
            return new SatoriReaderDataSyncProgress
            {
                StatusMessage = string.Format(format, args)
            };
        }
    }
}
