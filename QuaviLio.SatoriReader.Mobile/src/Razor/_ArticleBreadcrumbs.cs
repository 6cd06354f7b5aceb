#pragma warning disable 1591

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    #line hidden
    using System;
    
    #line 1 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 2 "_ArticleBreadcrumbs.cshtml"
using QuaviLio.Meltetec.Common;

#line default
#line hidden
    
    #line 1 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 1 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 3 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 2 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    using System.CodeDom.Compiler;
    
    #line 1 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 5 "_ArticleBreadcrumbs.cshtml"
using static QuaviLio.Meltetec.Common.ArticleVisibilityExtensionMethods;

#line default
#line hidden
    
    #line 12 "_ArticleBreadcrumbs.cshtml"
using static System.Convert;

#line default
#line hidden
    
    #line 11 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 13 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 14 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 6 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 7 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 8 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 9 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 4 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 17 "_ArticleBreadcrumbs.cshtml"
using static QuaviLio.SatoriReader.Mobile.HtmlRenderHelpers;

#line default
#line hidden
    
    #line 10 "_ArticleBreadcrumbs.cshtml"
using static QuaviLio.Meltetec.Common.StringExtensionMethods;

#line default
#line hidden
    
    #line 15 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 1 "_ArticleBreadcrumbs.cshtml"
using System.IO;

#line default
#line hidden
    
    #line 2 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 1 "_ArticleBreadcrumbs.cshtml"

#line default
#line hidden
    
    #line 16 "_ArticleBreadcrumbs.cshtml"
using NodaTime;

#line default
#line hidden
    using Newtonsoft.Json;

    [GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.10.0.230")]
    public class _ArticleBreadcrumbs : RazorBase
    {
        public override void Execute()
        {

#line 21 "_ArticleBreadcrumbs.cshtml"
  var m = GetModel<ArticlePageViewModel>();

#line default
#line hidden

WriteLiteral("\r\n\r\n<div class=\"article-breadcrumbs\">\r\n    <div class=\"content-safe\">\r\n            \r\n " +
"       <div class=\"article-breadcrumbs-section\"><a");

WriteAttribute("href", " href=\"", "\"", Tuple.Create("", (object)(GenerateNavigationUrl(PageIdentifier.SeriesDetail, new [] { PageParameters.ARTICLE_SERIES_CODE, m.Current.ArticleSet.Series.Code, PageParameters.PAGE_FRAGMENT, m.Current.ArticleSet.Code})) , false));

WriteLiteral(">&lArr; Series Home</a></div>\r\n");

#line 27 "_ArticleBreadcrumbs.cshtml"
 if (m.Previous != null)
{

#line default
#line hidden

WriteLiteral("            <div class=\"article-breadcrumbs-section-separator\">|</div>\r\n        " +
"    <div class=\"article-breadcrumbs-section\"><a");

WriteAttribute("href", " href=\"", "\"", Tuple.Create("", (object)(GenerateNavigationUrl(PageIdentifier.Article, new [] { PageParameters.ARTICLE_INSTANCE_CODE, m.Previous.Code })) , false));

WriteLiteral(">&laquo; Previous<span class=\"shortenable\"> Episode</span></a></div>\r\n");

#line 32 "_ArticleBreadcrumbs.cshtml"
}

#line default
#line hidden
WriteLiteral("        ");

#line 33 "_ArticleBreadcrumbs.cshtml"
 if (m.Next != null)
{

#line default
#line hidden

WriteLiteral("            <div class=\"article-breadcrumbs-section-separator\">|</div>\r\n        " +
"    <div class=\"article-breadcrumbs-section\"><a");

WriteAttribute("href", " href=\"", "\"", Tuple.Create("", (object)(GenerateNavigationUrl(PageIdentifier.Article, new [] { PageParameters.ARTICLE_INSTANCE_CODE, m.Next.Code })) , false));

WriteLiteral(">Next<span class=\"shortenable\"> Episode</span> &raquo;</a></div>\r\n");

#line 38 "_ArticleBreadcrumbs.cshtml"
}

#line default
#line hidden

WriteLiteral("\r\n    </div>\r\n</div>\r\n");

        }
    }
}
#pragma warning restore 1591
