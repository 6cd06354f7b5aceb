/*
 * Holds the outcome type of a synchronization and the URLs that produced errors.
 */
using System;
using System.Collections.Generic;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
  public class ArticleHierarchySynchronizationResult
  {
    public ArticleHierarchySynchronizationResultType Type { get; set; }
    public List<string> ErrorUrls { get; set; }
    public ArticleHierarchySynchronizationResult()
    {
      // Starts as an empty list so callers can append failed URLs without a null check.
      ErrorUrls = new List<string>();
    }
  }
}
