/*
 * Lists the two supported platforms and the facts the engine reads about the running device: its
 * build number, native audio player abilities, and system theme support.
 */
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public enum Platform
    {
        iOS,
        Android
    }

    public interface IEnvironment
    {
        string BuildNumber { get; }

        Platform Platform { get; }
        bool CanUseNativeAudioPlayer { get; }
        bool CanChangeAudioPlaybackSpeedWithNativeAudioPlayer { get; }

        bool SystemThemeIsAvailable { get; }
        string SystemThemeRequirementsMessage { get; }
        Theme SystemTheme { get; }
    }
}
