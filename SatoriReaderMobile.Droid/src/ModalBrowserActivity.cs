/*
 * Browser screen shown as a modal over the app: it reports IsModal as true to BrowserActivity and
 * pauses the inherited audio player whenever it closes through back press or task removal, before
 * the base class handles the close.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace SatoriReaderMobile.Droid
{
    /// <summary>
    /// NoHistory drops the activity from the back stack once the user leaves it, and orientation or
    /// size changes do not recreate it.
    /// </summary>
    [Activity(Label = "Satori Reader",
        Theme = "@style/MyTheme.Splash",
        MainLauncher = false,
        NoHistory = true,
        Icon = "@mipmap/ic_launcher",
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ModalBrowserActivity : BrowserActivity
    {
        public override bool IsModal => true;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void FinishAndRemoveTask()
        {
            PauseAudio();
            base.FinishAndRemoveTask();
        }

        [Obsolete("Need to update this to the new way of handling back events.")]
        public override void OnBackPressed()
        {
            PauseAudio();
            base.OnBackPressed();
        }

        void PauseAudio()
        {
            // Any exception from pausing is swallowed so that closing the screen still goes ahead.
            try
            {
                if (audio is not null)
                {
                    audio.Pause();
                }
            }
            catch
            {
            }
        }
    }
}
