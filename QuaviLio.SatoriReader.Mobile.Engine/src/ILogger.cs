/*
 * Writes info and error entries tagged with a component name and a format with arguments. It can
 * also read back all logged text and clear it.
 */
using System;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public interface ILogger
    {
        Task LogInfoAsync(string componentName, string messageFormat, params object[] messageArgs);
        Task LogErrorAsync(Exception e, string componentName, string messageFormat, params object[] messageArgs);

        Task<string> ReadAllText();

        Task ClearAsync();
    }
}
