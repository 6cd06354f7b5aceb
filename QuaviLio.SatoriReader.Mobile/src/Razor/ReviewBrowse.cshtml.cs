using System;
using System.Collections.Generic;
using QuaviLio.SatoriReader.Mobile.Razor;
namespace QuaviLio.SatoriReader.Mobile.Razor 
{
    using System;
    using QuaviLio.Meltetec.Common;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.2.0.177")]
    public class ReviewBrowse : RazorBase
    {
        public override void Execute()
        {
            
ReviewBrowsePageViewModel model = GetModel<ReviewBrowsePageViewModel>();
UserSession session = model.Session;


            
            WriteLiteral("\r\n\r\n<style");
            
            WriteLiteral(" type=\"text/css\"");
            
            WriteLiteral(">\r\n\r\n    /* No footer on this page as it interferes with the interactive elements */\r\n" +
"    #footer { display:none; }\r\n\r\n    /* Override the usual background color for the pa" +
"ge (which appears under the footer usually) */\r\n    body { background-color: #ffffff;" +
" }\r\n    body.theme-dark { background-color:#121212;  }\r\n\r\n    /* Audio is supporte" +
"d, but not via the player */\r\n    #nav-mobile-audio-player-container { display: none;" +
" }\r\n\r\n    /* Always show vertical scrollbars so that we don\'t experience jitters wh" +
"en displayed content height changes */\r\n    body { overflow-y: scroll; }\r\n\r\n");
            
_ArticleInitialDisplayCss displayCss = new _ArticleInitialDisplayCss();

displayCss.SetNamedParameter<QuaviLio.Meltetec.Common.ArticleKanjiSetting>("ArticleKanjiSetting", model.ArticleKanjiSetting);
displayCss.SetNamedParameter<QuaviLio.Meltetec.Common.ArticleFuriganaSetting>("ArticleFuriganaSetting", model.ArticleFuriganaSetting);
displayCss.SetNamedParameter<QuaviLio.Meltetec.Common.ArticleSpacesSetting>("ArticleSpacesSetting", model.ArticleSpacesSetting);
this.RenderPartial(displayCss);

            
            WriteLiteral("\r\n\r\n    ");

            
            WriteLiteral(@"
    #review-question-card-container .review-card-front .kanji-knowledge-all  .wp.hf .wpt    { }
    #review-question-card-container .review-card-front .kanji-knowledge-some .wp.hf .wpt   { }
    #review-question-card-container .review-card-front .kanji-knowledge-none .wp.hf .wpt   { }
    #review-question-card-container .review-card-front .kanji-knowledge-all  .wp.hf .wpr    { }
    #review-question-card-container .review-card-front .kanji-knowledge-some .wp.hf .wpr   { }
    #review-question-card-container .review-card-front .kanji-knowledge-none .wp.hf .wpr   { }
    #review-question-card-container .review-card-front .kanji-knowledge-all  .wp.hf .fg    { }
    #review-question-card-container .review-card-front .kanji-knowledge-some .wp.hf .fg    { }
    #review-question-card-container .review-card-front .kanji-knowledge-none .wp.hf .fg    { }
    #review-question-card-container .review-card-front .kanji-knowledge-all  .wp.hf { }
    #review-question-card-container .review-card-front .kanji-knowledge-some .wp.hf { }
    #review-question-card-container .review-card-front .kanji-knowledge-none .wp.hf { }
    #review-question-card-container .review-card-front .kanji-knowledge-na .wp.hf   { }
    #review-question-card-container .review-card-front .kanji-knowledge-na .wp.hf .fg      { }
    #review-question-card-container .review-card-front .kanji-knowledge-na .wp.hf .wpt     { }
    #review-question-card-container .review-card-front .kanji-knowledge-na .wp.hf .wpr     { }
    #review-question-card-container .review-card-front .require-furigana .kanji-knowledge-all  .wp.hf { }
    #review-question-card-container .review-card-front .require-furigana .kanji-knowledge-some .wp.hf { }
    #review-question-card-container .review-card-front .require-furigana .kanji-knowledge-none .wp.hf { }
    #review-question-card-container .review-card-front .require-furigana .kanji-knowledge-all   .wp.hf .fg  { }
    #review-question-card-container .review-card-front .require-furigana .kanji-knowledge-some  .wp.hf .fg  { }
    #review-question-card-container .review-card-front .require-furigana .kanji-knowledge-none  .wp.hf .fg  { }
        
    #review-question-card-container .review-card-back .kanji-knowledge-all  .wp.hf .wpt    { }
    #review-question-card-container .review-card-back .kanji-knowledge-some .wp.hf .wpt   { }
    #review-question-card-container .review-card-back .kanji-knowledge-none .wp.hf .wpt   { }
    #review-question-card-container .review-card-back .kanji-knowledge-all  .wp.hf .wpr    { }
    #review-question-card-container .review-card-back .kanji-knowledge-some .wp.hf .wpr   { }
    #review-question-card-container .review-card-back .kanji-knowledge-none .wp.hf .wpr   { }
    #review-question-card-container .review-card-back .kanji-knowledge-all  .wp.hf .fg    { }
    #review-question-card-container .review-card-back .kanji-knowledge-some .wp.hf .fg    { }
    #review-question-card-container .review-card-back .kanji-knowledge-none .wp.hf .fg    { }
    #review-question-card-container .review-card-back .kanji-knowledge-all  .wp.hf { }
    #review-question-card-container .review-card-back .kanji-knowledge-some .wp.hf { }
    #review-question-card-container .review-card-back .kanji-knowledge-none .wp.hf { }
    #review-question-card-container .review-card-back .kanji-knowledge-na .wp.hf   { }
    #review-question-card-container .review-card-back .kanji-knowledge-na .wp.hf .fg      { }
    #review-question-card-container .review-card-back .kanji-knowledge-na .wp.hf .wpt     { }
    #review-question-card-container .review-card-back .kanji-knowledge-na .wp.hf .wpr     { }
    #review-question-card-container .review-card-back .require-furigana .kanji-knowledge-all  .wp.hf { }
    #review-question-card-container .review-card-back .require-furigana .kanji-knowledge-some .wp.hf { }
    #review-question-card-container .review-card-back .require-furigana .kanji-knowledge-none .wp.hf { }
    #review-question-card-container .review-card-back .require-furigana .kanji-knowledge-all   .wp.hf .fg  { }
    #review-question-card-container .review-card-back .require-furigana .kanji-knowledge-some  .wp.hf .fg  { }
    #review-question-card-container .review-card-back .require-furigana .kanji-knowledge-none  .wp.hf .fg  { }

"); 
            WriteLiteral("\r\n</style>\r\n<script");
            
            WriteLiteral(" type=\"text/javascript\"");
            
            WriteLiteral(">\r\n\r\n    var router = null;\r\n    var browser = null;\r\n    var controls = null;\r" +
"\n\r\n    function init() {\r\n        router = new EventRouter(\"router\");\r\n\r\n       " +
" controls = new ArticleDisplayControls(\'");


            Write(model.ArticleKanjiSetting);

            
            WriteLiteral("\', \'");


            Write(model.ArticleFuriganaSetting);

            
            WriteLiteral("\', \'");


            Write(model.ArticleSpacesSetting);

            
            WriteLiteral("\', true);\r\n        controls.init();\r\n\r\n        var urlHelper = new Mobil" +
"eUrlHelper();\r\n        urlHelper.registerSeriesPageUrl(\"");


            Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series, new string[]{}));

            
            WriteLiteral("\");\r\n        urlHelper.registerSeriesDetailPageUrl(\"");


            Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series, new string[] { PageParameters.ARTICLE_SERIES_CODE, "series-code-placeholder" }));

            
            WriteLiteral("\", \"series-code-placeholder\");\r\n        urlHelper.registerArticleInstancePage" +
"Url(\"");


            Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, new string[] { PageParameters.ARTICLE_INSTANCE_CODE, "instance-code-placeholder", PageParameters.SELECTED_SENTENCE_ID, "sentence-id-placeholder", PageParameters.SHOULD_RENDER_ARTICLE_MODALLY, "true" }));

            
            WriteLiteral("\", \"instance-code-placeholder\", \"sentence-id-placeholder\");\r\n        urlH" +
"elper.registerHelpPageUrl(\"");


            Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ModalWebContent, new string[] { PageParameters.MODAL_WEB_CONTENT_URL_ENCODED_URL, HtmlRenderHelpers.UrlEncode("/help") }));

            
            WriteLiteral("\");\r\n        urlHelper.registerSubscribeNowUrl(\"");


            Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Subscribe, new string[]{}));

            
            WriteLiteral("\");\r\n\r\n        var logger = ");


            this.RenderPartial<_MobileLogger, ReviewBrowsePageViewModel>(new _MobileLogger(), model);

            
            WriteLiteral(@";
        var audioElement = document.getElementById(""audio-player"");
        var player = new HtmlAudioPlayer(audioElement, logger);

        browser = new ReviewCardBrowserPresenter('");


            Write(model.Filter);

            
            WriteLiteral("\', player, urlHelper, router);\r\n        browser.init();\r\n    }\r\n    \r\n\r\n</scrip" +
"t>\r\n\r\n\r\n<div");
            
            WriteLiteral(" class=\"main\"");
            
            WriteLiteral(">\r\n    <div");
            
            WriteLiteral(" class=\"content-safe\"");
            
            WriteLiteral(">\r\n\r\n");


            
            this.RenderPartial<_ArticleControlPanel, ReviewBrowsePageViewModel>(new _ArticleControlPanel(), model);

            
            WriteLiteral("\r\n\r\n        <div");
            
            WriteLiteral(" class=\"content-with-control-panel review-card-browser\"");
            
            WriteLiteral(@">
            <div class=""review-card-browser-page animatable"" id=""review-card-browser-initializing-page"">
                <span>Initializing...</span>
            </div>

            <div id=""review-card-browser-cards-page"" class=""review-card-browser-page animatable"">
                <div id=""review-card-browser-stack-name-container"" class=""review-card-browser-stack-name animatable""><b>Stack: </b><span id=""review-card-browser-stack-name"">Stack Name</span></div>
                <div id=""review-card-browser-load-status"" class=""review-card-browser-load-status animatable"">Showing cards 1-2 (of 10 total)</div>
                <div id=""review-card-browser-previous-next-top-container"" class=""review-card-browser-previous-next-container animatable""><div class=""review-card-browser-previous"" id=""review-card-browser-previous-top""> &laquo; Previous</div><div class=""review-card-browser-next"" id=""review-card-browser-next-top"">Next &raquo;</div></div>
                <div id=""review-card-browser-cards"" class=""animatable""></div>
                <div id=""review-card-browser-previous-next-bottom-container"" class=""review-card-browser-previous-next-container animatable""><div class=""review-card-browser-previous"" id=""review-card-browser-previous-bottom""> &laquo; Previous</div><div class=""review-card-browser-next"" id=""review-card-browser-next-bottom"">Next &raquo;</div></div>
                
            </div>
        </div>

        <div");
            
            WriteLiteral(" style=\"clear:both;\"");
            
            WriteLiteral("></div>\r\n        <audio");
            
            WriteLiteral(" id=\"audio-player\"");
            
            WriteLiteral("></audio>\r\n    </div>\r\n\r\n</div>\r\n");

        }
    }
}
#pragma warning restore 1591
