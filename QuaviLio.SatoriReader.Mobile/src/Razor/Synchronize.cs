namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System.CodeDom.Compiler;

#line 2 "..\..\Razor\Synchronize.cshtml"
using QuaviLio.SatoriReader.Mobile;

#line default
#line hidden

    [GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.2.0.177")]
    public class Synchronize : RazorBase
    {
#line hidden

        public override void Execute()
        {

#line 2 "..\..\Razor\Synchronize.cshtml"
 
    SynchronizePageViewModel viewModel = this.GetModel<SynchronizePageViewModel>();
    QuaviLio.Meltetec.Common.UserSession session = viewModel.Session;

#line default
#line hidden

WriteLiteral(@"
<style>
    /* Remove build number from footer on this page */
    #build-number { display:none; }

    html, body {
        margin: 0;
        padding: 0;
        height: 100%;
    }

    /* Override for the status bar on this page */
    #status-bar {
        background-color: #cccccc;
    }

    #synchronize {
        width: 100%;
        height: 100%;
        display: -webkit-box;
        display: -moz-box;
        display: -ms-flexbox;
        display: -webkit-flex;
        display: flex;
        -ms-flex-direction: column;
        -moz-flex-direction: column;
        -webkit-flex-direction: column;
        flex-direction: column;

        width: 100%;
        height:100%;
        font-family: Roboto;
    }

    #synchronize-top-container {
        padding-top: 40px;
        padding-bottom: 30px;
    }

    #synchronize-bottom-container {
        -webkit-box-flex: 1;
        -moz-box-flex: 1;
        -webkit-flex: 1;
        -ms-flex: 1;
        flex: 1;
        background-image: url('images/welcome.jpg');
        background-size: cover;
        background-position: center 30%;
    }

    #synchronize .welcome {
        background-color: white;
        text-align: center;
        text-transform: uppercase;
        font-weight: 400;
        font-size: 22px;
        letter-spacing: 8px;
        margin: 0;
        padding-bottom: 10px;
    }

    #synchronize .name {
        background-color: white;
        text-align: center;
        font-size: 52px;
        color: orange;
        font-weight: 300;
        margin: 0;
    }

    #synchronize-status {
        background-color: dodgerblue;
        text-align: center;
        color: white;
        min-height: 50px;
        padding: 10px 10px;
        vertical-align: middle;
        display: flex;
        justify-content: center;
        align-items: center;
    }

    #synchronize-action {
        display:none;
        background-color: transparent;
        text-align: center;
    }

    #error-actions {
        display:none;
        background-color:transparent;
        text-align:center;
        padding-top:20px;
    }

    #synchronize-action button {
        margin-top: 20px;
    }

    #synchronize-footer-logo {
        display: none;
    }

    ");
WriteLiteral(@"@media (min-height:400px) {
        #synchronize-footer-logo {
            display: block;
            position: absolute;
            bottom: 30px;
            left: 0;
            right: 0;
            text-align: center;
        }

        #synchronize-footer-logo img {
            width: 115px;
            height: auto;
        }
    }

    .pure-button {
        margin-bottom:10px;
    }

    #error-action-report {
        margin-top:10px;
    }

    #error-action-report-result {
        color:white;
        font-size:15px;
        padding:10px;
        margin:0 10px;
        background-color:dodgerblue;
    }

    #error-action-report-result {
        display:none;
    }

    #report-error-divider {
        height:1px;
        width:150px;
        background-color:white;
        margin-left:auto;
        margin-right:auto;
    }

    /* --- Dark mode changes --- */
    body.theme-dark {
        background-color: #27282A;
    }

    body.theme-dark #status-bar {
        background-color:#ee8800;
    }

    body.theme-dark #synchronize .welcome {
        background-color:#27282A;
        color:rgba(255,255,255,0.50);
    }

    body.theme-dark #synchronize .name {
        background-color:#27282A;
        color:rgba(255,255,255,0.90);
    }

    body.theme-dark #synchronize-status {
        background-color:rgba(0, 28, 55, 0.30);
        color:#ffffff;
    }

</style>
<script>

    logger = null;
    componentName = ""SynchronizePage"";
    
    function init() {
        try {
            var logger = ");

#line 265 "..\..\Razor\Synchronize.cshtml"
             this.RenderPartial<_MobileLogger, SynchronizePageViewModel>(new _MobileLogger(), viewModel);

#line default
#line hidden

WriteLiteral(";\r\n\r\n            logScriptMessageSafely(false, \"Starting init...\");\r\n            StatusHelp" +
"er.register(onStatusUpdate, \"");

#line 267 "..\..\Razor\Synchronize.cshtml"
                                        Write(viewModel.StatusChannelID);

#line default
#line hidden

WriteLiteral("\", this);\r\n            StatusHelper.openChannel(\"");

#line 268 "..\..\Razor\Synchronize.cshtml"
                                  Write(viewModel.StatusChannelID);

#line default
#line hidden

WriteLiteral("\");\r\n            logScriptMessageSafely(false, \"Finished init...\");\r\n        }\r\n        cat" +
"ch (e) {\r\n            showErrorPanel();\r\n            logScriptMessageSafely(true, \"Erro" +
"r in init()...\" + e);\r\n        }\r\n    }\r\n\r\n    function onStatusUpdate(code, message, p" +
"ayload) {\r\n        try {\r\n            updateStatus(message);\r\n\r\n            if (c" +
"ode == \"");

#line 279 "..\..\Razor\Synchronize.cshtml"
                Write(StatusManager.StatusCodes.DONE);

#line default
#line hidden

WriteLiteral("\") {\r\n                // Ready to get out of here.\r\n                setTimeout(f" +
"unction () { NavigationHelper.navigate(\"");

#line 281 "..\..\Razor\Synchronize.cshtml"
                                                 Write(viewModel.SuccessNextPageSatoriUrl);

#line default
#line hidden

WriteLiteral("\"); }, 1000);\r\n            }\r\n            else if (code == \"");

#line 283 "..\..\Razor\Synchronize.cshtml"
                        Write(StatusManager.StatusCodes.SYNC_IN_PROGRESS_OK_TO_NAVIGATE_AWAY);

#line default
#line hidden

WriteLiteral("\") {\r\n                $(\"#synchronize-action\").fadeIn(300);\r\n            }\r\n         " +
"   else if (code == \"");

#line 286 "..\..\Razor\Synchronize.cshtml"
                        Write(StatusManager.StatusCodes.REDIRECT_TO_SIGN_IN);

#line default
#line hidden

WriteLiteral("\") {\r\n                setTimeout(function () { NavigationHelper.navigate(\'");

#line 287 "..\..\Razor\Synchronize.cshtml"
                                                              Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignIn));

#line default
#line hidden

WriteLiteral("\'); }, 1000);\r\n            }\r\n            else if (code == \"");

#line 289 "..\..\Razor\Synchronize.cshtml"
                        Write(StatusManager.StatusCodes.ERROR);

#line default
#line hidden

WriteLiteral(@""") {
                // Show the error actions panel
                showErrorPanel();
            }
        }
        catch (e) {
            showErrorPanel();
            logScriptMessageSafely(true, ""Error in onStatusUpdate()..."" + e);
        }
    }

    function showErrorPanel() {
        $(""#error-actions"").fadeIn(300);
    }

    function continueSyncInBackground() {
        NavigationHelper.navigate(""");

#line 303 "..\..\Razor\Synchronize.cshtml"
                              Write(viewModel.SuccessNextPageSatoriUrl);

#line default
#line hidden

WriteLiteral(@""");
    }

    function cancel() {
        NavigationHelper.navigate(""");

#line 307 "..\..\Razor\Synchronize.cshtml"
                              Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series));

#line default
#line hidden

WriteLiteral(@""");
    }

    function retry() {
        NavigationHelper.navigate(""");

#line 311 "..\..\Razor\Synchronize.cshtml"
                              Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Synchronize));

#line default
#line hidden

WriteLiteral(@""");
    }

    function signOut() {
        NavigationHelper.navigate(""");

#line 315 "..\..\Razor\Synchronize.cshtml"
                              Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignOut));

#line default
#line hidden

WriteLiteral(@""");
    }

    function updateStatus(message) {
        $(""#synchronize-status"").html(message);
    }

    var diagnosticBumps = 0;
    function bumpDiagnostics() {
        diagnosticBumps++;
        if (diagnosticBumps >= 5) {
            showErrorPanel();
        }
    }

    function sendLogs() {
        var button = document.getElementById(""error-action-report"");
        var result = document.getElementById(""error-action-report-result"");
        var originalButtonText = button.innerHTML;

        var onBegin = function (state) {
            button.disabled = true;
            showSuccessMessage(result, ""Sending error logs..."");
        }

        var onDone = function (state, status, responseText) {
            var parsed = (responseText == null) ? null : JSON.parse(responseText);
            if (status == 200 && parsed != null && parsed.success == true) {
                button.innerHTML = ""Reported error. Thank you!"";
                var message =
                    ""Successfully sent logs. <b>Thank you!</b> We'll do our best to fix this promptly. "" +
                    ""In the meantime, please try signing out and then signing back in."";
                showSuccessMessage(result, message);
            }
            else {
                showErrorMessage(result, (parsed != null) ? parsed.message : ""Unable to send logs. Please try again."");
                button.innerHTML = originalButtonText;
                button.disabled = false;
            }   
        }

        var ajax = new AjaxHelper();
        ajax.send(""POST"", ""/api/logs"", null, null, onBegin, null, null, onDone, window, 0);
    }

    function logScriptMessageSafely(isError, message) {
        try {
            var level = (isError) ? LoggingLevel.Error : LoggingLevel.Info;
            logger.log(level, componentName, message);
        }
        catch (e) {
            
        }
    }
</script>



<div id=""synchronize"" ontouchmove=""event.preventDefault();"">

    <div id=""synchronize-top-container"">
        <div class=""welcome"">Welcome back</div>
        <div class=""name"">");

#line 385 "..\..\Razor\Synchronize.cshtml"
                     Write(session.FirstName);

#line default
#line hidden

WriteLiteral("</div>\r\n    </div>\r\n    <div id=\"synchronize-bottom-container\">\r\n\r\n        <" +
"div id=\"synchronize-status\">Initializing...</div>\r\n        <div id=\"synchronize-" +
"action\">\r\n            <button class=\"pure-button pure-button-primary\" onclick=" +
"\"continueSyncInBackground();\">Continue sync in background</button>\r\n        </" +
"div>\r\n        <div id=\"error-actions\">\r\n            <button class=\"pure-button" +
" pure-button-primary\" id=\"error-action-sign-out\" onclick=\"signOut();\">Sign out<" +
"/button>\r\n            <button class=\"pure-button pure-button-primary\" id=\"err" +
"or-action-retry\" onclick=\"retry();\">Retry</button>\r\n");

#line 399 "..\..\Razor\Synchronize.cshtml"
            if (!viewModel.SyncIsMandatory) {

#line default
#line hidden

WriteLiteral("                <button class=\"pure-button pure-button-primary\" id=\"error-action-cance" +
"l\" onclick=\"cancel();\">Cancel</button>\r\n");

#line 401 "..\..\Razor\Synchronize.cshtml"
            }

#line default
#line hidden

WriteLiteral(@"
            <div id=""report-error-divider""></div>
            <button class=""pure-button pure-button-primary"" id=""error-action-report"" onclick=""sendLogs();"">Report error to developer</button>
            <div id=""error-action-report-result""></div>
        </div>
    </div>
</div>

<div id=""synchronize-footer-logo"">
    <img src=""images/satori-reader-nav-white.png"" onclick=""bumpDiagnostics();"" />
</div>

");

        }
    }
}
#pragma warning restore 1591
