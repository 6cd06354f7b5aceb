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
    public class SignOut : RazorBase
    {
#line hidden
#pragma warning disable 0169
        public override void Execute()
        {
#line 1 "SignOut.cshtml"
 
    SignOutPageViewModel m = GetModel<SignOutPageViewModel>();
    UserSession session = m.Session;

#line default
#line hidden
            WriteLiteral(@"

<style>
    /* Remove build number from footer on this page */
    #build-number { display:none; }
</style>

<div class=""main"">
    <div class=""content-safe"">
        <div class=""content-no-control-panel"">
            <h1>Sign Out</h1>
");
#line 14 "SignOut.cshtml"
            
#line default
#line hidden
#line 14 "SignOut.cshtml"
             if (m.SuccessfullySignedOut)
            {

#line default
#line hidden
            WriteLiteral("                <div class=\"alert alert-success\" id=\"sign-out-result\"><strong>Succ" +
"ess!</strong> You have been signed out successfully.</div>\r\n");
            WriteLiteral("                <p>Thanks for using Satori Reader! Hope to see you again soon.</p>\r\n");
#line 17 "SignOut.cshtml"
            } else {

#line default
#line hidden
            WriteLiteral("                <div class=\"alert alert-error\" id=\"sign-out-result\"><strong>Unexpect" +
"ed error. </strong> We were unable to log you out. If this problem persists, p" +
"lease contact support@app.example for help.</div>\r\n");
            WriteLiteral("                <p>Thanks for using Satori Reader! Hope to see you again soon.</p>\r\n");
#line 20 "SignOut.cshtml"
            }

#line default
#line hidden
            WriteLiteral("        </div>\r\n    </div>\r\n</div>\r\n");
        }
#pragma warning restore 0169
    }
}
#pragma warning restore 1591
