/*
 * Reads and writes string values by string key, both asynchronously.
 */
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public interface IKeyValueDataStore
    {
        Task<string> GetValueAsync(string key);
        Task SetValueAsync(string key, string value);
    }
}
