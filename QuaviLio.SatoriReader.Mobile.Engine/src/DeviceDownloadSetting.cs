/*
 * Three device download choices: none, favorites and bookmarks, or all.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public enum DeviceDownloadSetting
    {
        None,
        FavoritesAndBookmarks,
        All
    }
}
