/*
 * Renders the audio player markup. It writes a style block, then primary controls with play/pause,
 * a speed indicator, a timeline and an optional download link. In multi-track mode it adds a
 * second row of track and skip buttons. The tooltip text and the presence of the second row both
 * depend on IsMultiTrackMode, and ShowAudioSpeedControls decides whether the speed control is
 * hidden through the inline CSS.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    public class _AudioControls : RazorBase
    {
        public override void Execute()
        {
            AudioControlsModel model = GetModel<AudioControlsModel>();

			string titleText = null;

			// The two tooltip texts differ only in their last line: multi-track mode describes
			// moving between episodes, and single-track mode describes moving between sentences.
			// The verbatim strings keep their line breaks, and those end up inside the title
			// attribute.
			if (model.IsMultiTrackMode)
			{
				titleText =
@"Keyboard shortcuts:
  - Spacebar: Toggle playback.
  - Left arrow: Skip three seconds back.
  - Right arrow: Skip three seconds forward.

   Use CTRL or ALT with left & right arrow to go to the previous or next episode.
";
			}
			else
			{
				titleText =
@"Keyboard shortcuts:
  - Spacebar: Toggle playback.
  - Left arrow: Skip three seconds back.
  - Right arrow: Skip three seconds forward.

   Tip: Use CTRL or ALT with left & right arrow to go directly to beginning of previous or next sentence.
";
			}

WriteLiteral("\r\n");

WriteLiteral("\r\n<style>\r\n    .audio-controls .primary-controls .play-pause-button.play { backg" +
"round-image: url(\'images/audio-player-play.png\'); }\r\n    .audio-controls .pr" +
"imary-controls .play-pause-button.pause { background-image: url(\'images/audio" +
"-player-pause.png\'); }\r\n    .audio-controls .primary-controls .speed-control" +
"-container {\r\n");


            // The declaration is written inside the already open speed-control-container rule;
            // that rule is closed below in either case.
            if (!model.ShowAudioSpeedControls)
            {

WriteLiteral("            ");

WriteLiteral("display: none;");

WriteLiteral("\r\n");


            }

WriteLiteral("    }\r\n</style>\r\n\r\n<div");

// OutermostDivID becomes the id of the outer element.
WriteAttribute("id", " id=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", model.OutermostDivID, false)
});

WriteLiteral(" class=\"audio-controls\"");

WriteAttribute("title", " title=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", titleText, false)
});

WriteLiteral(">\r\n\r\n    <div");

WriteLiteral(" class=\"primary-controls noselect\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"play-pause-button play\"");

WriteLiteral(" title=\"Keyboard shortcut: Spacebar\"");

WriteLiteral("></div>\r\n        <div");

WriteLiteral(" class=\"speed-control-container\"");

WriteLiteral(">\r\n            <div");

WriteLiteral(" class=\"speed-control\"");

WriteLiteral(">\r\n                <div");

WriteLiteral(" class=\"indicator\"");

WriteLiteral(">\r\n                    ");

// The speed indicator starts with five bars, only the third marked on, and the text 1.0x.
WriteLiteral("\r\n                    <div");

WriteLiteral(" class=\"bar off speed-indicator-5\"");

WriteLiteral("></div>\r\n                    <div");

WriteLiteral(" class=\"bar off speed-indicator-4\"");

WriteLiteral("></div>\r\n                    <div");

WriteLiteral(" class=\"bar on  speed-indicator-3\"");

WriteLiteral("></div>\r\n                    <div");

WriteLiteral(" class=\"bar off speed-indicator-2\"");

WriteLiteral("></div>\r\n                    <div");

WriteLiteral(" class=\"bar off speed-indicator-1\"");

WriteLiteral("></div>\r\n                </div>\r\n                <div");

WriteLiteral(" class=\"text\"");

WriteLiteral(">1.0x</div>\r\n            </div>\r\n        </div>\r\n        <div");

WriteLiteral(" class=\"timeline-container\"");

WriteLiteral(">\r\n            <div");

WriteLiteral(" class=\"timeline\"");

WriteLiteral("><div");

WriteLiteral(" class=\"playhead\"");

WriteLiteral("></div></div>\r\n        </div>\r\n");


        if (model.ShowDownloadLink)
        {

WriteLiteral(" <div");

WriteLiteral(" class=\"download-link\"");

// Clicking the download link calls a global downloadAudio function.
WriteLiteral(" onclick=\"downloadAudio();\"");

WriteLiteral("><span");

WriteLiteral(" class=\"download-link-text\"");

WriteLiteral(">Audio</span></div> ");


        }

WriteLiteral("    </div>\r\n\r\n");


        // The secondary row has its own play-pause button with the same play-pause-button and play
        // classes as the primary one.
        if (model.IsMultiTrackMode)
        {

WriteLiteral("        <div");

WriteLiteral(" class=\"secondary-controls noselect\"");

WriteLiteral(">\r\n            <div");

WriteLiteral(" class=\"secondary-button previous-track-button\"");

WriteLiteral(" title=\"Previous Episode | Keyboard shortcut: CTRL or ALT + left arrow\"");

WriteLiteral("></div>\r\n            <div");

WriteLiteral(" class=\"secondary-button skip-back-button\"");

WriteLiteral(" title=\"Skip Back | Keyboard shortcut: Left arrow\"");

WriteLiteral("></div>\r\n            <div");

WriteLiteral(" class=\"secondary-button play-pause-button play\"");

WriteLiteral(" title=\"Play/Pause | Keyboard shortcut: Spacebar\"");

WriteLiteral("></div>\r\n            <div");

WriteLiteral(" class=\"secondary-button skip-forward-button\"");

WriteLiteral(" title=\"Skip Forward | Keyboard shortcut: Right arrow\"");

WriteLiteral("></div>\r\n            <div");

WriteLiteral(" class=\"secondary-button next-track-button\"");

WriteLiteral(" title=\"Next Episode | Keyboard shortcut: CTRL or ALT + right arrow\"");

WriteLiteral("></div>\r\n        </div>\r\n");


        }

WriteLiteral("</div>\r\n\r\n");

// The spacer div is written after the controls container in every mode.
WriteLiteral("\r\n<div");

WriteLiteral(" class=\"audio-controls-spacer\"");

WriteLiteral("></div>");


        }
    }
}
