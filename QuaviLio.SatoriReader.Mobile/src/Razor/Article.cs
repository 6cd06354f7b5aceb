#pragma warning disable 1591

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    #line 1 "..\klerik-articles\_Article.cshtml"
using QuaviLio.Auth;

    #line default
    #line hidden
    
    #line 2 "..\klerik-articles\_Article.cshtml"
using QuaviLio.Meltetec.Common;

    #line default
    #line hidden
    #line 3 "..\klerik-articles\_Site.cshtml"

    #line default
    #line hidden
    
    #line 4 "..\klerik-articles\_Article.cshtml"

    #line default
    #line hidden
    
    #line 5 "..\klerik-articles\_Article.cshtml"

    #line default
    #line hidden
    
    #line 6 "..\klerik-articles\_Article.cshtml"

    #line default
    #line hidden
    
    #line 7 "..\klerik-articles\_Article.cshtml"

    #line default
    #line hidden
    
    #line 8 "..\klerik-articles\_Article.cshtml"

    #line default
    #line hidden
    
    #line 9 "..\klerik-articles\_Article.cshtml"
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.5.0.173")]
    public class Article : RazorBase
    {
        public override void Execute()
        {

#line 1 "..\klerik-articles\_Article.cshtml"
  
    ArticlePageViewModel viewModel = GetModel<ArticlePageViewModel>();
    UserSession user = viewModel.Session;

#line default
#line hidden

WriteLiteral("\r\n\r\n<style");

WriteLiteral(" type=\"text/css\"");

WriteLiteral(">\r\n\r\n");

 
    var initialArticleDisplayCss = new _ArticleInitialDisplayCss();
    initialArticleDisplayCss.SetNamedParameter("ArticleKanjiSetting", viewModel.ArticleKanjiSetting);
    initialArticleDisplayCss.SetNamedParameter("ArticleFuriganaSetting", viewModel.ArticleFuriganaSetting);
    initialArticleDisplayCss.SetNamedParameter("ArticleSpacesSetting", viewModel.ArticleSpacesSetting);

#line default
#line hidden
RenderPartial<_ArticleInitialDisplayCss>(initialArticleDisplayCss);

#line default
#line hidden
WriteLiteral("\r\n\r\n.dialog-headshot-chiharu { background-image: url(\'images/cast/chiharu.png\');" +
" }\r\n.dialog-headshot-hanako { background-image: url(\'images/cast/hanako.png\'); " +
"}\r\n.dialog-headshot-yuuki { background-image: url(\'images/cast/yuuki.png\'); }\r" +
"\n.dialog-headshot-john { background-image: url(\'images/cast/john.png\'); }\r\n.di" +
"alog-headshot-junko { background-image: url(\'images/cast/junko.png\'); }\r\n.dialo" +
"g-headshot-ken { background-image: url(\'images/cast/ken.png\'); }\r\n.dialog-heads" +
"hot-mariko { background-image: url(\'images/cast/mariko.png\'); }\r\n.dialog-headsh" +
"ot-masa { background-image: url(\'images/cast/masa.png\'); }\r\n.dialog-headshot-mi" +
"chiko { background-image: url(\'images/cast/michiko.png\'); }\r\n.dialog-headshot-m" +
"idori { background-image: url(\'images/cast/midori.png\'); }\r\n.dialog-headshot-no" +
"riko { background-image: url(\'images/cast/noriko.png\'); }\r\n.dialog-headshot-sab" +
"urou { background-image: url(\'images/cast/saburou.png\'); }\r\n.dialog-headshot-sa" +
"chiko { background-image: url(\'images/cast/sachiko.png\'); }\r\n.dialog-headshot-sa" +
"yuri { background-image: url(\'images/cast/sayuri.png\'); }\r\n.dialog-headshot-tak" +
"uya { background-image: url(\'images/cast/takuya.png\'); }\r\n.dialog-headshot-tomo" +
"ko { background-image: url(\'images/cast/tomoko.png\'); }\r\n.dialog-headshot-yuuko" +
" { background-image: url(\'images/cast/yuuko.png\'); }\r\n\r\n</style>\r\n\r\n");

WriteLiteral("\r\n");

 if (viewModel.ShouldRenderModally)
{

#line default
#line hidden
WriteLiteral("    <div");

WriteLiteral(" class=\"main\"");

WriteLiteral(">\r\n\r\n        ");

WriteLiteral("\r\n\r\n        <div");

WriteLiteral(" class=\"content-safe\"");

WriteLiteral(">\r\n\r\n");

#line 35 "..\klerik-articles\_Article.cshtml"
    RenderPartial<_ArticleControlPanel, ArticlePageViewModel>(new _ArticleControlPanel(), viewModel);

#line default
#line hidden
WriteLiteral("\r\n\r\n            <div");

WriteLiteral(" class=\"content-with-control-panel\"");

WriteLiteral(">\r\n\r\n");

#line 39 "..\klerik-articles\_Article.cshtml"
    RenderPartial<_ArticleHeader, ArticlePageViewModel>(new _ArticleHeader(), viewModel);

#line default
#line hidden
WriteLiteral("\r\n\r\n");

#line 43 "..\klerik-articles\_Article.cshtml"
    RenderPartial<_ArticleContainer, ArticlePageViewModel>(new _ArticleContainer(), viewModel);

#line default
#line hidden
WriteLiteral("\r\n\r\n                ");

WriteLiteral("\r\n\r\n");

 
                var articleAudio = new _ArticleAudio();
                articleAudio.SetNamedParameter("IsModal", true);

#line default
#line hidden

#line 49 "..\klerik-articles\_Article.cshtml"
    RenderPartial<_ArticleAudio, ArticlePageViewModel>(articleAudio, viewModel);

#line default
#line hidden
WriteLiteral("\r\n\r\n                ");

WriteLiteral("\r\n\r\n                ");

WriteLiteral("\r\n            </div>\r\n        </div>\r\n    </div>\r\n");

#line 56 "..\klerik-articles\_Article.cshtml"
    
}
else
{

#line default
#line hidden
WriteLiteral("    <div");

WriteLiteral(" class=\"main\"");

WriteLiteral(">\r\n\r\n");

#line 60 "..\klerik-articles\_Article.cshtml"
    RenderPartial<_ArticleBreadcrumbs, ArticlePageViewModel>(new _ArticleBreadcrumbs(), viewModel);

#line default
#line hidden
WriteLiteral("\r\n        \r\n        <div");

WriteLiteral(" class=\"content-safe\"");

WriteLiteral(">\r\n\r\n");

#line 63 "..\klerik-articles\_Article.cshtml"
    RenderPartial<_ArticleControlPanel, ArticlePageViewModel>(new _ArticleControlPanel(), viewModel);

#line default
#line hidden
WriteLiteral("\r\n            \r\n            <div");

WriteLiteral(" class=\"content-with-control-panel\"");

WriteLiteral(">\r\n\r\n");

#line 67 "..\klerik-articles\_Article.cshtml"
    RenderPartial<_ArticleHeader, ArticlePageViewModel>(new _ArticleHeader(), viewModel);

#line default
#line hidden
WriteLiteral("\r\n                \r\n");

#line 71 "..\klerik-articles\_Article.cshtml"
    RenderPartial<_ArticleContainer, ArticlePageViewModel>(new _ArticleContainer(), viewModel);

#line default
#line hidden
WriteLiteral("\r\n                \r\n");

#line 75 "..\klerik-articles\_Article.cshtml"
    RenderPartial<_ArticlePreviousNextLinks, ArticlePageViewModel>(new _ArticlePreviousNextLinks(), viewModel);

#line default
#line hidden
WriteLiteral("\r\n                \r\n");

#line 77 "..\klerik-articles\_Article.cshtml"
    RenderPartial<_ArticleAudio, ArticlePageViewModel>(new _ArticleAudio(), viewModel);

#line default
#line hidden
WriteLiteral("\r\n                \r\n");

#line 81 "..\klerik-articles\_Article.cshtml"
    RenderPartial<_ArticleFooter, ArticlePageViewModel>(new _ArticleFooter(), viewModel);

#line default
#line hidden
WriteLiteral("\r\n\r\n");

 var discussionViewModel = new DiscussionViewModel(viewModel.Current.DiscussionArticleInstanceCode != null ? viewModel.Current.DiscussionArticleInstanceCode : viewModel.Current.Code, viewModel.HighlightedCommentID, true, viewModel.EffectiveTheme == Theme.Dark);
    RenderPartial<_Discussion, DiscussionViewModel>(new _Discussion(), discussionViewModel);

#line default
#line hidden
WriteLiteral("\r\n                \r\n            </div>\r\n        </div>        \r\n    </div>\r\n");

#line 89 "..\klerik-articles\_Article.cshtml"
}

#line default
#line hidden
WriteLiteral("\r\n\r\n\r\n");

WriteLiteral("<script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(">\r\n\r\n    var ajax = null;\r\n    var logger = null;\r\n    var player = null;\r\n    " +
"var urlHelper = null;\r\n    var router = null;\r\n    var articlePresenter = null;" +
"\r\n    var audioPresenterLarge = null;\r\n    var audioPresenterMobile = null;\r\n " +
"   var audioPresenterLargeSticky = null;\r\n    var controls = null;\r\n    var arti" +
"cleStatus = null;\r\n    var isAccessibleForUser = ");

#line 102 "..\klerik-articles\_Article.cshtml"
Write((viewModel.Current.IsAccessibleForUser(viewModel.Session) ? "true" : "false"));

#line default
#line hidden
WriteLiteral(";\r\n\r\n    $(function () {\r\n        \r\n        var content = ");

#line 105 "..\klerik-articles\_Article.cshtml"
                if (viewModel.Current.Content == null)
                {
                    WriteLiteral("null");
                }
                else
                {
                    WriteLiteral(viewModel.Current.Content);
                }

#line default
#line hidden
WriteLiteral(";\r\n        var existingItemReferences = ");

#line 106 "..\klerik-articles\_Article.cshtml"
                                   if (viewModel.UserReviewCardExistingItemReferences == null)
                                   {
                                       WriteLiteral("null");
                                   }
                                   else
                                   {
                                       WriteLiteral(viewModel.UserReviewCardExistingItemReferences);
                                   }

#line default
#line hidden
WriteLiteral(@";

        ajax = new AjaxHelper();
        initArticle(content);
        initExistingItems(existingItemReferences);
        
");

#line 111 "..\klerik-articles\_Article.cshtml"
     if (viewModel.ShouldRenderModally)
    {

#line default
#line hidden
WriteLiteral("            ");

WriteLiteral("\r\n            scrollToSelectedSentence();\r\n            ");

WriteLiteral("\r\n");

#line 116 "..\klerik-articles\_Article.cshtml"
    }
    else
    {

#line default
#line hidden
WriteLiteral("            ");

WriteLiteral("\r\n            initDisplayConrols();\r\n            initFeedbackControls();\r\n " +
"           bumpScroll();\r\n            ");

WriteLiteral("\r\n");

#line 125 "..\klerik-articles\_Article.cshtml"
    }

#line default
#line hidden
WriteLiteral("    });\r\n\r\n    ");

WriteLiteral("\r\n    function loadArticleFromWeb() {\r\n        \r\n        var onBegin " +
"= function (state) {\r\n            $(\"#article-late-loading-message\").show();\r\n  " +
"      }\r\n\r\n        var onDone = function (state, status, responseText) {\r\n     " +
"       var parsed = (responseText == null) ? null : JSON.parse(responseText);\r\n  " +
"          if (status == 200 && parsed != null && parsed.success == true) {\r\n      " +
"          // All done\r\n                $(\"#article-late-loading-message\").hide();" +
"\r\n                if (parsed.result != null) {\r\n                    var content" +
" = JSON.parse(parsed.result);\r\n                    initArticle(content);\r\n      " +
"              loadExistingItemReferences();\r\n\r\n");

#line 146 "..\klerik-articles\_Article.cshtml"
                     if (viewModel.ShouldRenderModally)
                    {

#line default
#line hidden
WriteLiteral("                        ");

WriteLiteral("\r\n                        scrollToSelectedSentence();\r\n                  " +
"      ");

WriteLiteral("\r\n");

#line 151 "..\klerik-articles\_Article.cshtml"
                    }
                    else
                    {

#line default
#line hidden
WriteLiteral("                        ");

WriteLiteral("\r\n                        bumpScroll();\r\n                        ");

WriteLiteral("\r\n");

#line 158 "..\klerik-articles\_Article.cshtml"
                    }

#line default
#line hidden
WriteLiteral("                }\r\n            }\r\n            else {\r\n                // To" +
"do: Show some sort of error message\r\n                $(\"#article-late-loading-mes" +
"sage\").html(\"The episode could not be downloaded. Please try again later when you" +
" have an internet connection. (You can also adjust your settings to download cont" +
"ent for offline access in the Preferences screen.)\");\r\n            }\r\n        }" +
"\r\n\r\n        var url = \"/api/articles/");

#line 170 "..\klerik-articles\_Article.cshtml"
                 Write(viewModel.Current.Code);

#line default
#line hidden
WriteLiteral("/content\";\r\n        ajax.send(\"get\", url, null, null, onBegin, null, null" +
", onDone, window, 0);\r\n    }\r\n\r\n    ");

WriteLiteral("\r\n    function loadExistingItemReferences() {\r\n        var onBegin = function" +
" (state) {\r\n            \r\n        }\r\n\r\n        var onDone = function (state, " +
"status, responseText) {\r\n            var parsed = (responseText == null) ? null " +
": JSON.parse(responseText);\r\n            if (status == 200 && parsed != null && " +
"parsed.success == true) {\r\n                // All done\r\n                if (parse" +
"d.result != null) {\r\n                    var references = JSON.parse(parsed.resul" +
"t);\r\n                    initExistingItems(references);\r\n                }\r\n      " +
"      }\r\n            else {\r\n                // There is no expected scenario whe" +
"re this should happen.\r\n                Debug.WriteLine(\"Unexpectedly could not lo" +
"ad existing item references.\");\r\n            }\r\n        }\r\n\r\n        var url =" +
" \"/api/articles/");

#line 194 "..\klerik-articles\_Article.cshtml"
                 Write(viewModel.Current.Code);

#line default
#line hidden
WriteLiteral("/existing-studylist-item-references\";\r\n        ajax.send(\"get\", url, null" +
", null, onBegin, null, null, onDone, window, 0);\r\n    }\r\n\r\n    function initArtic" +
"le(content) {\r\n\r\n        if (content == null) {\r\n            if (isAccessibleFo" +
"rUser) {\r\n                loadArticleFromWeb();\r\n            }\r\n            \r\n  " +
"          return;\r\n        }\r\n        \r\n        ");

WriteLiteral("\r\n        if (isAccessibleForUser) {\r\n            // Containers\r\n            " +
"var audioElement = document.getElementById(\"audio-player\");\r\n            var ar" +
"ticleContainer = document.getElementById(\"article-content\");\r\n\r\n            var" +
" logger = ");

#line 233 "..\klerik-articles\_Article.cshtml"
RenderPartial<_MobileLogger, ArticlePageViewModel>(new _MobileLogger(), viewModel);

#line default
#line hidden
WriteLiteral(@";
            player = new NativeAudioPlayer(logger);
            router = new EventRouter(""router"");
            
            // Audio presentation stuff
");

#line 237 "..\klerik-articles\_Article.cshtml"
             if (!viewModel.ShouldRenderModally)
            {

#line default
#line hidden
WriteLiteral("                ");

WriteLiteral("\r\n                audioPresenterMobile = new AudioControlsPresenter(player, \"au" +
"dio-controls-mobile\");\r\n                ");

WriteLiteral("\r\n");

#line 242 "..\klerik-articles\_Article.cshtml"
            }

#line default
#line hidden
WriteLiteral("            audioPresenterLarge = new AudioControlsPresenter(player, \"audio" +
"-controls-large\");\r\n            audioPresenterLargeSticky = new StickyElement(\"audi" +
"o-controls-large-container\", \"audio-controls-reference\", false);\r\n\r\n            " +
"// Known kanji\r\n            var map = new KnownKanjiMap();\r\n            map.lo" +
"adFromString(\"");

#line 250 "..\klerik-articles\_Article.cshtml"
                      if (viewModel.KnownKanji != null)
                      {
                          WriteLiteral(viewModel.KnownKanji);
                      }

#line default
#line hidden
WriteLiteral(@""");
            var article = Article.revive(content, map);
            var options = ArticleOptions.getDefaults();
");

#line 252 "..\klerik-articles\_Article.cshtml"
 if (!viewModel.UserIsLoggedIn)
{

#line default
#line hidden
WriteLiteral(" ");

WriteLiteral("options.isAnonymousMode = true;");

WriteLiteral(" ");

#line 252 "..\klerik-articles\_Article.cshtml"
                                                             
}

#line default
#line hidden
WriteLiteral("\r\n            urlHelper = new MobileUrlHelper();\r\n            urlHelper.regis" +
"terSeriesPageUrl(\"");

#line 253 "..\klerik-articles\_Article.cshtml"
                                      Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series));

#line default
#line hidden
WriteLiteral("\");\r\n            urlHelper.registerSeriesDetailPageUrl(\"");

#line 254 "..\klerik-articles\_Article.cshtml"
                                              Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series, new string[2] { PageParameters.ARTICLE_SERIES_CODE, "series-code-placeholder" }));

#line default
#line hidden
WriteLiteral("\", \"series-code-placeholder\");\r\n            urlHelper.registerArticleInstance" +
"PageUrl(\"");

#line 255 "..\klerik-articles\_Article.cshtml"
                                               Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, new string[4] { PageParameters.ARTICLE_INSTANCE_CODE, "instance-code-placeholder", PageParameters.SELECTED_SENTENCE_ID, "sentence-id-placeholder" }));

#line default
#line hidden
WriteLiteral("\", \"instance-code-placeholder\", \"sentence-id-placeholder\");\r\n            urlHel" +
"per.registerHelpPageUrl(\"");

#line 256 "..\klerik-articles\_Article.cshtml"
                                 Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ModalWebContent, new string[2] { PageParameters.MODAL_WEB_CONTENT_URL_ENCODED_URL, HtmlRenderHelpers.UrlEncode("/help") }));

#line default
#line hidden
WriteLiteral("\");\r\n\r\n            articlePresenter = ArticlePresenter.createFromStyle(article" +
", articleContainer, player, urlHelper, router, options);\r\n");

#line 258 "..\klerik-articles\_Article.cshtml"
             if (viewModel.SelectedSentenceID != null)
            {

#line default
#line hidden
WriteLiteral("                ");

WriteLiteral("articlePresenter.highlight([\"");

#line 259 "..\klerik-articles\_Article.cshtml"
                                           Write(viewModel.SelectedSentenceID);

#line default
#line hidden
WriteLiteral("\"]);\r\n");

#line 260 "..\klerik-articles\_Article.cshtml"
            }

#line default
#line hidden
WriteLiteral(@"
            // Since this is late-bound in same cases, add a default one so that we don't get error messages if the user adds an item before 
            // we've registered their real existing studylist items.
            articlePresenter.registerExistingStudylistItems(new ExistingStudylistItemManager());

            articlePresenter.init();
            articlePresenter.linearAudioPlaybackEnabledChanged(function (enabled) {
                var duration = 300;
                if (enabled) {
                    $(""#audio-controls-large-container"").show(duration);
                    $(""#audio-controls-mobile"").show(duration);
                }
                else {
                    $(""#audio-controls-large-container"").hide(duration);
                    $(""#audio-controls-mobile"").hide(duration);
                }
            });
        }
    }

    function initExistingItems(existingItemReferences) {
        if (existingItemReferences == null) {
            return;
        }

        ");

WriteLiteral("\r\n\r\n");

#line 291 "..\klerik-articles\_Article.cshtml"
         if (viewModel.Session != null && (viewModel.Current.IsAccessibleForUser(viewModel.Session)))
        {

#line default
#line hidden
WriteLiteral("            ");

WriteLiteral(@"
            var existingItemsManager = ExistingStudylistItemManager.revive(existingItemReferences);
            articlePresenter.registerExistingStudylistItems(existingItemsManager);
            ");

WriteLiteral("\r\n");

#line 297 "..\klerik-articles\_Article.cshtml"
        }

#line default
#line hidden
WriteLiteral("    }\r\n\r\n    function initDisplayConrols() {\r\n        ");

WriteLiteral("\r\n        if (isAccessibleForUser) {\r\n            controls = new ArticleD" +
"isplayControls(\'");

#line 304 "..\klerik-articles\_Article.cshtml"
                                Write(viewModel.ArticleKanjiSetting);

#line default
#line hidden
WriteLiteral("\', \'");

#line 304 "..\klerik-articles\_Article.cshtml"
                                                                     Write(viewModel.ArticleFuriganaSetting);

#line default
#line hidden
WriteLiteral("\', \'");

#line 304 "..\klerik-articles\_Article.cshtml"
                                                                                                                    Write(viewModel.ArticleSpacesSetting);

#line default
#line hidden
WriteLiteral("\', ");

#line 304 "..\klerik-articles\_Article.cshtml"
                                                                                                                                                        Write(viewModel.UserIsLoggedIn ? "true" : "false");

#line default
#line hidden
WriteLiteral(");\r\n            controls.init();\r\n        }\r\n    }\r\n\r\n    function initFeed" +
"backControls() {\r\n        ");

WriteLiteral("\r\n\r\n");

#line 311 "..\klerik-articles\_Article.cshtml"
         if (viewModel.Session != null && (viewModel.Current.IsAccessibleForUser(viewModel.Session)))
        {

#line default
#line hidden
WriteLiteral("            ");

WriteLiteral("\r\n            var ratingElements = new Array();\r\n\r\n            // Full" +
"-width\r\n            ratingElements.push(new ArticleStatusFeedbackElement(docume" +
"nt.getElementById(\"sidebar-article-status-unread\"), \"status\", \"read-state\", nu" +
"ll, \"data-value\"));\r\n            ratingElements.push(new ArticleStatusFeedbackEl" +
"ement(document.getElementById(\"sidebar-article-status-started\"), \"status\", \"rea" +
"d-state\", null, \"data-value\"));\r\n            ratingElements.push(new ArticleStat" +
"usFeedbackElement(document.getElementById(\"sidebar-article-status-completed\"), \""+
"status\", \"read-state\", null, \"data-value\"));\r\n\r\n            ratingElements.pus" +
"h(new ArticleStatusFeedbackElement(document.getElementById(\"sidebar-article-conte" +
"nt-1\"), \"status\", \"interest\", null, \"data-value\"));\r\n            ratingElement" +
"s.push(new ArticleStatusFeedbackElement(document.getElementById(\"sidebar-article-" +
"content-2\"), \"status\", \"interest\", null, \"data-value\"));\r\n            rating" +
"Elements.push(new ArticleStatusFeedbackElement(document.getElementById(\"sidebar-a" +
"rticle-content-3\"), \"status\", \"interest\", null, \"data-value\"));\r\n            r" +
"atingElements.push(new ArticleStatusFeedbackElement(document.getElementById(\"side" +
"bar-article-content-4\"), \"status\", \"interest\", null, \"data-value\"));\r\n        " +
"    ratingElements.push(new ArticleStatusFeedbackElement(document.getElementById(\"" +
"sidebar-article-content-5\"), \"status\", \"interest\", null, \"data-value\"));\r\n\r\n    " +
"        ratingElements.push(new ArticleStatusFeedbackElement(document.getElementBy" +
"Id(\"sidebar-article-difficulty-1\"), \"status\", \"difficulty\", null, \"data-value\"" +
"));\r\n            ratingElements.push(new ArticleStatusFeedbackElement(document.g" +
"etElementById(\"sidebar-article-difficulty-2\"), \"status\", \"difficulty\", null, \"d" +
"ata-value\"));\r\n            ratingElements.push(new ArticleStatusFeedbackElement(d" +
"ocument.getElementById(\"sidebar-article-difficulty-3\"), \"status\", \"difficulty\", " +
"null, \"data-value\"));\r\n            ratingElements.push(new ArticleStatusFeedbackEl" +
"ement(document.getElementById(\"sidebar-article-difficulty-4\"), \"status\", \"diffic" +
"ulty\", null, \"data-value\"));\r\n            ratingElements.push(new ArticleStatusF" +
"eedbackElement(document.getElementById(\"sidebar-article-difficulty-5\"), \"status\"," +
" \"difficulty\", null, \"data-value\"));\r\n\r\n            // Mobile\r\n            rat" +
"ingElements.push(new ArticleStatusFeedbackElement(document.getElementById(\"mobile" +
"-article-status-unread\"), \"status\", \"read-state\", null, \"data-value\"));\r\n      " +
"      ratingElements.push(new ArticleStatusFeedbackElement(document.getElementById" +
"(\"mobile-article-status-started\"), \"status\", \"read-state\", null, \"data-value\"));" +
"\r\n            ratingElements.push(new ArticleStatusFeedbackElement(document.getE" +
"lementById(\"mobile-article-status-completed\"), \"status\", \"read-state\", null, \"da" +
"ta-value\"));\r\n\r\n            ratingElements.push(new ArticleStatusFeedbackElement" +
"(document.getElementById(\"mobile-article-content-1\"), \"status\", \"interest\", null" +
", \"data-value\"));\r\n            ratingElements.push(new ArticleStatusFeedbackEleme" +
"nt(document.getElementById(\"mobile-article-content-2\"), \"status\", \"interest\", nu" +
"ll, \"data-value\"));\r\n            ratingElements.push(new ArticleStatusFeedbackEle" +
"ment(document.getElementById(\"mobile-article-content-3\"), \"status\", \"interest\", n" +
"ull, \"data-value\"));\r\n            ratingElements.push(new ArticleStatusFeedbackEl" +
"ement(document.getElementById(\"mobile-article-content-4\"), \"status\", \"interest\", " +
"null, \"data-value\"));\r\n            ratingElements.push(new ArticleStatusFeedbackE" +
"lement(document.getElementById(\"mobile-article-content-5\"), \"status\", \"interest\"," +
" null, \"data-value\"));\r\n\r\n            ratingElements.push(new ArticleStatusFeedba" +
"ckElement(document.getElementById(\"mobile-article-difficulty-1\"), \"status\", \"diff" +
"iculty\", null, \"data-value\"));\r\n            ratingElements.push(new ArticleStatus" +
"FeedbackElement(document.getElementById(\"mobile-article-difficulty-2\"), \"status\", " +
"\"difficulty\", null, \"data-value\"));\r\n            ratingElements.push(new Articl" +
"eStatusFeedbackElement(document.getElementById(\"mobile-article-difficulty-3\"), \"s" +
"tatus\", \"difficulty\", null, \"data-value\"));\r\n            ratingElements.push(new A" +
"rticleStatusFeedbackElement(document.getElementById(\"mobile-article-difficulty-4" +
"\"), \"status\", \"difficulty\", null, \"data-value\"));\r\n            ratingElements.pu" +
"sh(new ArticleStatusFeedbackElement(document.getElementById(\"mobile-article-diffi" +
"culty-5\"), \"status\", \"difficulty\", null, \"data-value\"));\r\n\r\n            artic" +
"leStatus = new ArticleStatusFeedback(\"");

#line 408 "..\klerik-articles\_Article.cshtml"
                                 Write(viewModel.Current.Code);

#line default
#line hidden
WriteLiteral("\", ratingElements);\r\n            articleStatus.init();\r\n\r\n            ar" +
"ticleStatus.refreshUserInterface(\"status\", \"read-state\", \"");

#line 411 "..\klerik-articles\_Article.cshtml"
                                                           Write((int)viewModel.UserArticleStatus.ReadState);

#line default
#line hidden
WriteLiteral("\");\r\n            articleStatus.refreshUserInterface(\"status\", \"interest\", " +
"\"");

#line 412 "..\klerik-articles\_Article.cshtml"
                                                         Write(viewModel.UserArticleStatus.InterestRating);

#line default
#line hidden
WriteLiteral("\");\r\n            articleStatus.refreshUserInterface(\"status\", \"difficult" +
"y\", \"");

#line 413 "..\klerik-articles\_Article.cshtml"
                                                             Write(viewModel.UserArticleStatus.DifficultyRating);

#line default
#line hidden
WriteLiteral("\");\r\n            ");

WriteLiteral("\r\n");

#line 415 "..\klerik-articles\_Article.cshtml"
        }

#line default
#line hidden
WriteLiteral("    }\r\n\r\n    function bumpScroll() {\r\n        // On devices that show the " +
"sticky audio controls on the bottom,\r\n        // the page sometimes needs to be s" +
"crolled in order to make them show up.\r\n        // Just bump the scroll position" +
" down and back once.\r\n        var currentX = window.scrollX;\r\n        var curr" +
"entY = window.scrollY;\r\n        window.scrollTo(currentX, currentY + 1);\r\n     " +
"   window.scrollTo(currentX, currentY);\r\n    }\r\n\r\n    function scrollToSelected" +
"Sentence() {\r\n        // If this article is being late-loaded, then we can\'t yet" +
" do anything.\r\n        if (articlePresenter == null) {\r\n            return;\r" +
"\n        }\r\n\r\n");

#line 440 "..\klerik-articles\_Article.cshtml"
         if (viewModel.SelectedSentenceID != null)
        {

#line default
#line hidden
WriteLiteral("            ");

WriteLiteral(@"
            var id = articlePresenter.getElementId(""");

#line 442 "..\klerik-articles\_Article.cshtml"
                                                Write(viewModel.SelectedSentenceID);

#line default
#line hidden
WriteLiteral(@""");
            var item = $(""#"" + id);
            var offset = item.offset();
            var adjustment = -100;
            window.scrollTo(0, offset.top + adjustment);
            ");

WriteLiteral("\r\n");

#line 446 "..\klerik-articles\_Article.cshtml"
        }

#line default
#line hidden
WriteLiteral("    }\r\n\r\n</script>");

        }
    }
}
#pragma warning restore 1591
