#pragma warning disable 1591

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    #line 1 "..\klerik-pages\BrowserAdHoc.cshtml"
using QuaviLio.Auth;

    #line default
    #line hidden
    
    #line 2 "..\klerik-pages\BrowserAdHoc.cshtml"

    #line default
    #line hidden
    
    #line 2 "..\klerik-pages\_Page.cshtml"
using Newtonsoft.Json;

    #line default
    #line hidden
    
    #line 3 "..\klerik-pages\BrowserAdHoc.cshtml"

    #line default
    #line hidden
    
    #line 4 "..\klerik-pages\BrowserAdHoc.cshtml"

    #line default
    #line hidden
    
    #line 5 "..\klerik-pages\BrowserAdHoc.cshtml"

    #line default
    #line hidden
    
    #line 6 "..\klerik-pages\BrowserAdHoc.cshtml"

    #line default
    #line hidden
    
    #line 7 "..\klerik-pages\BrowserAdHoc.cshtml"

    #line default
    #line hidden
    
    #line 8 "..\klerik-pages\BrowserAdHoc.cshtml"

    #line default
    #line hidden
    
    #line 9 "..\klerik-pages\BrowserAdHoc.cshtml"
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class BrowserAdHoc : RazorBase
    {
        public override void Execute()
        {

#line 1 "..\klerik-pages\BrowserAdHoc.cshtml"
var viewModel = GetModel<BrowserAdHocTestingPageViewModel>();

#line default
#line hidden
WriteLiteral("\r\n\r\n<script>\r\n    function go() {\r\n        var result = document.getElementById" +
"(\"result\");\r\n        var button = document.getElementById(\"button\");\r\n\r\n        v" +
"ar originalButtonText = button.innerHTML;\r\n\r\n        var onBegin = function (st" +
"ate) {\r\n            showResult(\"Working...\");\r\n            button.innerHTML = \"" +
"Working...\";\r\n            button.disabled = true;\r\n        }\r\n\r\n        var onDo" +
"ne = function (state, status, responseText) {\r\n            var parsed = (response" +
"Text == null) ? null : JSON.parse(responseText);\r\n            if (status == 200 && " +
"parsed != null && parsed.success == true) {\r\n                showResult(parsed.mes" +
"sage);\r\n            }\r\n            else {\r\n                showResult((parsed != null) ? parsed.messa" +
"ge : \"Unable to complete the request. Please try again.\");\r\n            }   \r\n\r\n            button.innerHTML = originalButtonText;\r\n   " +
"             button.disabled = false;\r\n        }\r\n\r\n        var ajax = new Ajax" +
"Helper();\r\n        ajax.send(\"GET\", \"/api/adhoctesting\", null, null, onBegin, null" +
", null, onDone, window, 0);\r\n        return false;\r\n    }\r\n\r\n    function showRe" +
"sult(result) {\r\n        document.getElementById(\"result\").value = result;\r\n    }\r" +
"\n</script>\r\n<style>\r\n\r\n</style>\r\n\r\n<div");

WriteLiteral(" class=\"main\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"content-safe\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"content-no-control-panel\"");

WriteLiteral(">\r\n            <p>\r\n                <button");

WriteLiteral(" id=\"button\"");

WriteLiteral(" onclick=\"go();\"");

WriteLiteral(">Click to invoke AdHocTesting API call</button>\r\n                <textare" +
"a");

WriteLiteral(" id=\"result\"");

WriteLiteral(" style=\"width:100%; height:300px;\"");

WriteLiteral("></textarea>\r\n            </p>\r\n\r\n\r\n            <div");

WriteLiteral(" id=\"article-discussion\"");

WriteLiteral(">\r\n                <div");

WriteLiteral(" id=\"article-load-discussion-container\"");

WriteLiteral("><div");

WriteLiteral(" id=\"article-load-discussion\"");

WriteLiteral(" onclick=\"loadDiscussion(\'announcements\');\"");

WriteLiteral(">Load Discussion</div></div>\r\n            </div>\r\n            \r\n");

#line 69 "..\klerik-pages\BrowserAdHoc.cshtml"
// The discussion the page's Load Discussion button opens, as the discussion pages give it.
RenderPartial<_Discussion, DiscussionViewModel>(new _Discussion(), new DiscussionViewModel("announcements", null, false, viewModel.EffectiveTheme == QuaviLio.Meltetec.Common.Theme.Dark));

#line default
#line hidden
WriteLiteral("\r\n        </div>\r\n    </div>\r\n</div>");

        }
    }
}
#pragma warning restore 1591
