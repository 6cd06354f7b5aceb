using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuaviLio.SatoriReader.Mobile.Engine;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.SatoriReader.Mobile
{
    /// <summary>
    /// A history of the pages shown, newest last. The main history is shared by the process and
    /// keeps its newest page as a device preference, so the next start can reopen it; modal
    /// activities get secondary histories of their own.
    /// </summary>
    public class NavigationManager
    {
        #region Properties

        public static NavigationManager Main { get; } = new NavigationManager(isMain: true);

        /// <summary>
        /// A page to go to once the current flow (sign in, sync) is done.
        /// </summary>
        public PageReference Target { get; set; }

        public NavigationHistoryItem Current
        {
            get { return this.history.LastOrDefault(); }
        }

        public NavigationHistoryItem Previous
        {
            get { return this.history.Count > 1 ? this.history[this.history.Count - 2] : null; }
        }

        public bool CanGoBack
        {
            get { return this.history.Count > 1; }
        }

        #endregion

        #region Private Fields

        private readonly List<NavigationHistoryItem> history = new List<NavigationHistoryItem>();
        private readonly bool isMain;

        #endregion

        #region Constructors

        private NavigationManager(bool isMain)
        {
            this.isMain = isMain;
        }

        public static NavigationManager CreateSecondary()
        {
            return new NavigationManager(isMain: false);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a page as the newest entry; the entry is marked as a history item, so a page shown
        /// again from the history can tell.
        /// </summary>
        public async Task AddAsync(PageIdentifier pageIdentifier, Dictionary<string, string> parameters)
        {
            var item = new NavigationHistoryItem(pageIdentifier, parameters);
            item.SetParameter(PageParameters.IS_NAVIGATION_HISTORY_ITEM, true.ToString());
            this.history.Add(item);

            await this.SaveCurrentAsync();
        }

        /// <summary>
        /// Drops the newest entry and returns the one before it, which is now Current.
        /// </summary>
        public async Task<NavigationHistoryItem> GoBackAsync()
        {
            if (this.history.Count > 0)
            {
                this.history.RemoveAt(this.history.Count - 1);
            }

            await this.SaveCurrentAsync();

            return this.Current;
        }

        public async Task ClearAsync()
        {
            this.history.Clear();
            this.Target = null;

            await this.SaveCurrentAsync();
        }

        /// <summary>
        /// The newest page of the main history as saved on the device, also from an earlier run;
        /// null when none was saved.
        /// </summary>
        public async Task<NavigationHistoryItem> GetSavedCurrentAsync()
        {
            var saved = await SatoriReaderEngine.Current.DataStore.DeviceSettings.GetDevicePreferenceAsync(Constants.Preferences.MOST_RECENT_PAGE, null);

            return string.IsNullOrEmpty(saved) ? null : JsonConvert.DeserializeObject<NavigationHistoryItem>(saved);
        }

        /// <summary>
        /// A page shown from the history that redirects elsewhere is dropped from it, so going
        /// back does not land on it again. The entry is the one whose parameters the view model
        /// was rendered with.
        /// </summary>
        public void RemoveOldRedirectsFromHistory(WebViewPageViewModel redirectingViewModel)
        {
            this.history.RemoveAll(item => ReferenceEquals(item.Parameters, redirectingViewModel.PageParameters));
        }

        #endregion

        #region Private Methods

        private async Task SaveCurrentAsync()
        {
            if (!this.isMain)
            {
                return;
            }

            var current = this.Current;
            var serialized = current == null ? null : JsonConvert.SerializeObject(current);
            await SatoriReaderEngine.Current.DataStore.DeviceSettings.SetDevicePreferenceAsync(Constants.Preferences.MOST_RECENT_PAGE, serialized);
        }

        #endregion
    }
}
