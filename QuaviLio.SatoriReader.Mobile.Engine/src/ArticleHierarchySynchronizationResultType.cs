/*
 * Four possible outcomes of a synchronization: updated, unchanged, or one of two error kinds.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public enum ArticleHierarchySynchronizationResultType
    {
        Updated,
        Unchanged,
        NoNetworkError,
        OtherError
    }
}
