namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class _ArticleDiscussionButton : RazorBase
    {
        public override void Execute() {
            
            #line 1 "..\..\src\Razor\_ArticleDiscussionButton.cshtml"

	ArticlePageViewModel model = this.GetModel<ArticlePageViewModel>();


#line default
#line hidden
            
            #line 5 "..\..\src\Razor\_ArticleDiscussionButton.cshtml"
  
	string html = String.Format(@"<div id=""article-load-discussion-container""><div id=""article-load-discussion"" onclick=""loadDiscussion('{0}');"">Load Discussion</div></div>", model.Current.Code);

#line default
#line hidden
WriteLiteral("\r\n<div");

WriteLiteral(" id=\"article-discussion\"");

WriteLiteral(">\r\n");

            
            #line 8 "..\..\src\Razor\_ArticleDiscussionButton.cshtml"
WriteLiteral(html);

#line default
#line hidden

WriteLiteral("\r\n    \r\n</div>");

        }
    }
}
