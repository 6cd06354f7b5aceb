
/*
 * Holds a log entry's severity, component name and message as plain strings.
 */
namespace QuaviLio.SatoriReader.Mobile.RequestModels
{
    public class LogEntryRequest
    {
        public string Severity { get; set; }
        public string ComponentName { get; set; }
        public string Message { get; set; }
    }
}
