/*
 * Reports Android-specific runtime facts to the shared engine through IEnvironment: the installed
 * package's version name as the build number, the platform tag, and which features the running OS
 * level supports. The constructor reads the package version once, so BuildNumber and Platform stay
 * fixed for the object's life. The capability flags and SystemTheme are recomputed from the OS on
 * every read.
 */
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Meltetec.Common;

namespace SatoriReaderMobile.Droid
{
    public class AndroidEnvironment : IEnvironment
    {
        public AndroidEnvironment(Context context)
        {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'PackageManager.PackageInfoFlags.Of(long)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            // API 33 (Tiramisu) added the PackageInfoFlags overload, and older devices only have
            // the int-flags overload, so the SDK level picks which one to call, both with no
            // flags.
            var buildNumber = (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                ? context.PackageManager.GetPackageInfo(context.PackageName!, PackageManager.PackageInfoFlags.Of(0)).VersionName                
                : context.PackageManager.GetPackageInfo(context.PackageName!, 0).VersionName;
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'PackageManager.PackageInfoFlags.Of(long)' is unsupported on: 'ios', 'maccatalyst', 'tvos'


            BuildNumber = buildNumber!;
            Platform = Platform.Android;
        }

        public string BuildNumber { get; private set; }
        public Platform Platform { get; private set; }

        public bool CanUseNativeAudioPlayer => Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop;
        public bool CanChangeAudioPlaybackSpeedWithNativeAudioPlayer => Build.VERSION.SdkInt >= BuildVersionCodes.M; // Marshmallow (6.0)
        public bool SystemThemeIsAvailable => Build.VERSION.SdkInt >= BuildVersionCodes.Q;
        public string SystemThemeRequirementsMessage => "Requires Android 10 or higher.";

        public Theme SystemTheme
        {
            get
            {
                if (SystemThemeIsAvailable)
                {
                    // Masks UiMode down to its night bits. Any value other than NightNo or
                    // NightYes, such as undefined, falls through to Light, as do OS levels below
                    // Q.
                    int nightModeFlags = (int)(Android.App.Application.Context.Resources!.Configuration!.UiMode & UiMode.NightMask);
                    if (nightModeFlags == (int)UiMode.NightNo)
                    {
                        return Theme.Light;
                    }
                    else if (nightModeFlags == (int)UiMode.NightYes)
                    {
                        return Theme.Dark;
                    }

                    return Theme.Light;
                }

                return Theme.Light;
            }
        }
    }
}
