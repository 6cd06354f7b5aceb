/*
 * The header that marks a web resource's version: ETag, MD5, last-modified, or none.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
    public enum WebResourceVersionHeaderType
    {
        ETag,
        MD5,
        LastModified,
        None
    }
}
