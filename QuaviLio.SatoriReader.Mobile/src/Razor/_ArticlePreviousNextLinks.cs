/*
 * Renders previous and next episode links for an article page, and writes nothing at all when
 * neither episode exists. A single articleUrl variable is reassigned before each link is written,
 * so each anchor gets the URL built just above it.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    public class _ArticlePreviousNextLinks : RazorBase
    {
        public override void Execute()
        {
            ArticlePageViewModel model = GetModel<ArticlePageViewModel>();

WriteLiteral("\r\n\r\n");


            // The container is written only if at least one neighbour exists, so no empty box
            // appears.
            if (model.Previous != null || model.Next != null)
            {
				string articleUrl = "";

WriteLiteral("    <div");

WriteLiteral(" class=\"article-previous-next-container\"");

WriteLiteral(">\r\n");


					if (model.Previous != null)
					{
						// This overwrites the initial empty string; the next block reassigns the
						// variable again before it uses it.
						articleUrl = HtmlRenderHelpers.GenerateNavigationUrl(
								PageIdentifier.Article,
								new string[] { PageParameters.ARTICLE_INSTANCE_CODE, model.Previous.Code });
					

WriteLiteral("            <div");

WriteLiteral(" class=\"article-previous-container\"");

WriteLiteral("><a");

WriteAttribute("href", " href=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", articleUrl, false)
});

WriteLiteral(">&laquo; Previous Episode</a></div>\r\n");


					}

WriteLiteral("        ");




					if (model.Next != null)
					{
						articleUrl = HtmlRenderHelpers.GenerateNavigationUrl(
								PageIdentifier.Article,
								new string[] { PageParameters.ARTICLE_INSTANCE_CODE, model.Next.Code });
					

WriteLiteral("            <div");

WriteLiteral(" class=\"article-next-container\"");

WriteLiteral("><a");

WriteAttribute("href", " href=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", articleUrl, false)
});

WriteLiteral(">Next Episode &raquo;</a></div>\r\n");


					}

// Closes the container after a non-breaking-space div, whether one link was written or two.
WriteLiteral("        <div>&nbsp;</div>\r\n    </div>\r\n");


            }
        }
    }
}
