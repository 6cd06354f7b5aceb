namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class _AudioPresenter : RazorBase
    {
        public override void Execute() {
            
            #line 1 "..\..\src\Razor\_AudioPresenter.cshtml"
   string  outermostDivID= GetNamedParameter<string> ("OutermostDivID");
   bool shouldShowDownloadLink = GetNamedParameter <bool>("ShouldShowDownloadLink");
   bool shouldShowAudioSpeedControls = GetNamedParameter <bool>("ShouldShowAudioSpeedControls");


#line default
#line hidden
WriteLiteral("\r\n");

WriteLiteral("\r\n<style>\r\n    .audio-presenter .play-pause-button.play { background-image: url(\'i" +
"mages/audio-player-play.png\'); }\r\n    .audio-presenter .play-pause-button.pau" +
"se { background-image: url(\'images/audio-player-pause.png\'); }\r\n    .audio-p" +
"resenter .speed-control-container {\r\n");

            
            #line 8 "..\..\src\Razor\_AudioPresenter.cshtml"
        if (!shouldShowAudioSpeedControls)
        {
    
#line default
#line hidden
WriteLiteral("            ");

WriteLiteral("display: none;");

WriteLiteral("\r\n");

            
            #line 10 "..\..\src\Razor\_AudioPresenter.cshtml"
        }
    
#line default
#line hidden
WriteLiteral("    }\r\n</style>\r\n\r\n<div");

WriteAttribute("id", " id=\"", "\"", new System.Tuple<string, object, bool>[] {System.Tuple.Create<string, object, bool>("", (object)(outermostDivID), false)});

WriteLiteral(" class=\"audio-presenter\"");

WriteLiteral(" title=\"Keyboard shortcuts\r\n  - Spacebar: Toggle playback.\r\n  - Left arrow: " +
"Skip three seconds back.\r\n  - Right arrow: Skip three seconds forward.\r\n\r\nTip: U" +
"se CTRL or ALT with left & right arrow to go directly to beginning of previous" +
" or next sentence.\r\n\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"play-pause-button play\"");

WriteLiteral(" title=\"Keyboard shortcut: Spacebar\"");

WriteLiteral("></div>\r\n    <div");

WriteLiteral(" class=\"speed-control-container\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"speed-control\"");

WriteLiteral(">\r\n            <div");

WriteLiteral(" class=\"indicator\"");

WriteLiteral(">\r\n                ");

WriteLiteral("\r\n                <div");

WriteLiteral(" class=\"bar off speed-indicator-5\"");

WriteLiteral("></div>\r\n                <div");

WriteLiteral(" class=\"bar off speed-indicator-4\"");

WriteLiteral("></div>\r\n                <div");

WriteLiteral(" class=\"bar on  speed-indicator-3\"");

WriteLiteral("></div>\r\n                <div");

WriteLiteral(" class=\"bar off speed-indicator-2\"");

WriteLiteral("></div>\r\n                <div");

WriteLiteral(" class=\"bar off speed-indicator-1\"");

WriteLiteral("></div>\r\n            </div>\r\n            <div");

WriteLiteral(" class=\"text\"");

WriteLiteral(">1.0x</div>\r\n        </div>\r\n    </div>\r\n    <div");

WriteLiteral(" class=\"timeline-container\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"timeline\"");

WriteLiteral("><div");

WriteLiteral(" class=\"playhead\"");

WriteLiteral("></div></div>\r\n    </div>\r\n");

            
            #line 42 "..\..\src\Razor\_AudioPresenter.cshtml"
    if (shouldShowDownloadLink) {
        
#line default
#line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"download-link\"");

WriteLiteral(" onclick=\"downloadAudio();\"");

WriteLiteral("><span");

WriteLiteral(" class=\"download-link-text\"");

WriteLiteral(">Audio</span></div> ");

            
            #line 43 "..\..\src\Razor\_AudioPresenter.cshtml"
    }
    
#line default
#line hidden
WriteLiteral("</div>\r\n\r\n");

WriteLiteral("\r\n<div");

WriteLiteral(" class=\"audio-presenter-spacer\"");

WriteLiteral("></div>");

        }
    }
}
