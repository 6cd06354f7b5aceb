/*
 * Pulls known kanji from the WaniKani version 2 API using the personal access token and SRS level
 * filter in the user's preferences. It merges them into the stored custom known kanji and writes
 * back both the merged string and the import time. The API call finishes before the stored custom
 * kanji are read. ImportIfElapsed decides from the stored time whether an import is due and passes
 * its preferences along.
 */
using QuaviLio.SatoriReader.Mobile.Engine.DataStore;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Import.WaniKaniApiV2;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine.Import
{
    public class WaniKaniImporter
    {
        /// <summary>
        /// Created in the constructor and reused by every import.
        /// </summary>
        WaniKaniApiV2Importer importerV2;

        public WaniKaniImporter()
        {
            this.importerV2 = new WaniKaniApiV2Importer();
        }

        public async Task<WaniKaniImportResult> ImportAsync(string userID, SatoriReaderDataStore datastore)
        {
            Dictionary<string, string> preferences = await datastore.UserSettings.GetUserPreferencesAsync(userID);
            return await ImportAsync(userID, preferences, datastore);
        }

        public async Task<WaniKaniImportResult> ImportAsync(string userID, Dictionary<string, string> preferences, SatoriReaderDataStore datastore)
        {
            if (userID == null)
            {
                throw new ArgumentNullException("You must specify a user ID.");
            }

            // Only ever holds the fetched value, because the else branch returns before it could
            // stay empty.
            string waniKaniKnown = "";

            // API V2
            if (preferences.ContainsKey(Constants.Preferences.WANI_KANI_PERSONAL_ACCESS_TOKEN_API_V2))
            {
                var waniKaniPersonalAccessTokenApiV2 = preferences[Constants.Preferences.WANI_KANI_PERSONAL_ACCESS_TOKEN_API_V2];
                // This is read with the indexer, so a missing SRS filter key throws
                // KeyNotFoundException, and a non-numeric value makes Int32.Parse throw.
                var apiSRSLevelFilter = preferences[Constants.Preferences.WANI_KANI_SRS_LEVEL_FILTER];
                waniKaniKnown = await importerV2.GetKnownKanjiAsync(waniKaniPersonalAccessTokenApiV2, Int32.Parse(apiSRSLevelFilter));
            }
            else
            {
                return new WaniKaniImportResult(false, null, null, DateTimeOffset.MinValue);
            }


            var otherKnown = await datastore.UserSettings.GetCustomKnownKanjiAsync(userID);

            // Get the mergedknown
            var uniqueKanji = KanjiUtilities.GetUniqueKanji(otherKnown + waniKaniKnown);
            // A null separator joins the kanji with no characters between them.
            var uniqueKanjiString = string.Join(null, uniqueKanji);

            DateTimeOffset lastImported = DateTimeOffset.UtcNow;

            // Update the user settings
            await Task.WhenAll(
                datastore.UserSettings.SetCustomKnownKanjiAsync(userID, uniqueKanjiString),
                datastore.UserSettings.SetUserPreferenceAsync(userID, Constants.Preferences.WANI_KANI_WHEN_LAST_IMPORTED, lastImported.ToString("o"))
                );

            // Also records the time in the caller's dictionary, using the default ToString format
            // rather than the round-trip form saved above. On the ImportIfElapsed path, this is
            // the dictionary that method just loaded.
            preferences[Constants.Preferences.WANI_KANI_WHEN_LAST_IMPORTED] = lastImported.ToString();

            // Return
            return new WaniKaniImportResult(true, waniKaniKnown, uniqueKanjiString, lastImported);
        }

        public async Task<WaniKaniImportResult> ImportIfElapsed(string userID, SatoriReaderDataStore datastore)
        {

            if (userID == null) { throw new ArgumentNullException("You must specified a user ID."); }

            Dictionary<string, string> preferences = await datastore.UserSettings.GetUserPreferencesAsync(userID);

            // Left at MinValue when the key is absent or TryParse fails, which makes an import
            // due.
            DateTimeOffset waniKanilast = DateTimeOffset.MinValue;
            if (preferences.ContainsKey(Constants.Preferences.WANI_KANI_WHEN_LAST_IMPORTED))
            {
                DateTimeOffset.TryParse(preferences[Constants.Preferences.WANI_KANI_WHEN_LAST_IMPORTED], out waniKanilast);
            }

            // With a 24-hour interval, 25 hours since the last import triggers an import, while 23
            // hours returns the stored time with Retrieved false.
            if (waniKanilast + TimeSpan.FromHours(Constants.Defaults.KANJI_IMPORT_INTERVAL_HOURS) < DateTimeOffset.UtcNow)
            {
                return await ImportAsync(userID, preferences, datastore);
            }

            // Return
            return new WaniKaniImportResult(false, null, null, waniKanilast);
        }
    }
}
