#pragma warning disable 1591

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    #line hidden
    using System;
    using System.Linq;
    using QuaviLio.SatoriReader.Mobile;
    using QuaviLio.Meltetec.Common;
    
    #line default
    #line hidden
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class SignInFacebook : RazorBase
    {
#line hidden
#pragma warning disable 0169
        public override void Execute()
        {
#line 1 "SignInFacebook.cshtml"
 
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

    #magic-token-container {
        display:none;
    }

    #magic-token-result {
        display:none;
        border: solid 1px #ffffff;
        background-color:#ee8800;
        color:#ffffff;
        margin-bottom:20px;
    }

    #launch-sign-in-page-button {
        border: solid 3px #ffffff;
        width: 100%;
    }

    #apply-magic-token-button {
        border: solid 3px #ffffff;
        width: 100%;
    }

</style>
<script>

    function showMagicToken() {
        $(""#magic-token-container"").fadeIn(300);
    }

    function applyMagicToken() {
        var token = document.getElementById(""magic-token"").value;
        var result = document.getElementById(""magic-token-result"");
        var button = document.getElementById(""apply-magic-token-button"");

        if (token == null || token.trim().length == 0) {
            showErrorMessage(result, ""Please enter a magic token."");
            return false;
        }

        var originalButtonText = button.innerHTML;

        var onBegin = function (state) {
            showSuccessMessage(result, ""<strong>Working...</strong>"");
            button.innerHTML = ""Applying..."";
            button.disabled = true;
        }

        var onDone = function (state, status, responseText) {
            var parsed = (responseText == null) ? null : JSON.parse(responseText);
            if (status == 200 && parsed != null && parsed.success == true) {
                showSuccessMessage(result, ""<strong>Success</strong>. You have been signed in."");
                setTimeout(function () { NavigationHelper.navigate(""");
#line 117 "SignInFacebook.cshtml"
                                                               Write(HtmlRenderHelpers.GenerateNavigationUrl(m.SignedInUserNextPage, m.SignedInUserNextPageParameters));

#line default
#line hidden
            WriteLiteral(@"""); }, 1000);
            }
            else {
                showErrorMessage(result, ""The specified magic token does not seem to be correct. Please double-check and try again."");

                button.innerHTML = originalButtonText;
                button.disabled = false;
            }   
        }

        var content = { ""token"": token };
        var json = JSON.stringify(content);

        var ajax = new AjaxHelper();
        ajax.send(""POST"", ""/api/sessions"", json, null, onBegin, null, null, onDone, window, 0);
        return false;
    }
    
</script>

<div class=""main"">
    <div class=""special-workflow"">
        <form class=""pure-form pure-form-stacked"" action=""#"" id=""sign-in-form"" onsubmit=""return false;"">
            <h1 class=""facebook"">Facebook</h1>
            <p class=""description"">
                <b>Tap below to launch a sign-in window in your browser.</b>
                After you sign in there, you will be redirected back to this app.
            </p>

            <a class=""pure-button pure-button-primary"" id=""launch-sign-in-page-button""");
#line 152 "SignInFacebook.cshtml"
            WriteAttribute("href", " href=\"", "\"", Tuple.Create<string, object, bool>("", m.FacebookSignInUrl, false));

#line default
#line hidden
            WriteLiteral(@" target=""_blank"">Launch external sign-in</a>

            <p><a id=""cancel-button""");
#line 154 "SignInFacebook.cshtml"
            WriteAttribute("href", " href=\"", "\"", Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignIn), false));

#line default
#line hidden
            WriteLiteral(@">Cancel</a></p>
            <p><a onclick=""showMagicToken();"">I have a magic token</a></p>

            <div id=""magic-token-container"">
                <h2>Magic token</h2>
                <div><input type=""text"" placeholder=""magic token"" id=""magic-token"" spellcheck=""false"" autocorrect=""off"" autocomplete=""off"" autocapitalize=""off"" /></div>
                <div id=""magic-token-result"" class=""result-message""></div>
                <button type=""submit"" class=""pure-button pure-button-primary"" id=""apply-magic-token-button"" onclick=""applyMagicToken();"">Apply</button>
            </div>

            <div class=""bottom-spacer""></div>
        </form>
    </div>
</div>");
        }
#pragma warning restore 0169
    }
}
#pragma warning restore 1591
