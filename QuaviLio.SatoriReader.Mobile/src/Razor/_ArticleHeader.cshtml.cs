namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using QuaviLio.Meltetec.Common;
    using System;
    using System.CodeDom.Compiler;
    using System.Linq;
    using System.IO;

    [GeneratedCode("RazorTemplatePreprocessor", "17.1.0.309")]
    public class _ArticleHeader : RazorBase
    {
        public override void Execute()
        {
            var model = this.GetModel<ArticlePageViewModel>();

WriteLiteral(@"
<script>

    var bookmarkAjax = null;

    function addBookmark() {
        addOrRemoveBookmark(true);
    }

    function removeBookmark() {
        addOrRemoveBookmark(false);
    }

    function addOrRemoveBookmark(add) {
        var isBookmarkedElement = document.getElementById(""isBookmarked"");
        var isNotBookmarkedElement = document.getElementById(""isNotBookmarked"");
        var elementToTurnOn = null;
        var elementToTurnOff = null;

        if (add) {
            elementToTurnOn = isBookmarkedElement;
            elementToTurnOff = isNotBookmarkedElement;
        }
        else {
            elementToTurnOn = isNotBookmarkedElement;
            elementToTurnOff = isBookmarkedElement;
        }

        var onBegin = function (state) {
            $(elementToTurnOff).hide();
            $(elementToTurnOn).show();
        }

        var onDone = function (state, status, responseText) {
            var parsed = (responseText == null) ? null : JSON.parse(responseText);
            if (status == 200 && parsed != null && parsed.success == true) {
                // Success.
            }
            else {
                // Didn't work for some reason. Put things back the way they were.
                $(elementToTurnOff).show();
                $(elementToTurnOn).hide();
            }
        }

        // Send the index of the url we are executing this time in the state parameter (last parameter)
        var url = ""/api/preferences/bookmarked-articles/"" + (add ? ""add"" : ""remove"") + ""/");
Write(model.Current.Code);
WriteLiteral(@""";
        ajax.send(""put"", url, null, null, onBegin, null, null, onDone, window, 0);
    }

</script>
<div");
WriteLiteral(" class=\"article-header-container\"");
WriteLiteral(">\r\n    <div");
WriteLiteral(" class=\"article-header-image-container\"");
WriteLiteral(">\r\n");

            RenderPartial<_LazyArticleSetImage, LazyArticleSetImageViewModel>(new _LazyArticleSetImage(), new LazyArticleSetImageViewModel(
                model.CurrentArticleInstance.ArticleSet.Code,
                model.CurrentArticleInstance.ArticleSet.ImageName,
                model.CurrentArticleInstance.ArticleSet.ImageIsAvailableLocally,
                "article-header-image"));

WriteLiteral("\r\n        <span");
WriteLiteral(" class=\"article-header-play-series-audio\"");
WriteLiteral(">\r\n");

            if (!model.ShouldRenderModally)
            {
                string playSeriesUrl = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SeriesAudioPlayer,
                    PageParameters.ARTICLE_SERIES_CODE, model.Current.ArticleSet.Series.Code,
                    PageParameters.INITIAL_ARTICLE_INSTANCE_CODE, model.Current.Code);

WriteLiteral("            <a");
WriteAttribute("href", " href=\"", "\"", new[] { Tuple.Create<string, object, bool>("", playSeriesUrl, false) });
WriteLiteral(">\r\n                <img");
WriteLiteral(" src=\"images/audio-player-play.png\"");
WriteLiteral(" />\r\n                Play All From Here\r\n            </a>\r\n");
            }

WriteLiteral("        </span>\r\n    </div>\r\n    <div");
WriteLiteral(" class=\"article-header-copy-container\"");
WriteLiteral(">\r\n");

            if (model.Session != null)
            {
WriteLiteral("            <div");
WriteLiteral(" class=\"article-header-bookmark-container\"");
WriteLiteral(">\r\n                <span");
WriteLiteral(" id=\"isNotBookmarked\"");
WriteLiteral(" onclick=\"addBookmark();\"");
WriteLiteral(" ");
                if (model.IsBookmarked)
                {
WriteLiteral("style=\"display:none;\"");
                }
WriteLiteral("><img");
WriteLiteral(" src=\"images/bookmark-off.png\"");
WriteLiteral(" border=\"0\"");
WriteLiteral(" title=\"Add or remove bookmark\"");
WriteLiteral(" /></span>\r\n                <span");
WriteLiteral(" id=\"isBookmarked\"");
WriteLiteral(" onclick=\"removeBookmark();\"");
WriteLiteral(" ");
                if (!model.IsBookmarked)
                {
WriteLiteral("style=\"display:none;\"");
                }
WriteLiteral("><img");
WriteLiteral(" src=\"images/bookmark-on.png\"");
WriteLiteral(" border=\"0\"");
WriteLiteral(" title=\"Add or remove bookmark\"");
WriteLiteral(" /></span>\r\n            </div>\r\n");
            }

WriteLiteral("\r\n");

            if (model.Current.ArticleSet.EpisodeNumber > 0)
            {
WriteLiteral("            <div");
WriteLiteral(" class=\"article-episode-number\"");
WriteLiteral(">Episode ");
Write(model.Current.ArticleSet.EpisodeNumber);
WriteLiteral("</div>\r\n");
            }

WriteLiteral("        <div");
WriteLiteral(" class=\"article-title\"");
WriteLiteral(">");
            RenderFormattedHtml(model.Current.ArticleSet.Title);
WriteLiteral("</div>\r\n        <div");
WriteLiteral(" class=\"article-description\"");
WriteLiteral(">");
            RenderFormattedHtml(model.Current.ArticleSet.Description);
WriteLiteral("</div>\r\n        <div");
WriteLiteral(" class=\"article-notes-header\"");
WriteLiteral(">Notes</div>\r\n        <div");
WriteLiteral(" class=\"article-notes\"");
WriteLiteral(">\r\n");

            if(!string.IsNullOrEmpty(model.Notes))
            {
                RenderFormattedHtml(model.Notes);
            }

WriteLiteral("        </div>\r\n\r\n");

            if (model.Current.ArticleSet != null && model.Current.ArticleSet.Instances.Count > 1 && !model.ShouldRenderModally)
            {
WriteLiteral("            <div");
WriteLiteral(" class=\"article-editions-header\"");
WriteLiteral(">Available editions</div>\r\n");
WriteLiteral("            <div");
WriteLiteral(" class=\"article-editions\"");
WriteLiteral(">\r\n");

                bool outputSeparator = false; 

WriteLiteral("\r\n");

                foreach (ArticleInstance i in model.Current.ArticleSet.Instances.OrderBy(i => i.Order))
                {
                    if (outputSeparator)
                    {
WriteLiteral("                        ");
WriteLiteral(" | ");
WriteLiteral("\r\n");
                    }

                    if (i == model.Current)
                    {
WriteLiteral("                        <span");
WriteLiteral(" class=\"article-edition selected\"");
WriteLiteral(">");
Write(i.Difficulty);
WriteLiteral("</span>\r\n");
                        outputSeparator = true;
                    }
                    else
                    {
                        string editionUrl = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, PageParameters.ARTICLE_INSTANCE_CODE, i.Code);

WriteLiteral("                        <a");
WriteLiteral(" class=\"article-edition\"");
WriteLiteral(" ");
WriteLiteral(string.Format("href=\"{0}\"", editionUrl));
WriteLiteral(">");
Write(i.Difficulty);
WriteLiteral("</a>\r\n");
                        outputSeparator = true; 
                    }
                }

WriteLiteral("             \r\n            </div>\r\n");
            }

WriteLiteral("    </div>\r\n    <div");
WriteLiteral(" style=\"clear:left;\"");
WriteLiteral("></div>\r\n</div>");
        }
    }
}
