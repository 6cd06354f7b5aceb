/*
 * Pulls known kanji from NativShark using the user's saved API key and mastery level filter, then
 * merges them into the custom known kanji in user settings. The service request and the read of
 * the stored custom kanji start together. After merging, the new custom string and the import time
 * are written concurrently. ImportIfElapsed gates ImportAsync on the stored import time and hands
 * over the preferences it already read.
 */
using QuaviLio.SatoriReader.Mobile.Engine.DataStore;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Import.NativSharkApiV1;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine.Import
{
    public class NativSharkImporter
    {
        /// <summary>
        /// Created in the constructor and reused for each import.
        /// </summary>
        NativSharkApiV1Importer importer;

        public NativSharkImporter()
        {
            this.importer = new NativSharkApiV1Importer();
        }

        public async Task<NativSharkImportResult> ImportAsync(string userID, SatoriReaderDataStore datastore)
        {
            Dictionary<string, string> preferences = await datastore.UserSettings.GetUserPreferencesAsync(userID);
            return await ImportAsync(userID, preferences, datastore);
        }

        public async Task<NativSharkImportResult> ImportAsync(string userID, Dictionary<string, string> preferences, SatoriReaderDataStore datastore)
        {
            if (userID == null)
            {
                throw new ArgumentNullException("You must specify a user ID.");
            }

            // No API key means no request and no writes; Retrieved is false and the time is
            // MinValue.
            if (!preferences.ContainsKey(Constants.Preferences.NATIVSHARK_PUBLIC_API_KEY))
            {
                return new NativSharkImportResult(false, null, null, DateTimeOffset.MinValue);
            }

            var nativSharkPublicAPIKey = preferences[Constants.Preferences.NATIVSHARK_PUBLIC_API_KEY];
            // A missing filter key throws KeyNotFoundException, and a non-numeric value makes
            // Int32.Parse throw FormatException.
            var masteryLevelString = preferences[Constants.Preferences.NATIVSHARK_MASTERY_LEVEL_FILTER];

            // Get the nativSharkknown
            Task<string> apiTask = importer.GetKnownKanjiAsync(nativSharkPublicAPIKey, Int32.Parse(masteryLevelString));
            // Begun before the API result is awaited, so both run at once.
            Task<string> performInParallel = datastore.UserSettings.GetCustomKnownKanjiAsync(userID);
            var nativSharkKnown = await apiTask;

            // Any code placed here will run in parallel with any awaited Tasks above until those are complete.
            var otherKnown = await performInParallel;

            // Get the mergedknown
            var uniqueKanji = KanjiUtilities.GetUniqueKanji(otherKnown + nativSharkKnown);
            // string.Join with a null separator concatenates the unique kanji directly.
            var uniqueKanjiString = string.Join(null, uniqueKanji);

            // Taken in UTC and written in round-trip "o" form so ImportIfElapsed can read it back
            // with TryParse.
            DateTimeOffset lastImported = DateTimeOffset.UtcNow;

            // Update the user settings
            await Task.WhenAll(
                datastore.UserSettings.SetCustomKnownKanjiAsync(userID, uniqueKanjiString),
                datastore.UserSettings.SetUserPreferenceAsync(userID, Constants.Preferences.NATIVSHARK_WHEN_LAST_IMPORTED, lastImported.ToString("o"))
                );

            // Return
            return new NativSharkImportResult(true, nativSharkKnown, uniqueKanjiString, lastImported);
        }

        public async Task<NativSharkImportResult> ImportIfElapsed(string userID, SatoriReaderDataStore datastore)
        {

            if (userID == null) { throw new ArgumentNullException("You must specified a user ID."); }

            Dictionary<string, string> preferences = await datastore.UserSettings.GetUserPreferencesAsync(userID);

            // This stays MinValue when the key is missing, and TryParse resets it to MinValue when
            // the text cannot be parsed, so either case counts as due.
            DateTimeOffset nativSharklast = DateTimeOffset.MinValue;
            if (preferences.ContainsKey(Constants.Preferences.NATIVSHARK_WHEN_LAST_IMPORTED))
            {
                DateTimeOffset.TryParse(preferences[Constants.Preferences.NATIVSHARK_WHEN_LAST_IMPORTED], out nativSharklast);
            }

            // The comparison is strict. With a 24-hour interval, an import 23 hours ago returns
            // the stored time without importing, while one 25 hours ago imports.
            if (nativSharklast + TimeSpan.FromHours(Constants.Defaults.KANJI_IMPORT_INTERVAL_HOURS) < DateTimeOffset.UtcNow)
            {
                return await ImportAsync(userID, preferences, datastore);
            }

            // Return
            return new NativSharkImportResult(false, null, null, nativSharklast);
        }
    }
}
