/*
 * Declares two enums: one picks a full or compact display for an article set list item, and the
 * other names the app's pages, which JSON carries by name rather than by number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuaviLio.Meltetec.Common.Api.Models;

namespace QuaviLio.SatoriReader.Mobile
{
#pragma warning disable CS1591

    public enum ArticleSetListItemViewDisplayMode
    {
        Full,
        Compact
    }

    /// <summary>
    /// StringEnumConverter writes and reads these members by name, so renaming one changes the
    /// JSON, while reordering or appending members does not.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PageIdentifier
    {
        /// <summary>
        /// As the first member it has the value 0, which is what an unset PageIdentifier holds.
        /// </summary>
        Unspecified,
        About,
        Account,
        Article,
        Contributor,
        BrowserAdHocTesting,
        Dashboard,
        DeleteAccount,
        DeviceSettings,
        Diagnostics,
        Discussion,
        DiscussionExternal,
        DiscussionSpecial,
        ErrorInvalid,
        Logs,
        ModalWebContent,
        ModifySubscription,
        Preferences,
        PreferencesCustomKanji,
        ReleaseSchedule,
        Review,
        ReviewBrowse,
        ReviewSrs,
        Series,
        SeriesAudioPlayer,
        SeriesDetail,
        SignIn,
        SignInFacebook,
        SignInMagic,
        SignOut,
        SignUp,
        SignUpThankYou,
        Subscribe,
        Synchronize,
        VerifyEmailAddress,
        Welcome,
        InvalidPage,
        DeveloperDeleteRandomResources
    }

#pragma warning restore CS1591
}
