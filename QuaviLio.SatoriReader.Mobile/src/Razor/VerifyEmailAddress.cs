namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System.CodeDom.Compiler;

#line 2 "..\..\Razor\VerifyEmailAddress.cshtml"
using QuaviLio.SatoriReader.Mobile;

#line default
#line hidden

    [GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class VerifyEmailAddress : RazorBase
    {
#line hidden

        public override void Execute()
        {

#line 2 "..\..\Razor\VerifyEmailAddress.cshtml"
   
    VerifyEmailAddressPageViewModel viewModel = this.GetModel<VerifyEmailAddressPageViewModel>();

#line default
#line hidden

WriteLiteral("\r\n<style type=\"text/css\">\r\n\r\n    \r\n\r\n    h1 {\r\n        padding-top:10px;\r\n    }\r\n\r\n</" +
"style>\r\n<script>\r\n\r\n    function init() {\r\n        StatusHelper.register(onStatusUpd" +
"ate, \"");

#line 27 "..\..\Razor\VerifyEmailAddress.cshtml"
                                    Write(viewModel.StatusChannelID);

#line default
#line hidden

WriteLiteral("\", this);\r\n        StatusHelper.openChannel(\"");

#line 28 "..\..\Razor\VerifyEmailAddress.cshtml"
                              Write(viewModel.StatusChannelID);

#line default
#line hidden

WriteLiteral("\");\r\n    }\r\n\r\n    function onStatusUpdate(code, message, payload) {\r\n        var result = $" +
"(\"#VerificationResult\");\r\n        showSuccessMessage(result, message);\r\n\r\n        if (" +
"code == \"");

#line 33 "..\..\Razor\VerifyEmailAddress.cshtml"
            Write(StatusManager.StatusCodes.DONE);

#line default
#line hidden

WriteLiteral("\") {\r\n            \r\n        }\r\n        else if (code == \"");

#line 35 "..\..\Razor\VerifyEmailAddress.cshtml"
                 Write(StatusManager.StatusCodes.ERROR);

#line default
#line hidden

WriteLiteral("\") {\r\n            // The message is already up.\r\n            \r\n        }\r\n     " +
"   else if (code == \"");

#line 38 "..\..\Razor\VerifyEmailAddress.cshtml"
                 Write(StatusManager.StatusCodes.REDIRECT_TO_ACCOUNT);

#line default
#line hidden

WriteLiteral("\") {\r\n            // Redirect to the Series page\r\n            setTimeout(function" +
" () { NavigationHelper.navigate(\"");

#line 40 "..\..\Razor\VerifyEmailAddress.cshtml"
                                             Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Account));

#line default
#line hidden

WriteLiteral("\"); }, 1000);\r\n        }\r\n        else if (code == \"");

#line 42 "..\..\Razor\VerifyEmailAddress.cshtml"
                 Write(StatusManager.StatusCodes.REDIRECT_TO_DEVICE_SETTINGS);

#line default
#line hidden

WriteLiteral("\") {\r\n            // Redirect to the Series page\r\n            setTimeout(function" +
" () { NavigationHelper.navigate(\"");

#line 44 "..\..\Razor\VerifyEmailAddress.cshtml"
                                             Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.DeviceSettings));

#line default
#line hidden

WriteLiteral("\"); }, 1000);\r\n        }\r\n        else if (code == \"");

#line 46 "..\..\Razor\VerifyEmailAddress.cshtml"
                 Write(StatusManager.StatusCodes.REDIRECT_TO_SYNC);

#line default
#line hidden

WriteLiteral("\") {\r\n            // Redirect to the Series page\r\n            setTimeout(function" +
" () { NavigationHelper.navigate(\"");

#line 48 "..\..\Razor\VerifyEmailAddress.cshtml"
                                             Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Synchronize));

#line default
#line hidden

WriteLiteral("\"); }, 1000);\r\n        }\r\n        else if (code == \"");

#line 50 "..\..\Razor\VerifyEmailAddress.cshtml"
                 Write(StatusManager.StatusCodes.REDIRECT_TO_SIGN_IN);

#line default
#line hidden

WriteLiteral("\") {\r\n            // Redirect to the Series page\r\n            setTimeout(function" +
" () { NavigationHelper.navigate(\"");

#line 52 "..\..\Razor\VerifyEmailAddress.cshtml"
                                             Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignIn));

#line default
#line hidden

WriteLiteral(@"""); }, 1000);
        }
    }

</script>

<div class=""main"">
    <div class=""content-safe"">
        <div class=""content-no-control-panel"">
            <h1>Verify Email Address</h1>
            <div class=""alert alert-success"" id=""VerificationResult"">One moment, please...</div>
        </div>
    </div>
</div>
");

        }
    }
}
#pragma warning restore 1591
