// Stand-in for Xamarin.Essentials' Connectivity: the network state comes from this machine's
// interfaces (System.Net.NetworkInformation).
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4,
    }

    public static class Connectivity
    {
        /// <summary>Internet when an interface other than loopback is up; Local with loopback only; else None.</summary>
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var up = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(i => i.OperationalStatus == OperationalStatus.Up || i.OperationalStatus == OperationalStatus.Unknown)
                    .ToList();
                if (up.Any(i => i.NetworkInterfaceType != NetworkInterfaceType.Loopback && i.OperationalStatus == OperationalStatus.Up))
                    return NetworkAccess.Internet;
                if (up.Any(i => i.NetworkInterfaceType == NetworkInterfaceType.Loopback))
                    return NetworkAccess.Local;
                return NetworkAccess.None;
            }
        }
    }
}
