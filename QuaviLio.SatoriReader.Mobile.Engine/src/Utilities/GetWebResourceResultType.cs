/*
 * Four outcomes of fetching a web resource: OK, unchanged, missing, or error.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
    public enum GetWebResourceResultType
    {
        OK,
        Unchanged,
        DoesNotExist,
        Error
    }
}
