#pragma warning disable 1591

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    #line hidden
    using System;
    using System.Linq;
    
    #line 1 "Welcome.cshtml"

#line default
#line hidden
    
    #line 2 "Welcome.cshtml"
using QuaviLio.Meltetec.Common;

#line default
#line hidden
    
    #line 1 "Welcome.cshtml"

#line default
#line hidden
    
    #line 1 "Welcome.cshtml"

#line default
#line hidden
    
    #line 3 "Welcome.cshtml"

#line default
#line hidden
    
    #line 2 "Welcome.cshtml"

#line default
#line hidden
    
    #line 4 "Welcome.cshtml"
using WelcomePageViewModel = QuaviLio.SatoriReader.Mobile.WelcomePageViewModel;

#line default
#line hidden
    using System.CodeDom.Compiler;
    
    #line 1 "Welcome.cshtml"

#line default
#line hidden
    
    #line 13 "Welcome.cshtml"
using static QuaviLio.Meltetec.Common.ArticleVisibilityExtensionMethods;

#line default
#line hidden
    
    #line 12 "Welcome.cshtml"
using static System.Convert;

#line default
#line hidden
    
    #line 11 "Welcome.cshtml"

#line default
#line hidden
    
    #line 14 "Welcome.cshtml"

#line default
#line hidden
    
    #line 15 "Welcome.cshtml"

#line default
#line hidden
    
    #line 6 "Welcome.cshtml"

#line default
#line hidden
    
    #line 7 "Welcome.cshtml"

#line default
#line hidden
    
    #line 8 "Welcome.cshtml"

#line default
#line hidden
    
    #line 9 "Welcome.cshtml"

#line default
#line hidden
    
    #line 5 "Welcome.cshtml"

#line default
#line hidden
    
    #line 18 "Welcome.cshtml"
using static QuaviLio.SatoriReader.Mobile.HtmlRenderHelpers;

#line default
#line hidden
    
    #line 10 "Welcome.cshtml"
using static QuaviLio.Meltetec.Common.StringExtensionMethods;

#line default
#line hidden
    
    #line 16 "Welcome.cshtml"

#line default
#line hidden

    
    #line 1 "Welcome.cshtml"

#line default
#line hidden
    
    #line 2 "Welcome.cshtml"

#line default
#line hidden
    
    #line 1 "Welcome.cshtml"

#line default
#line hidden
    
    #line 17 "Welcome.cshtml"
using NodaTime;

#line default
#line hidden
    using Newtonsoft.Json;

    [GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.8.0.260")]
    public class Welcome : RazorBase
    {
        public override void Execute()
        {

#line 21 "Welcome.cshtml"
 var model = GetModel<WelcomePageViewModel>(); var session = model.Session;

#line default
#line hidden
            
            #line 21 "Welcome.cshtml"
                                                    
 

#line default
#line hidden

WriteLiteral("\r\n\r\n<style");

WriteLiteral(" type=\"text/css\"");

WriteLiteral(">\r\n\r\n    /* Remove build number from footer on this page */\r\n    #build-number { dis" +
"play:none; }\r\n\r\n    body {\r\n        margin: 0;\r\n        padding: 0;\r\n        background" +
"-color: #ff9300;\r\n    }\r\n\r\n    /* ----------- */\r\n\r\n    .welcome-anonymous {\r\n     " +
"   background-color: #ff9300;\r\n        position: absolute;\r\n        top: 0;\r\n        " +
"right: 0;\r\n        bottom: 0;\r\n        left: 0;\r\n    }\r\n\r\n    .welcome-anonymous .cent" +
"ered {\r\n        display: flex;\r\n        flex-direction: column;\r\n        justify-co" +
"ntent: center;\r\n        align-items: center;\r\n        position: absolute;\r\n        to" +
"p: 0;\r\n        right: 0;\r\n        bottom: 0;\r\n        left: 0;\r\n        text-align: " +
"center;\r\n    }\r\n\r\n    .welcome-anonymous .logo {\r\n        width: 200px;\r\n        h" +
"eight: 410px;\r\n    }\r\n\r\n    #welcome-anonymous-content {\r\n        width: 300px;\r\n  " +
"      text-align: center;\r\n    }\r\n\r\n    #welcome-anonymous-content .welcome {\r\n        " +
"font-family: Roboto;\r\n        font-size: 16px;\r\n        text-transform: uppercase;\r\n" +
"        color: #ffffff;\r\n        margin-top: 200px;\r\n        margin-bottom: 20px;\r\n  " +
"      font-weight: 500;\r\n        letter-spacing: 5px;\r\n    }\r\n\r\n    /* If the screen" +
" is not tall enough (most likely because it is in a landscape orientation), hide the \"" +
"welcome\" message */\r\n    ");

WriteLiteral("@media (max-height: 400px) {\r\n        #welcome-anonymous-content .welcome {\r\n    " +
"        visibility:hidden;\r\n            margin-top:100px;\r\n        }\r\n    }\r\n\r\n    #welcome-anonymous-con" +
"tent button {\r\n        display: block;\r\n        color: #ff9300;\r\n        background-co" +
"lor: #ffffff;\r\n        font-weight: 500;\r\n        width: 100%;\r\n        margin-botto" +
"m: 24px;\r\n    }\r\n\r\n    #account-why {\r\n        color:white;\r\n        font-size:14px;" +
"\r\n        font-family: Roboto;\r\n    }\r\n\r\n    .account-why-link {\r\n        color:dodger" +
"blue;\r\n        border-bottom:none;\r\n    }\r\n</style>\r\n\r\n<script>\r\n\r\n    function sign" +
"In() {\r\n        NavigationHelper.navigate(\"");

#line 111 "Welcome.cshtml"
Write(GenerateNavigationUrl(PageIdentifier.SignIn));

#line default
#line hidden
WriteLiteral("\");\r\n    }\r\n\r\n    function signUp() {\r\n        NavigationHelper.navigate(\"");

#line 114 "Welcome.cshtml"
Write(GenerateNavigationUrl(PageIdentifier.SignUp));

#line default
#line hidden
WriteLiteral("\");\r\n    }\r\n\r\n    function watchTourVideo() {\r\n        NavigationHelper.navigate" +
"(\"");

#line 117 "Welcome.cshtml"
Write(GenerateNavigationUrl(PageIdentifier.ModalWebContent, new [] { PageParameters.MODAL_WEB_CONTENT_URL_ENCODED_URL, UrlEncode("/videos/mobile") }));

#line default
#line hidden
WriteLiteral("\");\r\n    }\r\n\r\n    function showAccountWhy() {\r\n\r\n        Dialog.showModal(\r\n   " +
"         \"<p>\" +\r\n            \"This is the companion app to the Satori Reader website" +
". \" +\r\n            \"Your free account allows us to <b>synchronize</b> your preferences" +
", reading history, review cards, and so on, across all your devices. \" +\r\n            " +
"\"It also enables features like <b>adaptive kanji display</b> (since we have to know y" +
"our kanji knowledge to do that).\" +\r\n            \"</p>\" + \r\n            \"<p>\" +\r\n  " +
"          \"If you\'d prefer to learn more about Satori Reader before creating an account" +
", \" +\r\n            \"simply head over to <a href=\\\"https://www.companion-site.example\\\" style=" +
"\\\"color:dodgerblue;\\\" target=\\\"_blank\\\">companion-site.example</a> in any browser. \" +\r\n   " +
"         \"</p>\" + \r\n            \"<p>\" +\r\n            \"Questions? Friendly humans are st" +
"anding by to help at <a href=\\\"mailto:support@companion-site.example\\\" style=\\\"color:dodgerblu" +
"e;\\\" target=\\\"_blank\\\">support@companion-site.example</a>.\" +\r\n            \"</p>\",\r\n         " +
"   \"Why do I need an account?\", null, [\r\n");

WriteLiteral("            new DialogButton(\"OK\", function () { }, this)\r\n        ]);\r\n\r\n    }" +
"\r\n</script>\r\n\r\n<div class=\"main\" ontouchmove=\"event.preventDefault();\">\r\n\r\n    <div cl" +
"ass=\"welcome-anonymous\">\r\n        <div class=\"centered\">\r\n            <img class=\"logo" +
"\" src=\"images/splash.png\" />\r\n        </div>\r\n\r\n\r\n        <div class=\"centered\">\r\n  " +
"          <div id=\"welcome-anonymous-content\">\r\n                <div class=\"welcome\">We" +
"lcome</div>\r\n                <button class=\"pure-button\" onclick=\"signIn();\">Sign in</but" +
"ton>\r\n                <button class=\"pure-button\" id=\"sign-up-button\" onclick=\"signUp();\"" +
">Create new account</button>\r\n                <button class=\"pure-button\" onclick=\"watch" +
"TourVideo();\">Watch the video tour (2 min)</button>\r\n            </div>\r\n            " +
"<div><a href=\"javascript:void(0);\" id=\"account-why\" onclick=\"showAccountWhy();\">Why do I n" +
"eed an account?</a></div>\r\n            \r\n            <div class=\"bottom-spacer\"></div>" +
"\r\n        </div>\r\n    </div>\r\n    \r\n</div>\r\n");

        }
    }
}
#pragma warning restore 1591
