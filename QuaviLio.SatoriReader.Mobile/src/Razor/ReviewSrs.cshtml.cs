using System;
using QuaviLio.SatoriReader.Mobile.Razor;
namespace QuaviLio.SatoriReader.Mobile.Razor 
{
    using System;
    using QuaviLio.Meltetec.Common;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.2.0.177")]
    public class ReviewSrs : RazorBase
    {
        public override void Execute()
        {
            
ReviewSrsPageViewModel model = GetModel<ReviewSrsPageViewModel>();
UserSession session = model.Session;


            
            WriteLiteral("\r\n\r\n<style");
            
            WriteLiteral(" type=\"text/css\"");
            
            WriteLiteral(">\r\n\r\n    /* No footer on this page as it interferes with the interactive elements */\r\n" +
"    #footer { display:none; }\r\n    \r\n    /* Override the usual background color for t" +
"he page (which appears under the footer usually) */\r\n    body { background-color: #ff" +
"ffff; }\r\n    body.theme-dark { background-color:#121212;  }\r\n\r\n    /* Audio is sup" +
"ported, but not via the player */\r\n    #nav-mobile-audio-player-container { display: " +
"none; }\r\n\r\n    /* Always show vertical scrollbars so that we don\'t experience jit" +
"ters when displayed content height changes */\r\n    body { overflow-y: scroll; }\r\n\r\n" +
"");
            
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
            WriteLiteral("</style>\r\n\r\n<script");
            
            WriteLiteral(" type=\"text/javascript\"");
            
            WriteLiteral(">\r\n\r\n    var router = null;\r\n    var presenter = null;\r\n    var controls = null;\r" +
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


            this.RenderPartial<_MobileLogger, ReviewSrsPageViewModel>(new _MobileLogger(), model);

            
            WriteLiteral(@";
        var audioElement = document.getElementById(""audio-player"");
        var player = new HtmlAudioPlayer(audioElement, logger);
        var shortcuts = new ReviewKeyboardShortcuts('");


            Write(model.SrsKeyboardShortcutsSetting);

            
            WriteLiteral("\');\r\n\r\n        presenter = new ReviewPresenter(\'");


            Write(model.Filter);

            
            WriteLiteral("\', ");


            Write(model.SecondInterval);

            
            WriteLiteral(", ");


            Write(model.EasyBonusFactor);

            
            WriteLiteral(", shortcuts, controls, player, urlHelper, router);\r\n        presenter.ini" +
"t();\r\n    }\r\n\r\n</script>\r\n\r\n<div");
            
            WriteLiteral(" class=\"main\"");
            
            WriteLiteral(">\r\n    <div");
            
            WriteLiteral(" class=\"content-safe\"");
            
            WriteLiteral(">\r\n\r\n");


            
            this.RenderPartial<_ArticleControlPanel, ReviewSrsPageViewModel>(new _ArticleControlPanel(), model);

            
            WriteLiteral("\r\n\r\n        <div");
            
            WriteLiteral(" class=\"content-with-control-panel review-container\"");
            
            WriteLiteral(@">
            <div class=""review-page review-loading-page animatable"" id=""review-loading-page"">
                <span id=""review-loading-message"" class=""animatable"">Initializing...</span>
            </div>

            <div class=""review-page review-question-page animatable"" id=""review-question-page"">
                <div class=""review-question-card-number"" id=""review-question-card-number"">Card X of Y</div>
                <div class=""review-question-card-container"" id=""review-question-card-container""><!-- [Full card here]--></div>
            </div>

            <div class=""review-page review-results-page animatable"" id=""review-results-page"">
                <div class=""review-results-header"" id=""review-results-round-complete"">Round Complete!</div>
                <div class=""review-results-bodycopy"" id=""review-results-stats"">[Stats of some sort here]</div>

                <div class=""review-results-bodycopy"" id=""review-results-due"">At the end of this round, you have X cards currently due. Start another set now?</div>
                <div class=""review-button review-results-button"" id=""review-results-start-another-set-button-due-only"" title=""Keyboard shortcut: Spacebar"">Start Another Set (Due Only)</div>
                <div class=""review-button review-results-button"" id=""review-results-start-another-set-due-and-pending-auto-importable-button"" title=""Keyboard shortcut: Spacebar"">Start Another Set (Due + New)</div>

                <div id=""review-results-caught-up"">
                    <div class=""review-results-subheader"">Congratulations&mdash;You're all caught up!</div>
                    <div class=""review-results-bodycopy"">You have no cards currently due for review. Why not <a href=""/articles"">do some reading</a>?</div>
                    <div class=""review-button review-results-button"" id=""review-results-read-articles-button"" title=""Keyboard shortcut: R"">Read Now</div>
                    <div class=""review-results-bodycopy"" id=""review-results-other-options-message"">Or, if you're really eager to continue with flashcards, we can quiz you on cards that will be due in the future.</div>
                </div>

                <div>
                    <div class=""review-button review-results-button"" id=""review-results-recent-hard-cards-button"" title=""Keyboard shortcut: H"">Recent &ldquo;Hard&rdquo; Cards</div>
                    <div class=""review-button review-results-button"" id=""review-results-future-cards-button"" title=""Keyboard shortcut: F"">Future-Dated Cards</div>
                </div>
            </div>
        </div>

        <div");
            
            WriteLiteral(" style=\"clear:both;\"");
            
            WriteLiteral("></div>\r\n\r\n        <audio");
            
            WriteLiteral(" id=\"audio-player\"");
            
            WriteLiteral("></audio>\r\n    </div>\r\n\r\n</div>");

        }
    }
}
#pragma warning restore 1591
