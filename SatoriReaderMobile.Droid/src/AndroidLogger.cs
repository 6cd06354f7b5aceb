/*
 * Builds the Android logger through an async factory, since the constructor is private: it trims
 * the log through the base class before writing, then records a startup line with platform, OS
 * release and the given build number.
 */
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;

#nullable disable warnings

namespace SatoriReaderMobile.Droid
{
    public class AndroidLogger : SimpleFileLogger
    {
        private AndroidLogger(ISimpleFileManager fileManager) : base(fileManager)
        {
        }

        public static new async Task<SimpleFileLogger> CreateAsync(ISimpleFileManager fileManager, string buildNumber)
        {
            var platform = "Android";
            var osVersion = Android.OS.Build.VERSION.Release;

            var logger = new AndroidLogger(fileManager);
            await logger.TrimAsync();

            await logger.LogInfoAsync(logger.COMPONENT_NAME, "Logger starting up. Platform: {0}, OS Version: {1}, Satori Reader Build: {2}", platform, osVersion, buildNumber);

            return logger;
        }
    }
}
