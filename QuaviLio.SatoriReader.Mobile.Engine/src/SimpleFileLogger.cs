/*
 * Writes timestamped, component-tagged entries to a single text file in the log directory through
 * an injected file manager. Info and error calls both go through one private method, which formats
 * the message, adds exception and inner-exception details when present, and appends the entry to
 * the file while swallowing write failures. ReadAllText returns the whole file, or an empty string
 * when the file does not exist. TrimAsync keeps the file bounded by rewriting it with only its
 * tail.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
  public class SimpleFileLogger : ILogger
  {
    static readonly string LOG_FILE_NAME = "log.txt";
    ISimpleFileManager fileManager;

    public readonly string COMPONENT_NAME = "Logger";
    /// <summary>
    /// Trimming starts above this many characters (524,288) and keeps half that number, 262,144.
    /// </summary>
    public readonly int MAX_LENGTH_CHARACTERS = 1024 * 1024 / 2; // 1/2 MB

    public SimpleFileLogger(ISimpleFileManager fileManager)
    {
      this.fileManager = fileManager;
    }

    public async Task LogInfoAsync(string componentName, string messageFormat, params object[] messageArgs)
    {
      await LogAsync(null, componentName, messageFormat, messageArgs);
    }

    public async Task LogErrorAsync(Exception e, string componentName, string messageFormat, params object[] messageArgs)
    {
      await LogAsync(e, componentName, messageFormat, messageArgs);
    }

    public async Task<string> ReadAllText()
    {
      if (!await fileManager.FileExistsAsync(LOG_FILE_NAME, Constants.Directories.LOG_DIRECTORY_NAME))
        return "";

      return await fileManager.ReadAllTextAsync(LOG_FILE_NAME, Constants.Directories.LOG_DIRECTORY_NAME);
    }

    public async Task ClearAsync()
    {
      await fileManager.DeleteFileAsync(LOG_FILE_NAME, Constants.Directories.LOG_DIRECTORY_NAME);
    }

    public async Task TrimAsync()
    {
      var logText = await ReadAllText();

      if (logText != null && logText.Length > MAX_LENGTH_CHARACTERS)
      {
        // Keeps the last MAX_LENGTH_CHARACTERS / 2 characters, so a 600,000-character log becomes
        // a trim marker line followed by its final 262,144 characters; the cut can fall in the
        // middle of an entry.
        var newContents = logText.Substring(logText.Length - MAX_LENGTH_CHARACTERS / 2);
        logText = $"[Trimmed on {DateTimeOffset.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}]\n\n";
        logText += newContents;
        await WriteAllText(logText);
      }
    }

    async Task LogAsync(Exception exception, string componentName, string messageFormat, params object[] messageArgs)
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append($"[{DateTimeOffset.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}] ");
      // Pads the component name to 30 characters so messages line up in one column; a null
      // component name throws here, outside either catch.
      stringBuilder.Append(componentName.PadRight(30));

      string messageFormattedString = "";

      try
      {
        // A format string that does not match its arguments falls back to the raw format text, so
        // a bad placeholder does not stop the entry from being written.
        messageFormattedString = string.Format(messageFormat, messageArgs);
      }
      catch
      {
        messageFormattedString = "Unexpectedly could not format message: " + messageFormat;
      }

      stringBuilder.Append(messageFormattedString);

      if (exception != null)
      {
        stringBuilder.AppendLine();
        stringBuilder.AppendLine();
        stringBuilder.AppendLine(exception.Message);
        stringBuilder.AppendLine(exception.StackTrace);

        if (exception.InnerException != null)
        {
          stringBuilder.AppendLine(exception.InnerException.Message);
          stringBuilder.AppendLine(exception.InnerException.StackTrace);
        }

        stringBuilder.AppendLine();
      }

      stringBuilder.AppendLine();


      try
      {
        // Write failures are swallowed so a logging problem never reaches the caller.
        await fileManager.AppendTextAsync(stringBuilder.ToString(), LOG_FILE_NAME, Constants.Directories.LOG_DIRECTORY_NAME);
      }
      catch { }
    }

    async Task WriteAllText(string text)
    {
      try
      {
        await fileManager.WriteAllTextAsync(text, LOG_FILE_NAME, Constants.Directories.LOG_DIRECTORY_NAME);
      }
      catch { }
    }
  }
}
