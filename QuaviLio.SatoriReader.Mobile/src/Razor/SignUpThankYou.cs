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
    public class SignUpThankYou : RazorBase
    {
#line hidden
#pragma warning disable 0169
        public override void Execute()
        {
#line 1 "SignUpThankYou.cshtml"
 
    SignUpThankYouPageViewModel m = GetModel<SignUpThankYouPageViewModel>();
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
        background-color: transparent;
    }

    #sign-up-result {
        display:block;
        border: solid 1px #ffffff;
        background-color:#ee8800;
        color:#ffffff;
        font-size:17px;
    }

    a {
        color: white;
        border-bottom: dotted 1px white;
    }
</style>
<script>
    
    function cancel() {
        NavigationHelper.navigate(""");
#line 45 "SignUpThankYou.cshtml"
                           Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Welcome));

#line default
#line hidden
            WriteLiteral(@""");
    }

</script>

<div class=""main"">
    <div class=""special-workflow"">

        <h1>Success</h1>

        <div class=""alert alert-success result-message"" id=""sign-up-result"">
            <p>
                <b>Thank you for signing up!</b>
            </p>
            <p>
                A confirmation email has been sent to <b>");
#line 56 "SignUpThankYou.cshtml"
                                                   Write(m.EmailAddress);

#line default
#line hidden
            WriteLiteral(@"</b>.
            </p>
            <p>
                Please click the link in the email to verify your address.
                When you do so, you will be redirected back to this app and automatically signed in.
            </p>
            <p>
                To manually return to the Sign In page, <a");
#line 62 "SignUpThankYou.cshtml"
            WriteAttribute("href", " href=\"", "\"", Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignIn), false));

#line default
#line hidden
            WriteLiteral(">click here</a>\r\n            </p>\r\n        </div>\r\n            \r\n        <" +
"div class=\"bottom-spacer\"></div>\r\n    </div>\r\n</div>\r\n\r\n");
        }
#pragma warning restore 0169
    }
}
#pragma warning restore 1591
