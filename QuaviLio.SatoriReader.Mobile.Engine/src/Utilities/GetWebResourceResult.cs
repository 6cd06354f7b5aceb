/*
 * Holds the outcome of fetching a web resource: its result kind, the downloaded bytes and an error
 * message.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
    public class GetWebResourceResult
    {
        public GetWebResourceResultType Result { get; set; }
        public byte[] Content { get; set; }
        public string ErrorMessage { get; set; }
    }
}
