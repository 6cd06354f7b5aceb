/*
 * Reports synchronization progress as a status message and a count of critical resources still
 * remaining.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine
{
  public class ArticleHierearchySynchronizationProgress
  {
    public string StatusMessage { get; set; }
    public int CriticalResourcesRemaining { get; set; }
    public ArticleHierearchySynchronizationProgress()
    {
    }
  }
}
