/*
 * Carries the options for rendering audio controls: the ID of the outermost div, and whether to
 * show a download link, speed controls and multi-track mode, all set by the constructor.
 */
namespace QuaviLio.SatoriReader.Mobile
{
    public class AudioControlsModel
    {
        public string OutermostDivID { get; set; }
        public bool ShowDownloadLink { get; set; }
        public bool ShowAudioSpeedControls { get; set; }
        public bool IsMultiTrackMode { get; set; }

        public AudioControlsModel(string outermostDivID, bool showDownloadLink, bool showAudioSpeedControls, bool multiTrackMode)
        {
            this.OutermostDivID = outermostDivID;
            this.ShowDownloadLink = showDownloadLink;
            this.ShowAudioSpeedControls = showAudioSpeedControls;
            this.IsMultiTrackMode = multiTrackMode;
        }
    }
}
