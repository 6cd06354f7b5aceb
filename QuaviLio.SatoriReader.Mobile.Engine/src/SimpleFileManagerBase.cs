/*
 * Implements file operations under a root directory that subclasses supply for each storage type.
 * Every path is built by starting at that root, joining each directory name in order and then the
 * file name; the overloads without a storage type forward to the default type. Reads, existence
 * checks and deletes act on the resolved path directly, while the write and append methods first
 * create the directory chain. The work is done with synchronous System.IO calls, and the tasks
 * only wrap their results.
 */
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
  public abstract class SimpleFileManagerBase : ISimpleFileManager
  {
    /// <summary>
    /// Subclasses map each storage type to the root directory that every path below starts from.
    /// </summary>
    abstract public string GetLocalStoragePath(SimpleFileManagerStorageType type);


    public SimpleFileManagerBase()
    { }


    public Task<string> GetDirectoryPathAsync(params string[] directoryNames)
    {
      return GetDirectoryPathAsync(SimpleFileManagerStorageType.Default, directoryNames);
    }

    public Task<string> GetDirectoryPathAsync(SimpleFileManagerStorageType type,params string[] directoryNames)
    {
      // Example: a root of /data with names "a" and "b" gives /data/a/b; with no names the root
      // itself is returned.
      string directoryPath = GetLocalStoragePath(type);
      foreach (string directoryName in directoryNames)
      {
        directoryPath = Path.Combine(directoryPath, directoryName);
      }
      return Task.FromResult(directoryPath);
    }

    public Task<string> GetPathAsync(string fileName, params string[] directoryNames)
    {
      return GetPathAsync(SimpleFileManagerStorageType.Default, fileName, directoryNames);
    }

    public Task<string> GetPathAsync(SimpleFileManagerStorageType type,string fileName, params string[] directoryNames)
    {
      // Repeats the directory joining of GetDirectoryPathAsync, then adds the file name last.
      string directoryPath = GetLocalStoragePath(type);
      foreach (string directoryName in directoryNames)
      {
        directoryPath = Path.Combine(directoryPath, directoryName);
      }
      string filePath = Path.Combine(directoryPath, fileName);
      return Task.FromResult(filePath);
    }

    public Task<string[]> GetFilesAsync(params string[] directoryNames)
    {
      return GetFilesAsync(SimpleFileManagerStorageType.Default, directoryNames);
    }

    public async Task<string[]> GetFilesAsync(SimpleFileManagerStorageType type, params string[] directoryNames)
    {
      // An empty file name makes Path.Combine return just the directory path; a missing directory
      // yields an empty array instead of an exception.
      string directoryPath = await GetPathAsync(type, "", directoryNames);
      return Directory.Exists(directoryPath) ? Directory.GetFiles(directoryPath) : new string[] { };
    }

    public Task DeleteFileAsync(string fileName, params string[] directoryNames)
    {
      return DeleteFileAsync(SimpleFileManagerStorageType.Default, fileName, directoryNames);
    }

    public async Task DeleteFileAsync(SimpleFileManagerStorageType type, string fileName, params string[] directoryNames)
    {
      string path = await GetPathAsync(type, fileName, directoryNames);
      // File.Delete returns quietly when the file itself is absent.
      File.Delete(path);
    }

    public Task<bool> FileExistsAsync(string fileName, params string[] directoryNames)
    {
      return FileExistsAsync(SimpleFileManagerStorageType.Default, fileName, directoryNames);
    }

    public async Task<bool> FileExistsAsync(SimpleFileManagerStorageType type, string fileName, params string[] directoryNames)
    {
      string path = await GetPathAsync(type, fileName, directoryNames);
      // Returns false rather than throwing when the file or its directory is missing.
      return File.Exists(path);
    }

    public Task<byte[]> ReadAllBytesAsync(string fileName, params string[] directoryNames)
    {
      return ReadAllBytesAsync(SimpleFileManagerStorageType.Default, fileName, directoryNames);
    }

    public async Task<byte[]> ReadAllBytesAsync(SimpleFileManagerStorageType type, string fileName, params string[] directoryNames)
    {
      string path = await GetPathAsync(type, fileName, directoryNames);
      // Reading throws when the file is missing; the logger checks FileExistsAsync before reading
      // for this reason.
      return File.ReadAllBytes(path);
    }

    public Task<string> ReadAllTextAsync(string fileName, params string[] directoryNames)
    {
      return ReadAllTextAsync(SimpleFileManagerStorageType.Default, fileName, directoryNames);
    }

    public async Task<string> ReadAllTextAsync(SimpleFileManagerStorageType type, string fileName, params string[] directoryNames)
    {
      string path = await GetPathAsync(type, fileName, directoryNames);
      return File.ReadAllText(path);
    }

    public Task WriteAllBytesAsync(byte[] data, string fileName, params string[] directoryNames)
    {
      return WriteAllBytesAsync(SimpleFileManagerStorageType.Default, data, fileName, directoryNames);
    }

    public async Task WriteAllBytesAsync(SimpleFileManagerStorageType type, byte[] data, string fileName, params string[] directoryNames)
    {
      // The directory chain is created first because File.WriteAllBytes does not create missing
      // folders; CreateDirectory builds every missing level in one call.
      string directoryPath = await GetDirectoryPathAsync(type, directoryNames);
      if (!Directory.Exists(directoryPath))
        Directory.CreateDirectory(directoryPath);

      string path = await GetPathAsync(type, fileName, directoryNames);
      File.WriteAllBytes(path, data);
    }

    public Task WriteAllTextAsync(string text, string fileName, params string[] directoryNames)
    {
      return WriteAllTextAsync(SimpleFileManagerStorageType.Default, text, fileName, directoryNames);
    }

    public async Task WriteAllTextAsync(SimpleFileManagerStorageType type, string text, string fileName, params string[] directoryNames)
    {
      string directoryPath = await GetDirectoryPathAsync(type, directoryNames);
      if (!Directory.Exists(directoryPath))
        Directory.CreateDirectory(directoryPath);

      string path = await GetPathAsync(type, fileName, directoryNames);
      // Replaces any existing content of the file with the text encoded as UTF-8.
      File.WriteAllText(path, text, Encoding.UTF8);
    }

    public async Task AppendTextAsync(string text, string fileName, params string[] directoryNames)
    {
      await AppendTextAsync(SimpleFileManagerStorageType.Default, text, fileName, directoryNames);
    }

    public async Task AppendTextAsync(SimpleFileManagerStorageType type, string text, string fileName, params string[] directoryNames)
    {
      string directoryPath = await GetDirectoryPathAsync(type, directoryNames);
      if (!Directory.Exists(directoryPath))
        Directory.CreateDirectory(directoryPath);

      string path = await GetPathAsync(type, fileName, directoryNames);
      // Creates the file when absent and adds the UTF-8 text at its end, which is how each log
      // entry accumulates.
      File.AppendAllText(path, text, Encoding.UTF8);
    }
  }
}
