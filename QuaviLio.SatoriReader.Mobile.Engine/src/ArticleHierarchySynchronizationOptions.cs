/*
 * Carries the inputs for an article hierarchy synchronization: download setting, user session,
 * favorite series and bookmarked codes, subscription state, and whether to purge resources the
 * current device settings do not need.
 */
using System.Collections.Generic;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
  public class ArticleHierarchySynchronizationOptions
  {
    public DeviceDownloadSetting DeviceDownloadSetting { get; set; }
    public UserSession Session { get; set; }
    public List<string> FavoriteSeriesCodes { get; set; }
    public List<string> BookmarkedInstanceCodes { get; set; }
    public bool HasActiveSubscription { get; set; }
    public bool PurgeResourcesNotRequiredByCurrentDeviceSettings { get; set; }

    public ArticleHierarchySynchronizationOptions()
    { }
  }
}
