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
    public class SignIn : RazorBase
    {
#line hidden
#pragma warning disable 0169
        public override void Execute()
        {
#line 1 "SignIn.cshtml"
  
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

    .main {
        background-color:transparent;
    }

    #cancel-button {
        width: 130px;
        background-color: #ff9300;
    }

    #sign-in-button {
        margin-top:0;
        float: right;
        width: 130px;
    }

    #sign-in-button:disabled {

    }

    #sign-in-facebook-button {
        border: solid 3px #ffffff;
        width: 100%;
        margin-bottom:20px;
    }

    #sign-up-button {
        border: solid 3px #ffffff;
        width: 100%;
    }

    #sign-in-result {
        border: solid 1px #ffffff;
        background-color:#ee8800;
        color:#ffffff;
    }

    .forgot-password {
        margin-top:20px;
        margin-bottom:20px;
    }

    .forgot-password a {
        color:white;
        border-bottom: dotted 1px white;
    }

    .or {
        text-align:center;
        margin:0 auto;
        font-style:oblique;
        color:white;
        font-size:20px;
        margin:10px;
    }

    .facebook-sunset {
        margin-top:20px;
        margin-bottom:20px;
    }

    .facebook-sunset a {
        color:white;
        border-bottom: dotted 1px white;
    }

</style>
<script>
    var ajax = null;
    function signIn() {

        // Try to dismiss the keyboard
        document.getElementById(""username"").blur();
        document.getElementById(""password"").blur();

        var result = document.getElementById(""sign-in-result"");
        var button = document.getElementById(""sign-in-button"");
        var username = document.getElementById(""username"").value.trim();
        var password = document.getElementById(""password"").value.trim();

        if (username.length == 0 || password.length == 0) {
            showErrorMessage(result, ""Please enter a username and password."");
            return false;
        }

        var originalButtonText = button.innerHTML;

        var onBegin = function (state) {
            showSuccessMessage(result, ""<strong>Working...</strong>"");
            button.innerHTML = ""Signing in..."";
            button.disabled = true;
        }

        var onDone = function (state, status, responseText) {
            var parsed = (responseText == null) ? null : JSON.parse(responseText);
            if (status == 200 && parsed != null && parsed.success == true) {
                showSuccessMessage(result, ""<strong>Success</strong>. You have been signed in."");
                setTimeout(function () { NavigationHelper.navigate(""");
#line 130 "SignIn.cshtml"
                                                               Write(HtmlRenderHelpers.GenerateNavigationUrl(m.SignedInUserNextPage, m.SignedInUserNextPageParameters));

#line default
#line hidden
            WriteLiteral(@"""); }, 1000);
            }
            else {
                showErrorMessage(result, ""<strong>Error signing in: </strong> "" + ((parsed != null && parsed.message) ? parsed.message : ""Please try again.""));

                button.innerHTML = originalButtonText;
                button.disabled = false;
            }   
        }

        var content = { ""username"": username, ""password"": password };
        var json = JSON.stringify(content);

        var ajax = new AjaxHelper();
        ajax.send(""POST"", ""/api/sessions"", json, null, onBegin, null, null, onDone, window, 0);

        return false;
    }

    function cancel() {
        NavigationHelper.navigate(""");
#line 152 "SignIn.cshtml"
                           Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Welcome));

#line default
#line hidden
            WriteLiteral("\");\r\n    }\r\n\r\n    function createNewAccount() {\r\n        NavigationHelper.navigate(\"");
#line 156 "SignIn.cshtml"
                           Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignUp));

#line default
#line hidden
            WriteLiteral("\");\r\n    }\r\n\r\n    function signInFacebook() {\r\n        NavigationHelper.navigate(\"");
#line 160 "SignIn.cshtml"
                           Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignInFacebook));

#line default
#line hidden
            WriteLiteral(@""");
    }

</script>

<div class=""main"">
    <div class=""special-workflow"">
      <form class=""pure-form pure-form-stacked"" action=""#"" id=""sign-in-form"" onsubmit=""return false;"">
        <h1>Sign in</h1>
        <div><input type=""text"" placeholder=""email address"" id=""username"" spellcheck=""false"" autocorrect=""off"" autocomplete=""off"" autocapitalize=""off"" /></div>
        <div><input type=""password"" placeholder=""password"" id=""password"" /></div>
        <div>
            <button type=""button"" class=""pure-button cancel"" id=""cancel-button"" onclick=""cancel();"">Cancel</button>
            <button type=""submit"" class=""pure-button pure-button-primary"" id=""sign-in-button"" onclick=""signIn();"">Sign in</button>
            <div id=""sign-in-result"" class=""result-message""></div>
        </div>
        <div class=""forgot-password""><a");
#line 183 "SignIn.cshtml"
            WriteAttribute("href", " href=\"", "\"", Tuple.Create<string, object, bool>("", m.ForgotPasswordUrl, false));

#line default
#line hidden
            WriteLiteral(" target=\"_blank\">I forgot my password</a></div>\r\n\r\n        <div class=\"or\">&mdash;or&mdash;</div>\r\n\r\n        \r\n        <button type=\"button\" class=\"pure-button pure-button-primary\" id=\"sign-up-button\" onclick=\"createNewAccount();\">Create a new account</button>\r\n\r\n        <div class=\"or\">...</div>\r\n\r\n        <div class=\"facebook-sunset\"><a href=\"https://www.app.example/facebook-sunset\" target=\"_blank\">What happened to the Facebook sign-in button?</a></div>\r\n\r\n        <div class=\"bottom-spacer\"></div>\r\n      </form>\r\n    </div>\r\n</div>");
        }
#pragma warning restore 0169
    }
}
#pragma warning restore 1591
