// Stand-in for Xamarin.Essentials' Platform: the app's activity hands itself over at start.
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// On a device Essentials keeps the activity for the members that need one; the member the
        /// app calls here (Connectivity) reads this machine's interfaces and needs none.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}
