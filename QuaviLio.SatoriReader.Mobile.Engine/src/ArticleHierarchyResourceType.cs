/*
 * Enumerates four resource kinds: series and set artwork, and instance audio and content.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public enum ArticleHierarchyResourceType
    {
        SeriesArtwork,
        SetArtwork,
        InstanceAudio,
        InstanceContent
    }
}
