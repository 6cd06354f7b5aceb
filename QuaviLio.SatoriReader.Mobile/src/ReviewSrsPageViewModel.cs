/*
 * Loads the current user's spaced-repetition review preferences and exposes them as properties for
 * a web view page. The constructor only keeps the engine and the filter text, so the properties
 * hold nothing but their type defaults until InitializeAsync runs. InitializeAsync starts all six
 * preference lookups before awaiting any of them. It then parses each returned string with
 * invariant culture and writes the results to the public properties, storing the two numbers as
 * invariant strings. Last, it turns on the article display controls and hides the feedback
 * controls.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;

using QuaviLio.Meltetec.Common;
using static QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using QuaviLio.SatoriReader.Mobile.Engine;

namespace QuaviLio.SatoriReader.Mobile
{
	public class ReviewSrsPageViewModel : WebViewPageViewModel
	{
		private SatoriReaderEngine engine;

		public ArticleKanjiSetting ArticleKanjiSetting { get; set; }
		public ArticleFuriganaSetting ArticleFuriganaSetting { get; set; }
		public ArticleSpacesSetting ArticleSpacesSetting { get; set; }
		/// <summary>
		/// Held as invariant-culture text rather than as a number, so the page gets the same digits
		/// whatever the device locale is.
		/// </summary>
		public string SecondInterval { get; set; }
		/// <summary>
		/// After InitializeAsync this holds one decimal place: 2 becomes "2.0" and 1.27 becomes
		/// "1.3".
		/// </summary>
		public string EasyBonusFactor { get; set; }
		public string Filter { get; set; }
		public SrsKeyboardShortcutsSetting SrsKeyboardShortcutsSetting { get; set; }

		public ReviewSrsPageViewModel(SatoriReaderEngine engine, string filter)
		{
			this.engine = engine;
			this.Filter = filter;
		}

		public override async Task InitializeAsync()
		{
			await base.InitializeAsync();

			var kanjiSetting = Defaults.ARTICLE_KANJI_SETTING_USER_LOGGED_IN;
			var furiganaSetting = Defaults.ARTICLE_FURIGANA_SETTING_USER_LOGGED_IN;
			var spacesSetting = Defaults.ARTICLE_SPACES_SETTING_USER_LOGGED_IN;
			var secondInterval = Defaults.SECOND_INTERVAL_SETTING;
			var easyBonusFactor = Defaults.EASY_BONUS_FACTOR_SETTING;
			var srsKeyboardShortcutsSetting = Defaults.SRS_KEYBOARD_SHORTCUTS_SETTING;

			var userID = this.engine.UserManager.CurrentUserSession.UserID;
			// Each lookup is given its default written in the same format that is parsed back
			// below, so the default text round-trips. The tasks are awaited only after all six
			// have started, which lets the reads overlap.
			var loadArticleKanjiSettingTask = this.engine.DataStore.UserSettings.GetUserPreferenceAsync(userID, Constants.Preferences.ARTICLE_KANJI_SETTING, kanjiSetting.ToString());
			var loadArticleFuriganaSettingTask = this.engine.DataStore.UserSettings.GetUserPreferenceAsync(userID, Constants.Preferences.ARTICLE_FURIGANA_SETTING, furiganaSetting.ToString());
			var loadArticleSpacesSettingTask = this.engine.DataStore.UserSettings.GetUserPreferenceAsync(userID, Constants.Preferences.ARTICLE_SPACES_SETTING, spacesSetting.ToString());
			var loadSecondIntervalTask = this.engine.DataStore.UserSettings.GetUserPreferenceAsync(userID, Constants.Preferences.SECOND_INTERVAL_SETTING, secondInterval.ToString(CultureInfo.InvariantCulture));
			var loadEasyBonusFactorTask = this.engine.DataStore.UserSettings.GetUserPreferenceAsync(userID, Constants.Preferences.EASY_BONUS_FACTOR_SETTING, easyBonusFactor.ToString("F1", CultureInfo.InvariantCulture));
			var loadSrsKeyboardShortcutsTask = this.engine.DataStore.UserSettings.GetUserPreferenceAsync(userID, Constants.Preferences.SRS_KEYBOARD_SHORTCUTS_SETTING, srsKeyboardShortcutsSetting.ToString());

			// The TryParse results are not checked. If the text does not parse, the out variable
			// receives the type's zero value instead of keeping the default set above.
			Enum.TryParse((await loadArticleKanjiSettingTask), out kanjiSetting);
			Enum.TryParse((await loadArticleFuriganaSettingTask), out furiganaSetting);
			Enum.TryParse((await loadArticleSpacesSettingTask), out spacesSetting);
			// NumberStyles.Number accepts a sign, thousands separators and a decimal point. So
			// "1,000" parses to 1000, while "1.5" fails for an int.
			int.TryParse((await loadSecondIntervalTask), NumberStyles.Number, CultureInfo.InvariantCulture, out secondInterval);
			double.TryParse((await loadEasyBonusFactorTask), NumberStyles.Number, CultureInfo.InvariantCulture, out easyBonusFactor);
			Enum.TryParse((await loadSrsKeyboardShortcutsTask), out srsKeyboardShortcutsSetting);

			this.ArticleKanjiSetting = kanjiSetting;
			this.ArticleFuriganaSetting = furiganaSetting;
			this.ArticleSpacesSetting = spacesSetting;
			this.SecondInterval = secondInterval.ToString(CultureInfo.InvariantCulture);
			this.EasyBonusFactor = easyBonusFactor.ToString("F1", CultureInfo.InvariantCulture);
			this.SrsKeyboardShortcutsSetting = srsKeyboardShortcutsSetting;

			this.ShouldShowArticleDisplayControls = true;
			this.ShouldShowArticleFeedbackControls = false;
		}
	}
}
