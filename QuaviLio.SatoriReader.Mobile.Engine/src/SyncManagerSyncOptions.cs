/*
 * Holds three settable flags that a caller fills in to steer a sync; each is false after the empty
 * constructor.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public class SyncManagerSyncOptions
    {
        #region Properties

        public bool ForceUserDataSync { get; set; }

        public bool ForceArticleHierarchySync { get; set; }

        public bool PreferFastSync { get; set; }

        #endregion

        #region Public Methods

        public SyncManagerSyncOptions()
        {
        }

        #endregion
    }
}
