#pragma warning disable 1591

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    #line hidden
    using System.Linq;
    using QuaviLio.SatoriReader.Mobile;
    using QuaviLio.Meltetec.Common;
    
    #line default
    #line hidden
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class SignInMagic : RazorBase
    {
#line hidden
#pragma warning disable 0169
        public override void Execute()
        {
#line 1 "SignInMagic.cshtml"
 
    SignInPageViewModel m = GetModel<SignInPageViewModel>();
    UserSession session = m.Session;

#line default
#line hidden
            WriteLiteral(@"
<style type=""text/css"">
    /* Remove build number from footer on this page */
    #build-number { display:none; }

    body {
        background-color: #ff9300;
    }

    #status-bar {
        background-color: #ff9300;
    }

    h1.facebook {
        font-size:52px;
    }

    .main {
        background-color:transparent;
    }

    .description {
        color:white;
        border:solid 1px white;
        border-radius:5px;
        padding:15px;
    }

    a {
        color:white;
        border-bottom: dotted 1px white;
    }

    #sign-in-result {
        border: solid 1px #ffffff;
        background-color:#ee8800;
        color:#ffffff;
        margin-bottom:20px;
    }

</style>
<script>

    var ajax = null;
    function signIn() {

        var result = document.getElementById(""sign-in-result"");

        var onBegin = function (state) {
            showSuccessMessage(result, ""Just a moment, please..."");
        }

        var onDone = function (state, status, responseText) {
            var parsed = (responseText == null) ? null : JSON.parse(responseText);
            if (status == 200 && parsed != null && parsed.success == true) {
                showSuccessMessage(result, ""<strong>Success</strong>. You have been signed in."");
                setTimeout(function () { NavigationHelper.navigate(""");
#line 101 "SignInMagic.cshtml"
                                                               Write(HtmlRenderHelpers.GenerateNavigationUrl(m.SignedInUserNextPage, m.SignedInUserNextPageParameters));

#line default
#line hidden
            WriteLiteral("\"); }, 1000);\r\n            }\r\n            else {\r\n                showErrorMessage(result" +
", \"<strong>Error signing in: </strong> \" + ((parsed != null && parsed.message) ? parsed.message : \"Please try again.\"));\r\n            }   \r" +
"\n        }\r\n\r\n        var content = { \"token\": \"");
#line 107 "SignInMagic.cshtml"
                              Write(m.MagicSignInToken);

#line default
#line hidden
            WriteLiteral(@""" };
        var json = JSON.stringify(content);

        var ajax = new AjaxHelper();
        ajax.send(""POST"", ""/api/sessions"", json, null, onBegin, null, null, onDone, window, 0);
        return false;
    }

    $(function () { signIn(); });
    
</script>

<div class=""main"">
    <div class=""special-workflow"">
      <form class=""pure-form pure-form-stacked"" action=""#"" id=""sign-in-form"" onsubmit=""return false;"">
        <h1>Sign in</h1>
        <div id=""sign-in-result"" class=""result-message"">Looking for token...</div>

        <div class=""bottom-spacer""></div>
      </form>
    </div>
</div>");
        }
#pragma warning restore 0169
    }
}
#pragma warning restore 1591
