namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    
    #line 1 ".\SeriesAudioPlayer.cshtml"
    using QuaviLio.Meltetec.Common;
    
    #line default
    #line hidden
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.2.0.177")]
    public class SeriesAudioPlayer : RazorBase
    {
#line hidden
        public override void Execute()
        {
            
            #line 4 ".\SeriesAudioPlayer.cshtml"
           
    SeriesAudioPlayerPageViewModel model = this.GetModel<SeriesAudioPlayerPageViewModel>();
    UserSession session = model.Session;
    
            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n<style");

WriteLiteral(" type=\"text/css\"");

WriteLiteral(">\r\n    /*\r\n    ");

WriteLiteral("\r\n    */\r\n    .audio-controls .secondary-controls .play-pause-button.play      " +
"     { background-image: url(\'images/audio-player-play.png\'); }\r\n    .audio-cont" +
"rols .secondary-controls .play-pause-button.pause          { background-image: u" +
"rl(\'images/audio-player-pause.png\'); }\r\n    .audio-controls .secondary-controls" +
" .skip-forward-button              { background-image: url(\'images/audio-player" +
"-skip-forward.png\'); }\r\n    .audio-controls .secondary-controls .skip-back-butt" +
"on                 { background-image: url(\'images/audio-player-skip-back.png\')" +
"; }\r\n    .audio-controls .secondary-controls .previous-track-button            " +
" { background-image: url(\'images/audio-player-previous.png\'); }\r\n    .audio-c" +
"ontrols .secondary-controls .next-track-button                { background-imag" +
"e: url(\'images/audio-player-next.png\'); }\r\n    .series-audio-presenter .track " +
".track-other .go-to-episode-icon       { background-image: url(\'images/new-wind" +
"ow-dark-gray.png\'); }\r\n    .series-audio-presenter .track .track-other .go-to-e" +
"pisode-icon:hover { background-image: url(\'images/new-window-orange.png\'); }\r\n  " +
"  \r\n    body.theme-dark .series-audio-presenter .track .track-other .go-to-epi" +
"sode-icon       { background-image: url(\'images/new-window-white.png\'); }\r\n    " +
"body.theme-dark .series-audio-presenter .track .track-other .go-to-episode-icon" +
":hover { background-image: url(\'images/new-window-orange.png\'); }\r\n\r\n</style>\r" +
"\n<script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(">\r\n\r\n    function init() {\r\n\r\n        // Audio player\r\n        var logger = ");

            
            #line 63 ".\SeriesAudioPlayer.cshtml"
                RenderPartial(new _MobileLogger(), model);

            
            #line default
            #line hidden
WriteLiteral(";\r\n        var audioElement = document.getElementById(\"audio-player\");\r\n       " +
" var player = new NativeAudioPlayer(logger);\r\n        var controls = new AudioCo" +
"ntrolsPresenter(player, \"audio-controls\");\r\n        var trackElementIdPrefix =" +
" \"series-audio-player-track-\";\r\n        var urlHelper = new MobileUrlHelper();" +
"\r\n        urlHelper.registerSubscribeNowUrl(\"");

            
            #line 69 ".\SeriesAudioPlayer.cshtml"
                                      Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Subscribe));

            
            #line default
            #line hidden
WriteLiteral("\");\r\n\r\n        // N.B. We do *not* need to dynamically stick/unstick the audio" +
" controls on mobile because there is no page footer.\r\n        //      We permane" +
"ntly stick them (more in mobile-common.css).\r\n        //var sticky = new Sticky" +
"Element(\"audio-controls-container\", \"audio-controls-reference\", false);\r\n\r\n   " +
"     var tracksObj = ");

            
            #line 76 ".\SeriesAudioPlayer.cshtml"
                    WriteLiteral(model.AudioPlayerTracksJson);

            
            #line default
            #line hidden
WriteLiteral("\r\n        var tracks = AudioPlayerTrack.reviveMany(tracksObj);\r\n\r\n        var" +
" presenter = new SeriesAudioPresenter(player, controls, tracks, trackElementId" +
"Prefix, urlHelper);\r\n        var automaticallyStartAudio = ");

            
            #line 80 ".\SeriesAudioPlayer.cshtml"
                                   if (model.ShouldAutomaticallyStartAudio)
                                   {
WriteLiteral(" ");
WriteLiteral("true");
WriteLiteral(" ");
                                   }
                                   else
                                   {
WriteLiteral(" ");
WriteLiteral("false");
WriteLiteral(" ");
                                   }

            
            #line default
            #line hidden
WriteLiteral(";\r\n        presenter.init(");

            
            #line 81 ".\SeriesAudioPlayer.cshtml"
                 Write(model.InitialTrackIndex);

            
            #line default
            #line hidden
WriteLiteral(", automaticallyStartAudio);\r\n    }\r\n\r\n</script>\r\n\r\n<div");

WriteLiteral(" class=\"main\"");

WriteLiteral(">\r\n    \r\n    <div");

WriteLiteral(" class=\"series-detail-header small\"");

WriteAttribute("style", " style=\"", "\"", new System.Tuple<string, object, bool>("", "background-image:url(\'", true), new System.Tuple<string, object, bool>("", HtmlRenderHelpers.GetFullExternalImagePath(model.Series.ImageName2x1), false), new System.Tuple<string, object, bool>("", "\');", true));

WriteLiteral("></div>\r\n    <div");

WriteLiteral(" class=\"series-detail-header medium\"");

WriteAttribute("style", " style=\"", "\"", new System.Tuple<string, object, bool>("", "background-image:url(\'", true), new System.Tuple<string, object, bool>("", HtmlRenderHelpers.GetFullExternalImagePath(model.Series.ImageName4x1), false), new System.Tuple<string, object, bool>("", "\');", true));

WriteLiteral("></div>\r\n    <div");

WriteLiteral(" class=\"series-detail-header large\"");

WriteAttribute("style", " style=\"", "\"", new System.Tuple<string, object, bool>("", "background-image:url(\'", true), new System.Tuple<string, object, bool>("", HtmlRenderHelpers.GetFullExternalImagePath(model.Series.ImageName6x1), false), new System.Tuple<string, object, bool>("", "\');", true));

WriteLiteral("></div>\r\n\r\n    <div");

WriteLiteral(" class=\"content-safe\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"content-no-control-panel series-audio-presenter\"");

WriteLiteral(">\r\n\r\n            <div");

WriteLiteral(" id=\"episode-list\"");

WriteLiteral(" class=\"tracks\"");

WriteLiteral(">\r\n");

            
            #line 95 ".\SeriesAudioPlayer.cshtml"
                  
                int index = -1;

            
            #line default
            #line hidden
WriteLiteral("\r\n");

            
            #line 98 ".\SeriesAudioPlayer.cshtml"
                

            
            #line default
            #line hidden

            
            #line 98 ".\SeriesAudioPlayer.cshtml"
                 foreach (var track in model.AudioPlayerTracks)
                {
                    index++;
                
            
            #line default
            #line hidden
WriteLiteral("                    <div");

WriteLiteral(" class=\"track\"");

WriteAttribute("id", " id=\"", "\"", new System.Tuple<string, object, bool>("", "series-audio-player-track-", true), new System.Tuple<string, object, bool>("", index, false));

WriteLiteral(">\r\n                        <div");

WriteLiteral(" class=\"track-image\"");

WriteLiteral(">\r\n");

            
            #line 102 ".\SeriesAudioPlayer.cshtml"

            
            #line default
            #line hidden

            
            #line 102 ".\SeriesAudioPlayer.cshtml"
RenderPartial(new _LazyArticleSetImage(), new LazyArticleSetImageViewModel(track.ArticleSetCode, track.ImageName, track.ImageIsAvailableLocally, ""));

            
            #line default
            #line hidden

            
            #line 102 ".\SeriesAudioPlayer.cshtml"
                                                                                                                                                        
            
            #line default
            #line hidden
WriteLiteral("</div>\r\n                        <div");

WriteLiteral(" class=\"track-info\"");

WriteLiteral(">\r\n                            <div");

WriteLiteral(" class=\"episode-number\"");

WriteLiteral(">");

            
            #line 105 ".\SeriesAudioPlayer.cshtml"
                                                                        if (track.EpisodeNumber > 0)
                                                                        {

            
            #line default
            #line hidden
WriteLiteral("Episode ");

            
            #line 106 ".\SeriesAudioPlayer.cshtml"
                                                                                               Write(track.EpisodeNumber);

            
            #line default
            #line hidden

            
            #line 106 ".\SeriesAudioPlayer.cshtml"
                                                                                                                        }

            
            #line default
            #line hidden
WriteLiteral("</div>\r\n                            <div");

WriteLiteral(" class=\"title\"");

WriteLiteral(">");

            
            #line 107 ".\SeriesAudioPlayer.cshtml"
                                                RenderFormattedHtml(track.Title);

            
            #line default
            #line hidden
WriteLiteral("</div>\r\n                            <div");

WriteLiteral(" class=\"edition\"");

WriteLiteral(">");

            
            #line 108 ".\SeriesAudioPlayer.cshtml"
                                               Write(track.Edition);

            
            #line default
            #line hidden
WriteLiteral(" <span");

WriteLiteral(" class=\"loading-indicator\"");

WriteLiteral(">Loading...</span></div>\r\n                        </div>\r\n                    " +
"    <div");

WriteLiteral(" class=\"track-other\"");

WriteLiteral(">\r\n");

            
            #line 111 ".\SeriesAudioPlayer.cshtml"
                             if (!track.IsAccessibleForCurrentUser)
                            {

            
            #line default
            #line hidden
WriteLiteral("                                <div");

WriteLiteral(" class=\"badge pro\"");

WriteLiteral(" title=\"This episode is available to subscribers.\"");

WriteLiteral(">Pro</div>\r\n");

            
            #line 113 ".\SeriesAudioPlayer.cshtml"
                            }
                            else
                            {

            
            #line default
            #line hidden
WriteLiteral("                                <a");

WriteLiteral(" class=\"go-to-episode-icon\"");

WriteLiteral(" title=\"Go to episode page\"");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, PageParameters.ARTICLE_INSTANCE_CODE, track.ArticleInstanceCode), false));

WriteLiteral("></a>\r\n");

            
            #line 116 ".\SeriesAudioPlayer.cshtml"
                            }

            
            #line default
            #line hidden
WriteLiteral("                        </div>\r\n                    </div>\r\n");

            
            #line 119 ".\SeriesAudioPlayer.cshtml"
                }

            
            #line default
            #line hidden
WriteLiteral("\r\n                <!-- <div style=\"display:block;width:100%;height:104px;background" +
"-color:green;\">This is another episode</div> -->\r\n\r\n            </div>\r\n\r\n   " +
"         <audio");

WriteLiteral(" id=\"audio-player\"");

WriteLiteral("></audio>\r\n\r\n            <div");

WriteLiteral(" id=\"audio-controls-reference\"");

WriteLiteral(" style=\"height:0px; width:0px;\"");

WriteLiteral("></div>\r\n            <div");

WriteLiteral(" id=\"audio-controls-container\"");

WriteLiteral(" class=\"series-audio-controls-container\"");

WriteLiteral(">\r\n");

            
            #line 130 ".\SeriesAudioPlayer.cshtml"
                
                var audioControls = new _AudioControls();
                var audioControlsModel = new AudioControlsModel("audio-controls", false, model.ShouldShowAudioSpeedControls, true);

            
            #line default
            #line hidden

            
            #line 134 ".\SeriesAudioPlayer.cshtml"
RenderPartial(audioControls, audioControlsModel);

            
            #line default
            #line hidden
WriteLiteral("\r\n            </div>\r\n\r\n            \r\n        </div>\r\n    </div>\r\n</div>");

        }
    }
}
#pragma warning restore 1591
