namespace QuaviLio.SatoriReader.Mobile.Razor {
    using System;
    using System.Linq;
    using System.Net.Http;
    using QuaviLio.Meltetec.Common;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.2.0.177")]
    public class Account : RazorBase {
        
        #line hidden
        
        public override void Execute() {
            
            #line 1 "Account.cshtml"
  
    var vm = this.GetModel<AccountPageViewModel>();
    var session = vm.Session;

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n<style");

WriteLiteral(" type=\"text/css\"");

WriteLiteral(">\r\n\r\n    .password-rules {\r\n        font-size: 12px;\r\n        margin-bottom: 5px;\r\n    " +
"}\r\n\r\n    input[type=password] {\r\n        margin-bottom: 10px;\r\n        width: 20" +
"0px;\r\n    }\r\n\r\n    input[type=text] {\r\n        margin-bottom: 10px;\r\n        wi" +
"dth: 250px;\r\n    }\r\n\r\n    .retrieving-message {\r\n        font-style:italic;\r\n  " +
"  }\r\n\r\n    #email-address-confirmation-status {\r\n        margin-bottom:8px;\r\n    " +
"}\r\n\r\n \r\n    #subscriptions-message   { }\r\n    #email-address-message   { }\r\n    #ch" +
"ange-password-message { }\r\n\r\n    #subscriptions-container { display: none; }\r\n    #e" +
"mail-address-container { display: none; }\r\n    #email-address-confirmed { display:" +
"none; }\r\n    #email-address-not-confirmed { display:none; }\r\n    #change-password-co" +
"ntainer { display: none; }\r\n    #change-password-not-available { display:none; }\r\n  " +
"  #change-password-result { display: none; }\r\n    #change-email-address-result { di" +
"splay: none }\r\n    #restore-subscription-result { display: none }\r\n\r\n    #build-num" +
"ber {\r\n        text-transform:uppercase; \r\n        font-size:11px;\r\n        color:" +
"#999999;\r\n        padding:10px;\r\n        background-color:#eeeeee;\r\n    }\r\n\r\n    bod" +
"y.theme-dark #build-number {\r\n        background-color:#222222;\r\n        color:#ee" +
"eeee;\r\n    }\r\n</style>\r\n\r\n<script>\r\n\r\n    var ajax = null;\r\n    var ANIMATION_DURA" +
"TION = 300;\r\n\r\n    function init() {\r\n        ajax = new AjaxHelper();\r\n        l" +
"oadSubscriptions();\r\n        loadAccountInfo();\r\n    }\r\n\r\n    function loadSubscript" +
"ions() {\r\n        var onBegin = function (state) {\r\n            \r\n        }\r\n\r\n       " +
" var onDone = function (state, status, responseText) {\r\n            var parsed = (res" +
"ponseText == null) ? null : JSON.parse(responseText);\r\n            if (status == 200 " +
"&& parsed != null && parsed.success == true) {\r\n                // All done\r\n       " +
"         var subscriptions = PaymentProviderSubscription.reviveAll(parsed.result);\r" +
"\n                var html = renderSubscriptions(subscriptions);\r\n                $" +
"(\"#subscriptions-message\").hide(ANIMATION_DURATION);\r\n                $(\"#subscriptio" +
"ns-container\").html(html);\r\n                $(\"#subscriptions-container\").show(ANIMAT" +
"ION_DURATION);\r\n            }\r\n            else {\r\n                $(\"#subscriptions-" +
"container\").html((parsed != null) ? parsed.message : \"Your subscriptions could not be loaded. Please try again later.\");\r\n                $(\"#subscriptions-container\").show" +
"(ANIMATION_DURATION);\r\n            }\r\n        }\r\n\r\n        var url = \"/api/subscrip" +
"tions\";\r\n        ajax.send(\"get\", url, null, null, onBegin, null, null, onDone, windo" +
"w, 0);\r\n    }\r\n\r\n    function loadAccountInfo() {\r\n        var onBegin = function " +
"(state) {\r\n\r\n        }\r\n\r\n        var onDone = function (state, status, responseTe" +
"xt) {\r\n            var parsed = (responseText == null) ? null : JSON.parse(responseT" +
"ext);\r\n            if (status == 200 && parsed != null && parsed.success == true) {" +
"\r\n                // All done\r\n                $(\"#email-address-message\").hide();\r\n " +
"               $(\"#change-password-message\").hide();\r\n\r\n                var user = " +
"parsed.result;\r\n\r\n                // Fill in the retrieved email address\r\n            " +
"    document.getElementById(\"email-address\").value = user.emailAddress;\r\n\r\n        " +
"        // Certain other fields depend on whether the email address has been confir" +
"med.\r\n                if (user.emailAddressConfirmed) {\r\n                    $(\"#em" +
"ail-address-confirmed\").show(ANIMATION_DURATION);\r\n                    $(\"#email-ad" +
"dress-not-confirmed\").hide(ANIMATION_DURATION);\r\n                    $(\"#email-addre" +
"ss-container\").show(ANIMATION_DURATION);\r\n                    \r\n                   " +
" // The user can change the password because the email address is confirmed\r\n     " +
"               $(\"#change-password-message\").hide(ANIMATION_DURATION);\r\n           " +
"         $(\"#change-password-container\").show(ANIMATION_DURATION);\r\n              " +
"      $(\"#change-password-not-available\").hide(ANIMATION_DURATION);\r\n               " +
" }\r\n                else {\r\n                    // The email address is not confirm" +
"ed. Show that message.\r\n                    $(\"#email-address-not-confirmed\").show" +
"(ANIMATION_DURATION);\r\n                    $(\"#email-address-confirmed\").hide(ANIMAT" +
"ION_DURATION);\r\n                    $(\"#email-address-container\").show(ANIMATION_DU" +
"RATION);\r\n\r\n                    // The user cannot change the password because the " +
"email address is not confirmed.\r\n                    $(\"#change-password-message\").h" +
"ide();\r\n                    $(\"#change-password-not-available\").show();\r\n           " +
"         $(\"#change-password-container\").hide();\r\n                }\r\n            }\r" +
"\n            else {\r\n                // If we did not retrieve the user info, we can" +
"\'t change the password.\r\n                $(\"#change-password-message\").html(\"We couldn" +
"\'t load your current account information. This could be because you don\'t have a con" +
"nection to the internet. Please try again later.\");\r\n\r\n            }\r\n        }\r\n\r" +
"\n        var url = \"/api/accounts/");

            
            #line 120 "Account.cshtml"
Write(session.UserID);

            
            #line default
            #line hidden
WriteLiteral("\";\r\n        ajax.send(\"get\", url, null, null, onBegin, null, null, onDone, window" +
", 0);\r\n    }\r\n\r\n    function renderSubscriptions(subscriptions) {\r\n        var h" +
"tml = \"\";\r\n\r\n        if (subscriptions == null || subscriptions.length == 0) {\r\n            // No subscription (free plan)\r\n            html =\r\n                \"<h3>Plan name</h3>\" +\r\n                \"<p>Free</p>\" +\r\n                \"<button type=\\\"button\\\" class=\\\"pure-button pure-button-primary\\\" onclick=\\\"NavigationHelper.navigate(\'" +
"");

            
            #line 137 "Account.cshtml"
Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Subscribe));

            
            #line default
            #line hidden
WriteLiteral("\');\\\">Subscribe Now</button>\";\r\n        }\r\n        else {\r\n            for" +
" (var j = 0; j < subscriptions.length; j++) {\r\n                html += renderSubscri" +
"ption(subscriptions[j]);\r\n            }\r\n        }\r\n\r\n        return html;\r\n    }" +
"\r\n\r\n    function renderSubscription(subscription) {\r\n        var html = \"<div clas" +
"s=\\\"subscribed-plan-details\\\">\";\r\n\r\n        if (subscription == null) {\r\n        " +
"    return \"\";\r\n        }\r\n        \r\n        // User has subscription\r\n        va" +
"r paymentProviderName = (subscription.paymentProvider.name == PaymentProvider.Str" +
"ipe) ? \"Web\" : subscription.paymentProvider.name;\r\n        html +=\r\n            \"<h" +
"3>Plan name</h3>\" +\r\n            \"<p>\" + subscription.plan.name + \"</p>\" +\r\n\r\n " +
"           \"<h3>Subscription source</h3>\" +\r\n            \"<p>\" + paymentProviderNam" +
"e + \"</p>\";\r\n\r\n        if (subscription.cancelAtPeriodEnd) {\r\n            // Subs" +
"cription is canceled\r\n            html +=\r\n                \"<h3>Status</h3>\" +\r\n     " +
"           \"<p>Canceled</p>\" +\r\n\r\n                \"<h3>Notes</h3>\" +\r\n               " +
" \"<p>You have access to all Satori Reader features through \" + PaymentProviderSubs" +
"cription.getFormattedDateString(subscription.currentPeriodEnd) + \"</p>\";\r\n        }" +
"\r\n        else {\r\n            // Subscription is active\r\n            html +=\r\n   " +
"             \"<h3>Status</h3>\" +\r\n                \"<p>Active</p>\";\r\n\r\n            if" +
" (subscription.mostRecentInvoice != null) {\r\n                html +=\r\n             " +
"       \"<h3>Most recent payment <span class=\\\"billing-timezone\\\">(Pacific Time)</span" +
"></h3>\" +\r\n                    \"<p>\" + subscription.mostRecentInvoice.getInvoiceDesc" +
"ription() + \"</p>\";\r\n\r\n                if (!subscription.mostRecentInvoice.paid) {" +
"\r\n                    html += \"<p>This invoice has not been successfully paid. You" +
" may need to update your payment information.\";\r\n                    if (subscripti" +
"on.mostRecentInvoice.nextPaymentAttempt != null) {\r\n                        html += " +
"subscription.mostRecentInvoice.getNextPaymentAttemptDescription() + \" \" + \r\n        " +
"                    \"Please write to support@app-support.example if you require additio" +
"nal details or assistance.\";\r\n                    }\r\n                    html += " +
"\"</p>\";\r\n                }\r\n            }\r\n\r\n            if (subscription.nextInvo" +
"ice != null) {\r\n                html +=\r\n                    \"<h3>Next payment <spa" +
"n class=\\\"billing-timezone\\\">(Pacific Time)</span></h3>\" +\r\n                   " +
" \"<p>\" + subscription.nextInvoice.getInvoiceDescription() + \"</p>\";\r\n            }" +
"\r\n            else {\r\n                // If we don\'t have an invoice, just show the" +
" current period end\r\n                html += \"<h3>Next renewal</h3>\" +\r\n             " +
"           \"<p>\" + PaymentProviderSubscription.getFormattedDateAndTimeString(subscri" +
"ption.currentPeriodEnd) + \"</p>\";\r\n            }\r\n\r\n            // End subscription" +
"-is-active\r\n        }\r\n\r\n        // Payment instrument details go here\r\n            " +
"\r\n\r\n        // Modify\r\n        html += \"<button type=\\\"button\\\" class=\\\"pure-bu" +
"tton pure-button-primary\\\" onclick=\\\"modifySubscription(\'\" + subscription.paymentPr" +
"ovider.name + \"\')\\\">Modify Subscription</button>\";\r\n        \r\n        html += \"" +
"</div>\"; // End subscribed-plan-details div\r\n        return html;\r\n    }\r\n\r\n    f" +
"unction modifySubscription(provider) {\r\n        var urlTemplate = \"");

            
            #line 243 "Account.cshtml"
Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ModifySubscription,
PageParameters.SUBSCRIPTION_PROVIDER_NAME, "{PROVIDER}"));

            
            #line default
            #line hidden
// The generated url holds the placeholder url-encoded.
WriteLiteral("\";\r\n        var url = urlTemplate.replace(encodeURIComponent(\"{PROVIDER}\"), provider);\r\n        Na" +
"vigationHelper.navigate(url);\r\n    }\r\n\r\n    function changePassword() {\r\n\r\n        v" +
"ar result = document.getElementById(\"change-password-result\");\r\n        var button" +
" = document.getElementById(\"change-password-button\");\r\n\r\n        var currentPasswor" +
"d = document.getElementById(\"current-password\").value;\r\n        var newPassword =" +
" document.getElementById(\"new-password\").value;\r\n        var confirmNewPassword = " +
"document.getElementById(\"confirm-new-password\").value;\r\n\r\n        // Clear any mes" +
"sage that is already present in the results div\r\n        $(result).html(\"<strong>W" +
"orking...</strong>\");\r\n\r\n        if (currentPassword.length == 0) {\r\n            sh" +
"owErrorMessage(result, \"Please enter your current password.\");\r\n            return;" +
"\r\n        }\r\n\r\n        if (newPassword.length == 0) {\r\n            showErrorMessage" +
"(result, \"Please enter your desired new password.\");\r\n            return;\r\n        " +
"}\r\n\r\n        if (newPassword != confirmNewPassword) {\r\n            showErrorMessage(r" +
"esult, \"The passwords you entered do not match. Please try again.\");\r\n            r" +
"eturn;\r\n        }\r\n\r\n        var originalButtonText = button.innerHTML;\r\n\r\n        v" +
"ar onBegin = function (state) {\r\n            button.innerHTML = \"Updating password" +
"...\";\r\n            button.disabled = true;\r\n        }\r\n\r\n        var onDone = funct" +
"ion (state, status, responseText) {\r\n            var parsed = (responseText == null" +
") ? null : JSON.parse(responseText);\r\n            if (status == 200 && parsed != nul" +
"l && parsed.success == true) {\r\n                showSuccessMessage(result, parsed.m" +
"essage);\r\n\r\n                // Clean fields\r\n                document.getElementById" +
"(\"current-password\").value = \"\";\r\n                document.getElementById(\"new-passwo" +
"rd\").value = \"\";\r\n                document.getElementById(\"confirm-new-password\").val" +
"ue = \"\";\r\n            }\r\n            else {\r\n                showErrorMessage(result," +
" (parsed != null) ? parsed.message : \"Your password could not be updated. Please try again later.\");\r\n            }\r\n\r\n            button.innerHTML = originalButtonTex" +
"t;\r\n            button.disabled = false;\r\n        }\r\n\r\n        var content = { \"curr" +
"entPassword\": currentPassword, \"newPassword\": newPassword };\r\n        var json = " +
"JSON.stringify(content);\r\n        var url = \"/api/accounts/");

            
            #line 342 "Account.cshtml"
Write(session.UserID);

            
            #line default
            #line hidden
WriteLiteral("\";\r\n        ajax.send(\"put\", url, json, \"application/json\", onBegin, null," +
" null, onDone, window, null);\r\n    }\r\n\r\n    function changeEmailAddress() {\r\n      " +
"  var result = document.getElementById(\"change-email-address-result\");\r\n        va" +
"r button = document.getElementById(\"change-email-address-button\");\r\n\r\n        var" +
" emailAddress = document.getElementById(\"email-address\").value;\r\n\r\n        // C" +
"lear any message that is already present in the results div\r\n        $(result).ht" +
"ml(\"<strong>Working...</strong>\");\r\n\r\n        if (emailAddress.length == 0) {\r\n  " +
"          showErrorMessage(result, \"Please enter an email address.\");\r\n            r" +
"eturn;\r\n        }\r\n\r\n        var originalButtonText = button.innerHTML;\r\n\r\n        v" +
"ar onBegin = function (state) {\r\n            button.innerHTML = \"Updating email ad" +
"dress...\";\r\n            button.disabled = true;\r\n        }\r\n\r\n        var onDone = f" +
"unction (state, status, responseText) {\r\n            var parsed = (responseText ==" +
" null) ? null : JSON.parse(responseText);\r\n            if (status == 200 && parsed !" +
"= null && parsed.success == true) {\r\n                showSuccessMessage(result, pars" +
"ed.message);\r\n\r\n                // We need to reload account information so that the " +
"email address and password sections are re-laid out.\r\n                loadAccountInfo" +
"();\r\n            }\r\n            else {\r\n                showErrorMessage(result, (parsed != null) ? pars" +
"ed.message : \"Your email address could not be updated. Please try again later.\");\r\n            }\r\n\r\n            button.innerHTML = originalButtonText;\r" +
"\n            button.disabled = false;\r\n        }\r\n\r\n        var content = { \"newEmail" +
"Address\": emailAddress };\r\n        var json = JSON.stringify(content);\r\n        va" +
"r url = \"/api/accounts/");

            
            #line 376 "Account.cshtml"
Write(session.UserID);

            
            #line default
            #line hidden
WriteLiteral("\";\r\n        ajax.send(\"put\", url, json, \"application/json\", onBegin, null," +
" null, onDone, window, null);\r\n    }\r\n\r\n    function forceSync() {\r\n        Naviga" +
"tionHelper.navigate(\'");

            
            #line 380 "Account.cshtml"
Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Synchronize));

            
            #line default
            #line hidden
WriteLiteral("\');\r\n    }\r\n\r\n    function restoreSubscription() {\r\n        var result = docume" +
"nt.getElementById(\"restore-subscription-result\");\r\n        var button = document.g" +
"etElementById(\"restore-subscription-button\");\r\n\r\n        // Clear any message that" +
" is already present in the results div\r\n        $(result).html(\"<strong>Working..." +
".</strong>\");\r\n\r\n        var originalButtonText = button.innerHTML;\r\n\r\n        var o" +
"nBegin = function (state) {\r\n            button.innerHTML = \"Restoring subscriptions" +
"...\";\r\n            button.disabled = true;\r\n        }\r\n\r\n        var onDone = func" +
"tion (state, status, responseText) {\r\n            var parsed = (responseText == nu" +
"ll) ? null : JSON.parse(responseText);\r\n            if (status == 200 && parsed != " +
"null && parsed.success == true) {\r\n                showSuccessMessage(result, parse" +
"d.message);\r\n            }\r\n            else {\r\n                showErrorMessage(resu" +
"lt, (parsed != null) ? parsed.message : \"Your subscriptions could not be restored. Please try again later.\");\r\n            }\r\n\r\n            button.innerHTML = originalButton" +
"Text;\r\n            button.disabled = false;\r\n        }\r\n\r\n        var url = \"/api/su" +
"bscriptions\";\r\n        ajax.send(\"post\", url, null, \"application/json\", onBegin, nu" +
"ll, null, onDone, window, null);\r\n    }\r\n\r\n</script>\r\n\r\n<div");

WriteLiteral(" class=\"main\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"content-safe\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"content-no-control-panel preferences\"");

WriteLiteral(">\r\n            <form");

WriteLiteral(" class=\"pure-form pure-form-stacked\"");

WriteLiteral(">\r\n                <h1>Account</h1>\r\n\r\n                ");

WriteLiteral("\r\n                <h2>Subscription</h2>\r\n                <div");

WriteLiteral(" id=\"subscriptions-message\"");

WriteLiteral(" class=\"retrieving-message\"");

WriteLiteral(">One moment while we retrieve your account data...</div>\r\n                <div");

WriteLiteral(" id=\"subscriptions-container\"");

WriteLiteral("></div>\r\n\r\n                ");

WriteLiteral("\r\n                <a");

WriteLiteral(" name=\"email-address\"");

WriteLiteral("></a>\r\n                <h2>Email Address</h2>\r\n                <div");

WriteLiteral(" id=\"email-address-message\"");

WriteLiteral(" class=\"retrieving-message\"");

WriteLiteral(">One moment while we retrieve your account data...</div>\r\n                <div");

WriteLiteral(" id=\"email-address-container\"");

WriteLiteral(">\r\n\r\n                    <div><input");

WriteLiteral(" type=\"text\"");

WriteLiteral(" autocomplete=\"off\"");

WriteLiteral(" name=\"email-address\"");

WriteLiteral(" id=\"email-address\"");

WriteLiteral(" class=\"pure-u-1 pure-u-md-1-2\"");

WriteLiteral(" value=\"\"");

WriteLiteral(" /></div>\r\n                    <div");

WriteLiteral(" id=\"email-address-confirmation-status\"");

WriteLiteral(">\r\n                        This email address\r\n                        <span");

WriteLiteral(" id=\"email-address-confirmed\"");

WriteLiteral(">has been <b>confirmed</b>.</span>\r\n                        <span");

WriteLiteral(" id=\"email-address-not-confirmed\"");

WriteLiteral("><b>has not</b> been confirmed.</span>\r\n                    </div>\r\n\r\n        " +
"            <br />\r\n\r\n                    <div");

WriteLiteral(" class=\"alert\"");

WriteLiteral(" id=\"change-email-address-result\"");

WriteLiteral("></div>\r\n                    <button");

WriteLiteral(" id=\"change-email-address-button\"");

WriteLiteral(" type=\"button\"");

WriteLiteral(" onclick=\"changeEmailAddress()\"");

WriteLiteral(" class=\"pure-button pure-button-primary\"");

WriteLiteral(">Change Email Address</button>\r\n                </div>\r\n\r\n                ");

WriteLiteral("\r\n\r\n                <a");

WriteLiteral(" name=\"change-password\"");

WriteLiteral("></a>\r\n                <h2>Change password</h2>\r\n\r\n                <div");

WriteLiteral(" id=\"change-password-message\"");

WriteLiteral(" class=\"retrieving-message\"");

WriteLiteral(">One moment while we retrieve your account data...</div>\r\n                <div");

WriteLiteral(" id=\"change-password-container\"");

WriteLiteral(">\r\n\r\n                    <label");

WriteLiteral(" for=\"current-password\"");

WriteLiteral(">Current password</label>\r\n                    <div><input");

WriteLiteral(" type=\"password\"");

WriteLiteral(" name=\"current-password\"");

WriteLiteral(" id=\"current-password\"");

WriteLiteral(" class=\"pure-u-1 pure-u-md-1-2\"");

WriteLiteral(" /></div>\r\n\r\n                    <label");

WriteLiteral(" for=\"new-password\"");

WriteLiteral(">New password</label>\r\n                    <div");

WriteLiteral(" class=\"password-rules\"");

WriteLiteral(">\r\n                        Passwords must be at least <strong>8 characters</strong" +
">,\r\n                        with at least one of each: <strong>uppercase</strong> le" +
"tters, <strong>lowercase</strong> letters, and <strong>numbers</strong>.\r\n            " +
"            (You can use special characters too, but they\'re not required.)\r\n       " +
"             </div>\r\n                    <div><input");

WriteLiteral(" type=\"password\"");

WriteLiteral(" name=\"new-password\"");

WriteLiteral(" id=\"new-password\"");

WriteLiteral(" class=\"pure-u-1 pure-u-md-1-2\"");

WriteLiteral(" /></div>\r\n\r\n                    <label");

WriteLiteral(" for=\"confirm-new-password\"");

WriteLiteral(">Confirm new password</label>\r\n                    <div><input");

WriteLiteral(" type=\"password\"");

WriteLiteral(" name=\"confirm-new-password\"");

WriteLiteral(" id=\"confirm-new-password\"");

WriteLiteral(" class=\"pure-u-1 pure-u-md-1-2\"");

WriteLiteral(" /></div>\r\n\r\n                    <br />\r\n\r\n                    <div");

WriteLiteral(" class=\"alert\"");

WriteLiteral(" id=\"change-password-result\"");

WriteLiteral("></div>\r\n                    <button");

WriteLiteral(" id=\"change-password-button\"");

WriteLiteral(" type=\"button\"");

WriteLiteral(" onclick=\"changePassword()\"");

WriteLiteral(" class=\"pure-button pure-button-primary\"");

WriteLiteral(">Change Password</button>\r\n                </div>\r\n\r\n                <div");

WriteLiteral(" id=\"change-password-not-available\"");

WriteLiteral(">\r\n                    <p>You can only change your password after you have confirm" +
"ed your email address.</p>\r\n                </div>\r\n\r\n\r\n                <a");

WriteLiteral(" name=\"synchronization\"");

WriteLiteral("></a>\r\n                <h2>Synchronization</h2>\r\n                <p>\r\n            " +
"        Satori Reader synchronizes your data at startup and then continuously in the" +
" background as you use it.\r\n                    When you don\'t have an internet c" +
"onnection, any changes you make are aggregated locally and then\r\n                " +
"    synchronized to the servers automatically when a connection is available.\r\n  " +
"              </p>\r\n                <p>\r\n                    Generally speaking, the" +
"re\'s no need to manually synchronize. However, if you\'ve made\r\n                   " +
" a change on a different device that you\'re not seeing here, you can force a sync " +
"by tapping below.\r\n                </p>\r\n                <button");

WriteLiteral(" id=\"force-sync-button\"");

WriteLiteral(" type=\"button\"");

WriteLiteral(" onclick=\"forceSync()\"");

WriteLiteral(" class=\"pure-button pure-button-primary\"");

WriteLiteral(">Force Sync</button>\r\n\r\n\r\n                <a");

WriteLiteral(" name=\"restore-subscription\"");

WriteLiteral("></a>\r\n                <h2>Restore Subscription</h2>\r\n                <p>\r\n       " +
"             When you subscribe, your subscription is automatically associated with" +
" your user account.\r\n                    So in most cases, you can simply log into " +
"any device with the same Satori Reader account and you should be good to go.\r\n    " +
"                If your subscription was never properly associated with your user ac" +
"count, you can re-associate it here.\r\n                </p>\r\n                <p>" +
"\r\n                    If you have any trouble or questions, please contact support@a" +
"pp-support.example for speedy assistance.\r\n                </p>\r\n\r\n                <di" +
"v");

WriteLiteral(" class=\"alert\"");

WriteLiteral(" id=\"restore-subscription-result\"");

WriteLiteral("></div>\r\n                <button");

WriteLiteral(" id=\"restore-subscription-button\"");

WriteLiteral(" type=\"button\"");

WriteLiteral(" onclick=\"restoreSubscription()\"");

WriteLiteral(" class=\"pure-button pure-button-primary\"");

WriteLiteral(">Restore Subscription</button>\r\n\r\n\r\n                <a");

WriteLiteral(" name=\"delete-account\"");

WriteLiteral("></a>\r\n                <h2>Delete Account</h2>\r\n                <p>\r\n             " +
"       If you wish, you can completely delete your Satori Reader account, includin" +
"g your reading history, known kanji, preferences, and review cards.\r\n               " +
"     Note that this is different from canceling your subscription. (To do that, cli" +
"ck the Modify Subscription button above.)\r\n                </p>\r\n                <" +
"a");

WriteLiteral(" class=\"pure-button pure-button-primary\"");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]{System.Tuple.Create<string, object, bool>("", 
#line 84 "Account.cshtml"
                                                             HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.DeleteAccount), false)});

WriteLiteral(">Delete Account</a>\r\n            </form>\r\n        </div>\r\n    </div>\r\n</div" +
">\r\n<div");

WriteLiteral(" id=\"build-number\"");

WriteLiteral(">Build ");

            
            #line 451 "Account.cshtml"
Write(vm.BuildNumber);

            
            #line default
            #line hidden
WriteLiteral("</div>\r\n");

        }
    }
}
#pragma warning restore 1591
