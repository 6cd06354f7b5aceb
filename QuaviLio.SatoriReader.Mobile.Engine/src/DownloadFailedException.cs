/*
 * An exception for a failed download that keeps the failing URL alongside the message and
 * underlying cause.
 */
using System;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
  public class DownloadFailedException : Exception
  {
    public string FailedUrl { get; private set; }
    public DownloadFailedException(string message, string url, Exception innerException) : base(message, innerException)
    {
      FailedUrl = url;
    }
  }
}
