using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviLio.SatoriReader.Mobile
{
    /// <summary>
    /// Carries statuses from the app's work (sync, e-mail verification) to the page that shows
    /// it. A page opens its channel once its script is ready; statuses posted to a channel before
    /// it opens wait and are delivered when it does.
    /// </summary>
    public static class StatusManager
    {
        #region Nested Types

        public class Status
        {
            public string ChannelID { get; set; }
            public string Code { get; set; }
            public string Message { get; set; }
            public object Payload { get; set; }

            public Status(string channelID, string code, string message)
            {
                this.ChannelID = channelID;
                this.Code = code;
                this.Message = message;
            }
        }

        public static class StatusCodes
        {
            public static readonly string DONE = "done";
            public static readonly string ERROR = "error";
            public static readonly string IN_PROGRESS = "in-progress";
            public static readonly string SYNC_IN_PROGRESS = "sync-in-progress";
            public static readonly string SYNC_IN_PROGRESS_OK_TO_NAVIGATE_AWAY = "sync-in-progress-ok-to-navigate-away";
            public static readonly string REDIRECT_TO_SIGN_IN = "redirect-to-sign-in";
            public static readonly string REDIRECT_TO_DEVICE_SETTINGS = "redirect-to-device-settings";
            public static readonly string REDIRECT_TO_SYNC = "redirect-to-sync";
            public static readonly string REDIRECT_TO_ACCOUNT = "redirect-to-account";
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised for each status that reaches an open channel; the activity showing the page
        /// hands it to the page's script.
        /// </summary>
        public static event Action<Status> StatusPosted;

        #endregion

        #region Private Fields

        private static readonly object syncRoot = new object();
        private static readonly HashSet<string> openChannels = new HashSet<string>();
        private static readonly List<Status> waitingStatuses = new List<Status>();

        #endregion

        #region Public Methods

        public static void PostStatus(Status status)
        {
            lock (syncRoot)
            {
                if (!openChannels.Contains(status.ChannelID))
                {
                    waitingStatuses.Add(status);
                    return;
                }
            }

            StatusPosted?.Invoke(status);
        }

        /// <summary>
        /// Opens a channel and delivers, in order, the statuses that waited for it.
        /// </summary>
        public static void OpenChannel(string channelID)
        {
            List<Status> waiting;
            lock (syncRoot)
            {
                openChannels.Add(channelID);
                waiting = waitingStatuses.FindAll(s => s.ChannelID == channelID);
                waitingStatuses.RemoveAll(s => s.ChannelID == channelID);
            }

            foreach (var status in waiting)
            {
                StatusPosted?.Invoke(status);
            }
        }

        /// <summary>
        /// The script that hands a status to the page's onStatusUpdate(code, message, payload).
        /// </summary>
        public static string GenerateWebClientNotificationScript(Status status)
        {
            var arguments = string.Join(", ", JsonConvert.SerializeObject(status.Code), JsonConvert.SerializeObject(status.Message), JsonConvert.SerializeObject(status.Payload));
            return $"try {{ onStatusUpdate({arguments}); }} catch (e) {{ }}";
        }

        #endregion
    }
}
