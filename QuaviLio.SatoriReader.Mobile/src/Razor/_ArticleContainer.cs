#pragma warning disable 1591

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    #line hidden
    using System;
    using System.Linq;
    
    #line 1 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 2 "_ArticleContainer.cshtml"
using QuaviLio.Meltetec.Common;

#line default
#line hidden
    
    #line 1 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 1 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 3 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 2 "_ArticleContainer.cshtml"

#line default
#line hidden
    using System.CodeDom.Compiler;
    
    #line 1 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 5 "_ArticleContainer.cshtml"
using static QuaviLio.Meltetec.Common.ArticleVisibilityExtensionMethods;

#line default
#line hidden
    
    #line 12 "_ArticleContainer.cshtml"
using static System.Convert;

#line default
#line hidden
    
    #line 11 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 13 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 14 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 6 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 7 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 8 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 9 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 4 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 17 "_ArticleContainer.cshtml"
using static QuaviLio.SatoriReader.Mobile.HtmlRenderHelpers;

#line default
#line hidden
    
    #line 10 "_ArticleContainer.cshtml"
using static QuaviLio.Meltetec.Common.StringExtensionMethods;

#line default
#line hidden
    
    #line 15 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 1 "_ArticleContainer.cshtml"
using System.IO;

#line default
#line hidden
    
    #line 2 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 1 "_ArticleContainer.cshtml"

#line default
#line hidden
    
    #line 16 "_ArticleContainer.cshtml"
using NodaTime;

#line default
#line hidden
    using Newtonsoft.Json;

    [GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.10.0.230")]
    public class _ArticleContainer : RazorBase
    {
        public override void Execute()
        {

#line 39 "_ArticleContainer.cshtml"
 var m = GetModel<ArticlePageViewModel>();

#line default
#line hidden

WriteLiteral("\r\n<style>\r\n    #article-late-loading-message {\r\n        display:none;\r\n        border:solid 1px #999999;\r\n" +
"        border-radius: 3px;\r\n        color:#999999;\r\n        padding:20px;\r\n        margin-bottom:20px;\r\n" +
"        text-align:center;\r\n    }\r\n\r\n    #article-late-loading-message .headline\r\n    {\r\n        font-size:17px;\r\n" +
"        margin-bottom:10px;\r\n    }\r\n\r\n    #article-late-loading-message .note\r\n    {\r\n        font-size:15px;\r\n" +
"        font-weight:normal;\r\n    }\r\n</style>\r\n");

#line 40 "_ArticleContainer.cshtml"
      if (m.Current.IsAccessibleForUser(m.Session))
        {

#line default
#line hidden

WriteLiteral("    <div id=\"article-content\" class=\"article-standard\"></div>\r\n    <div id=\"article-late-loading-message\">\r\n" +
"        <div class=\"headline\">Loading content from web...</div>\r\n        <div class=\"note\">Note" +
" that you can pre-download content to your device for faster and/or offline access b" +
"y adjusting your <a");

WriteAttribute("href", " href=\"", "\"", Tuple.Create("", (object)(GenerateNavigationUrl(PageIdentifier.Preferences)), false));

WriteLiteral(">preferences</a>.</div>\r\n    </div>\r\n");

#line 53 "_ArticleContainer.cshtml"
        }

        else
        {

#line default
#line hidden

WriteLiteral("    <div id=\"pro-content-message\">\r\n        <h3>This article is available to subscribers</h3>\r\n" +
"        <p style=\"font-weight:500;\">\r\n");

#line 60 "_ArticleContainer.cshtml"
                     if (m.Session == null)
                    {

#line default
#line hidden

WriteLiteral("                <a");

WriteAttribute("href", " href=\"", "\"", Tuple.Create("", (object)(GenerateNavigationUrl(PageIdentifier.SignUp)), false));

WriteLiteral(">Subscribe now</a>\r\n");

#line 62 "_ArticleContainer.cshtml"
                    }

                    else
                    {

#line default
#line hidden

WriteLiteral("                <a");

WriteAttribute("href", " href=\"", "\"", Tuple.Create("", (object)(GenerateNavigationUrl(PageIdentifier.Subscribe)), false));

WriteLiteral(">Subscribe now</a>\r\n");

#line 66 "_ArticleContainer.cshtml"
                    }

#line default
#line hidden
WriteLiteral("            for instant access.\r\n        </p>\r\n        <p>\r\n" +
"            <b>Looking for our free content?</b><br /> \r\n            " +
"The first two episodes of \r\n            <a");

WriteAttribute("href", " href=\"", "\"", Tuple.Create("", (object)(GenerateNavigationUrl(PageIdentifier.Series)), false));

WriteLiteral(">every series</a>\r\n            are included in free subscriptions.\r\n        " +
"</p>\r\n        <p>\r\n            Thank you for using <span style=\"whi" +
"te-space:nowrap\">Satori Reader!</span>\r\n        </p>\r\n    </div>\r\n" +
"");

#line 80 "_ArticleContainer.cshtml"
        }

#line default
#line hidden

        }
    }
}
#pragma warning restore 1591
