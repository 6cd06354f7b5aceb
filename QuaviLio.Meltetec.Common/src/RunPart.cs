using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Common base for run parts.
    /// </summary>
    [JsonConverter(typeof(RunPartCreationConverter))]
    public abstract class RunPart : ArticleTreeItem
    {
    }
}
