/*
 * Holds a user ID and a block of log text for a client log upload.
 */
namespace QuaviLio.Meltetec.Common.Api.Models
{
    public class ClientLogUploadRequest
    {
        public string UserID { get; set; }
        public string LogText { get; set; }
    }
}
