/*
 * Describes file access by storage type. Each operation comes as a pair: one overload takes a
 * SimpleFileManagerStorageType, and one leaves the choice to the implementation. Files are
 * addressed by a file name followed by a variable list of directory names, and GetLocalStoragePath
 * is the only synchronous member.
 */
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public enum SimpleFileManagerStorageType
    {
        Persistent,
        Clearable,
        Temp,
        Default
    }

    public interface ISimpleFileManager
    {
        string GetLocalStoragePath(SimpleFileManagerStorageType type);
        /// <summary>
        /// The file name comes before the params directory names because a params array must be the
        /// last parameter; the signature also allows passing no directory names.
        /// </summary>
        Task<string> GetPathAsync(string fileName, params string[] directoryNames);
        Task<string> GetPathAsync(SimpleFileManagerStorageType type, string fileName, params string[] directoryNames);

        Task<string> GetDirectoryPathAsync(params string[] directoryNames);
        Task<string> GetDirectoryPathAsync(SimpleFileManagerStorageType type, params string[] directoryNames);

        Task<string[]> GetFilesAsync(params string[] directoryNames);
        Task<string[]> GetFilesAsync(SimpleFileManagerStorageType type, params string[] directoryNames);

        /// <summary>
        /// For the same reason, the data argument comes ahead of the file name.
        /// </summary>
        Task WriteAllBytesAsync(byte[] data, string fileName, params string[] directoryNames);
        Task WriteAllBytesAsync(SimpleFileManagerStorageType type, byte[] data, string fileName, params string[] directoryNames);

        Task<byte[]> ReadAllBytesAsync(string fileName, params string[] directoryNames);
        Task<byte[]> ReadAllBytesAsync(SimpleFileManagerStorageType type, string fileName, params string[] directoryNames);

        /// <summary>
        /// Text-writing overloads put the text first, just as the byte overloads put their data
        /// first.
        /// </summary>
        Task WriteAllTextAsync(string text, string fileName, params string[] directoryNames);
        Task WriteAllTextAsync(SimpleFileManagerStorageType type, string text, string fileName, params string[] directoryNames);

        Task AppendTextAsync(string text, string fileName, params string[] directoryNames);
        Task AppendTextAsync(SimpleFileManagerStorageType type, string text, string fileName, params string[] directoryNames);

        Task<string> ReadAllTextAsync(string fileName, params string[] directoryNames);
        Task<string> ReadAllTextAsync(SimpleFileManagerStorageType type, string fileName, params string[] directoryNames);

        Task DeleteFileAsync(string fileName, params string[] directoryNames);
        Task DeleteFileAsync(SimpleFileManagerStorageType type, string fileName, params string[] directoryNames);

        /// <summary>
        /// Returns whether the named file exists under the given directories.
        /// </summary>
        Task<bool> FileExistsAsync(string fileName, params string[] directoryNames);
        Task<bool> FileExistsAsync(SimpleFileManagerStorageType type, string fileName, params string[] directoryNames);
    }
}
