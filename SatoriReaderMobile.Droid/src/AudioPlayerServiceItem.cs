/*
 * Groups one track's audio source, artwork and titles with its instance code and index for the
 * audio player service.
 */
using Android.Graphics;

namespace SatoriReaderMobile.Droid;

public class AudioPlayerServiceItem
{
    public string InstanceCode { get; set; }
    public int TrackIndex { get; set; }
    public string? AudioUri { get; set; }
    public string? ArtworkUri { get; set; }
    public Bitmap? ArtworkImage { get; set; }
    public string? SeriesTitle { get; set; }
    public string? EpisodeTitle { get; set; }
}
