/*
 * Carries one progress report from a sync: a message, a status, and whether critical resources
 * have finished downloading. The properties are set only through the constructor, so a report
 * never changes after it is created.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public class SyncManagerProgress
    {
        #region Enums

        public enum SyncStatus
        {
            Running,
            CompletedSuccessfully,
            SyncError,
            UserSessionError
        }

        #endregion

        #region Properties

        public string Message { get; private set; }

        public SyncStatus Status { get; private set; }

        public bool CriticalResourcesDownloaded { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The defaults let a plain progress message be posted with just its text.
        /// </summary>
        public SyncManagerProgress(string message, SyncStatus status = SyncStatus.Running, bool criticalResourcesDownloaded = false)
        {
            this.Message = message;
            this.Status = status;
            this.CriticalResourcesDownloaded = criticalResourcesDownloaded;
        }

        #endregion
    }
}
