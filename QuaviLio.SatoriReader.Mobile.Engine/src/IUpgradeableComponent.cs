/*
 * A named component that upgrades to an integer version code and reports whether it succeeded.
 */
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public interface IUpgradeableComponent
    {
        string ComponentName { get; }

        Task<bool> UpgradeToVersionCode(int code);
    }
}
