namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System.CodeDom.Compiler;
    using QuaviLio.Meltetec.Common;

    /// <summary>
    /// Class representing the DeleteAccount.cshtml view.
    /// </summary>
    [GeneratedCode("RazorTemplatePreprocessor", "17.2.0.177")]
    public class DeleteAccount : RazorBase
    {
        /// <inheritdoc/>
        public override void Execute()
        {
            DeleteAccountPageViewModel viewModel = this.GetModel<DeleteAccountPageViewModel>();

            UserSession session = viewModel.Session;

            WriteLiteral("\r\n\r\n<script>\r\n\r\n    var ajax = null;\r\n\r\n    function init() {\r\n        ajax = new AjaxHelper();\r\n    }\r\n\r\n    function deleteAccount() {\r\n\r\n        var result = document.getElementById(\"DeleteAccountResult\");\r\n        var button = document.getElementById(\"DeleteAccount\");\r\n\r\n        // Clear any message that is already present in the results div\r\n        $(result).html(\"<strong>Working...</strong>\");\r\n\r\n        var originalButtonText = button.innerHTML;\r\n\r\n        var onBegin = function (state) {\r\n            button.innerHTML = \"Deleting account...\";\r\n            button.disabled = true;\r\n        }\r\n\r\n        var onDone = function (state, status, responseText) {\r\n            var parsed = (responseText == null) ? null : JSON.parse(responseText);\r\n            if (status == 200 && parsed != null && parsed.success == true) {\r\n\r\n                showSuccessMessage(result, \"Your account was successfully deleted. Redirecting to the Welcome page...\");\r\n\r\n                var redirectUrl = \"");

            Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignOut));

            WriteLiteral("\";\r\n                setTimeout(function() {\r\n                    window.location = redirectUrl;\r\n                }, 2000);\r\n            }\r\n            else {\r\n                showErrorMessage(result, (parsed != null) ? parsed.message : \"An error occurred while deleting your account. Please try again.\");\r\n            }\r\n\r\n            button.innerHTML = originalButtonText;\r\n            button.disabled = false;\r\n        }\r\n\r\n        var url = \"/api/accounts/");

            Write(session.UserID);

            WriteLiteral("\";\r\n        ajax.send(\"delete\", url, null, \"application/json\", onBegin, null, null, onDone, window, null);\r\n    }\r\n\r\n    function confirmDeleteAccount() {\r\n        Dialog.showModal(\"This will immediately delete your account and sign you out. Proceed?\", \"Really delete account?\", null, [\r\n            new DialogButton(\"Delete My Account\", () => { this.deleteAccount(); }, this),\r\n            new DialogButton(\"Cancel\", () => { }),\r\n        ]);\r\n    }\r\n    \r\n</script>\r\n<style>\r\n\r\n    #DeleteAccountResult {\r\n        display: none;\r\n        margin-top: 12px;\r\n    }\r\n\r\n    .button-warning {\r\n        color: white;\r\n        background-color: #d52424;\r\n    }\r\n    \r\n</style>\r\n\r\n<div");

            WriteLiteral(" class=\"main\"");

            WriteLiteral(">\r\n    <div");

            WriteLiteral(" class=\"content-safe\"");

            WriteLiteral(">\r\n        <div");

            WriteLiteral(" class=\"content-no-control-panel\"");

            WriteLiteral(">\r\n            <form");

            WriteLiteral(" class=\"pure-form pure-form-stacked\"");

            WriteLiteral(">\r\n\r\n                <h1>Account</h1>\r\n\r\n                <h2>Delete account</h2>\r\n                <p>\r\n                    Your Satori Reader account is different from your subscription.\r\n                    Your account is what you use to sign in to Satori Reader, and it\'s where we store your reading history, known kanji, preferences, and review cards.\r\n                    <b>If you delete your account, that data will all be irrecoverably deleted</b> and you will no longer be able to sign in to Satori Reader using that account.\r\n                </p>\r\n                <p>\r\n                    For the sake of clarity, it\'s possible to cancel your subscription while keeping your Satori Reader account.\r\n                    That allows you to continue to access our free content and view your review cards.\r\n                </p>\r\n                <p>\r\n                    If you only intend to cancel your subscription but keep your Satori Reader account, you can do that by clicking the\r\n                    Modify Subscription button from the main <a");

            WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] { System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Account), false)});

            WriteLiteral(">Account</a> page.\r\n                </p>\r\n                <p>\r\n                    If you\'re sure you want to completely delete your Satori Reader account, please press the button below.\r\n                </p>\r\n\r\n");

            if (session.HasActiveSubscription)
            {

                WriteLiteral("                    <div");

                WriteLiteral(" class=\"alert alert-info\"");

                WriteLiteral(">\r\n                        <strong>Important: This account currently has an active subscription associated with it.</strong>\r\n                        For your safety, subscriptions must first be completely canceled before an account can be deleted.\r\n                        The steps for canceling a subscription depend on where you started it.\r\n                        You can find steps by clicking the Modify Subscription button on the <a");

                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] { System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Account), false)});

                WriteLiteral(">Account</a> page.\r\n                    </div>\r\n");

            }
            else
            {

                WriteLiteral("                    <div");

                WriteLiteral(" class=\"alert\"");

                WriteLiteral(" id=\"DeleteAccountResult\"");

                WriteLiteral("></div>\r\n");

                WriteLiteral("                    <button");

                WriteLiteral(" id=\"DeleteAccount\"");

                WriteLiteral(" type=\"button\"");

                WriteLiteral(" onclick=\"confirmDeleteAccount()\"");

                WriteLiteral(" class=\"pure-button button-warning\"");

                WriteLiteral(">Delete Account</button>    \r\n");

            }

            WriteLiteral("\r\n            </form>\r\n\r\n        </div>\r\n    </div>\r\n</div>\r\n");

        }
    }
}
