#pragma warning disable 1591

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    #line 3 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
using System;

    #line default
    #line hidden
    
    #line 9 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
    	
        using System.Linq;
    	
    	using QuaviLio.SatoriReader.Mobile;
    	using QuaviLio.Meltetec.Common;

    #line default
    #line hidden
    
    #line 21 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
   using QuaviLio.SatoriReader.Mobile;

    #line default
    #line hidden
    
    #line 24 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
  

    #line default
    #line hidden
    
    #line 28 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
  
    	using QuaviLio.SatoriReader.Mobile.Razor;

    #line default
    #line hidden
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.1.0.309")]
    public class _Nav : RazorBase
    {
        #line 1 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
        

    		public override void Execute()
    		{
    			
    			
    			var ViewData = this.GetModel<WebViewPageViewModel>(); 
    			
    			UserSession session = ViewData.Session;
    			ArticleInstance articleInstance = ViewData.CurrentArticleInstance;
    			bool showArticleEditionList = (articleInstance != null && articleInstance.ArticleSet != null && articleInstance.ArticleSet.Instances.Count > 1 );
    			bool showArticleFeedbackControls = ViewData.ShouldShowArticleFeedbackControls;

    #line default
    #line hidden
WriteLiteral("\r\n<script>\r\n\r\n    function confirmSignOut() {\r\n        Dialog.showModal(\"<p>Are" +
" you sure you want to sign out?</p>\" +\r\n            \"<p>If you sign out, you w" +
"on\'t be able to use the app until you sign in again.</p>\" +\r\n            \"<p>" +
"<b>You can stay signed in and use the app offline.</b> Satori Reader requires " +
"a signed-in user so that any changes you make can be synchronized with the app" +
"ropriate account later.</p>\" +\r\n            \"<p>We recommend that you stay si" +
"gned in unless you need to sign in as a different user.</p>\",\r\n            " +
"\"Really sign out?\", null, [\r\n            new DialogButton(\"Sign out\", functi" +
"on () { NavigationHelper.navigate(\'");
            
            #line 41 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                              Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignOut));
            
            #line default
            #line hidden
WriteLiteral("\'); }, this),\r\n            new DialogButton(\"Cancel\", function () { }, this" +
")\r\n        ]);\r\n    }\r\n\r\n</script>\r\n\r\n");
WriteLiteral("\r\n<style>\r\n    #nav-mobile li a.on::before { content: \"\"; }\r\n    #nav-mobile" +
" li a.on { padding-left:10px; }\r\n\r\n    .tip {\r\n        display:block;\r\n     " +
"   font-size:14px;\r\n        color:white;\r\n        background-color:#e56a00;\r\n" +
"        padding:10px 10px;\r\n    }\r\n</style>\r\n<div id=\"nav\" class=\"noselect\">\r\n  " +
"  <!-- Start \"large nav\" -->\r\n    <div id=\"nav-large\">\r\n        <div id=\"nav-la" +
"rge-logo\">\r\n            <a href=\"");
            
            #line 69 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                   Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series));
            
            #line default
            #line hidden
WriteLiteral("\" class=\"link-image\"><img src=\"images/satori-reader-nav-white.png\" /></a>\r\n   " +
"     </div>\r\n        <div id=\"nav-large-user\">\r\n");
            
            #line 73 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
 if (session == null)
    {

            
            #line default
            #line hidden
WriteLiteral("                Welcome! | <a href=\"");
            
            #line 75 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                       Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignIn));
            
            #line default
            #line hidden
WriteLiteral("\">Sign in</a>\r\n");
            
            #line 76 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
    }
    else
    {

            
            #line default
            #line hidden
WriteLiteral("                <a href=\"#\" id=\"nav-large-username\" onclick=\"Nav.showOrHideSubnav(" +
");\">");
            
            #line 79 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                               Write(session.FirstName);
            
            #line default
            #line hidden
WriteLiteral(" ");
            
            #line 79 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                                   Write(session.LastName);
            
            #line default
            #line hidden
WriteLiteral("</a>\r\n");
            
            #line 80 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral("            <div class=\"nav-large-subnav-container\">\r\n                <ul class=\"" +
"nav-large-subnav-item-list\" id=\"subnav\">\r\n                    <li><a href=\"");
            
            #line 83 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                            Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Preferences));
            
            #line default
            #line hidden
WriteLiteral("\">Preferences</a></li>\r\n                    <li><a href=\"");
            
            #line 84 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                            Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Account));
            
            #line default
            #line hidden
WriteLiteral("\">Account ");
            
            #line 84 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                                          if (session != null && session.IsEducator) { 
            
            #line default
            #line hidden
WriteLiteral(" <span class=\"educator-badge\">Edu.</span> ");
            
            #line 84 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                                          }
            
            #line default
            #line hidden
WriteLiteral("</a></li>\r\n");
            
            #line 85 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
 if (session != null && !session.HasActiveSubscription && !session.IsEducator)
   {
            
            #line default
            #line hidden
WriteLiteral("                        <li><a href=\"");
            
            #line 89 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Subscribe));
            
            #line default
            #line hidden
WriteLiteral("\">Subscribe Now</a></li>\r\n");
            
            #line 90 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
   }
            
            #line default
            #line hidden
WriteLiteral("                    ");
            
            #line 91 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
   if (session != null && session.IsAdministrator)
   {
            
            #line default
            #line hidden
WriteLiteral("                        <li><a href=\"");
            
            #line 92 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Diagnostics));
            
            #line default
            #line hidden
WriteLiteral("\">Diagnostics</a></li>\r\n");
            
            #line 93 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
   }
	
            
            #line default
            #line hidden
            
            #line 95 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
	
            
            #line default
            #line hidden
WriteLiteral("                    <li><a href=\"javascript:void(0);\" onclick=\"confirmSignOut();\">S" +
"ign out</a></li>\r\n                    ");
WriteLiteral("\r\n                </ul>\r\n            </div>\r\n        </div>\r\n        <div" +
" id=\"nav-large-left\">\r\n");
            
            #line 102 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
 if (session == null)
{

            
            #line default
            #line hidden
WriteLiteral("                <a href=\"");
            
            #line 104 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                   Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series));
            
            #line default
            #line hidden
WriteLiteral("\">Series</a>\r\n");
WriteLiteral("                <span class=\"separator disabled\">|</span>\r\n");
WriteLiteral("                <a href=\"");
            
            #line 106 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                   Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Dashboard));
            
            #line default
            #line hidden
WriteLiteral("\" class=\"disabled\">Dashboard</a>\r\n");
WriteLiteral("                <span class=\"separator disabled\">|</span>\r\n");
WriteLiteral("                <a href=\"");
            
            #line 108 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                   Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Review));
            
            #line default
            #line hidden
WriteLiteral("\">Review</a>\r\n");
            
            #line 109 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
}
else
{

            
            #line default
            #line hidden
WriteLiteral("                <a href=\"");
            
            #line 112 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                   Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series));
            
            #line default
            #line hidden
WriteLiteral("\">Series</a>\r\n");
WriteLiteral("                <span class=\"separator\">|</span>\r\n");
WriteLiteral("                <a href=\"");
            
            #line 114 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                   Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Dashboard));
            
            #line default
            #line hidden
WriteLiteral("\" class=\"\">Dashboard</a>\r\n");
WriteLiteral("                <span class=\"separator\">|</span>\r\n");
WriteLiteral("                <a href=\"");
            
            #line 116 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                   Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Review));
            
            #line default
            #line hidden
WriteLiteral("\" class=\"\">Review</a>\r\n");
            
            #line 117 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\r\n        </div>\r\n        <div style=\"clear:both;\"></div>\r\n    </div>\r\n    <!-- End \"" +
"large nav\" -->\r\n    <!-- Start \"mobile nav\" -->\r\n    <div id=\"nav-mobile\">\r\n   " +
"     <div id=\"nav-mobile-menu-button\" onclick=\"Nav.showOrHideMobileMenu();\"><img" +
" src=\"images/satori-mobile-nav-button.png\" /></div>\r\n");
            
            #line 123 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
 if (ViewData.ShouldShowArticleDisplayControls)
{

            
            #line default
            #line hidden
WriteLiteral("            <div id=\"nav-mobile-settings-button\" onclick=\"Nav.showOrHideMobileSetti" +
"ngs();\"><img src=\"images/satori-mobile-nav-gear.png\" /></div>\r\n");
            
            #line 125 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\r\n        <div id=\"nav-mobile-audio-player-container\">");
            
            #line 127 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                              
				if (ViewData.ShouldShowAudioPlayer)
				{
					var audioControlsModel = new AudioControlsModel("audio-controls-mobile", false, ViewData.ShouldShowAudioSpeedControls, false);

            
            #line default
            #line hidden
            
            #line 130 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
    				this.RenderPartial<_AudioControls, AudioControlsModel>(new _AudioControls(), audioControlsModel);
				}

            
            #line default
            #line hidden
WriteLiteral("</div>\r\n\r\n        <div id=\"nav-mobile-home-button\"><a href=\"");
            
            #line 133 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                              Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series));
            
            #line default
            #line hidden
WriteLiteral("\"><img src=\"images/satori-reader-mobile-nav-logo.png\" /></a></div>\r\n\r\n        <!-" +
"- Main menu -->\r\n        <div id=\"nav-mobile-menu\" class=\"nav-mobile-popdown\">" +
"\r\n            <a href=\"");
            
            #line 136 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series));
            
            #line default
            #line hidden
WriteLiteral("\">Series</a>\r\n            <span class=\"nav-mobile-separator\"></span>\r\n     " +
"       <a href=\"");
            
            #line 138 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Dashboard));
            
            #line default
            #line hidden
WriteLiteral("\" class=\"");
            
            #line 138 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                             if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\">Dashboard</a>\r\n            <span class=\"nav-mobile-separator\"></span>\r\n   " +
"         <a href=\"");
            
            #line 140 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Review));
            
            #line default
            #line hidden
WriteLiteral("\" class=\"");
            
            #line 140 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                        if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\">Review</a>\r\n            <span class=\"nav-mobile-separator\"></span>\r\n\r\n");
            
            #line 143 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
 if (session == null)
{

            
            #line default
            #line hidden
WriteLiteral("                <a href=\"");
            
            #line 145 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                   Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignIn));
            
            #line default
            #line hidden
WriteLiteral("\">Welcome, Guest! Sign In</a>\r\n");
            
            #line 146 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
}
else
{

            
            #line default
            #line hidden
WriteLiteral("                <a class=\"nav-mobile-collapse-expand-button\" href=\"javascript:void(0)" +
";\">");
            
            #line 149 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                       Write(session.FirstName);
            
            #line default
            #line hidden
WriteLiteral(" ");
            
            #line 149 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                                              Write(session.LastName);
            
            #line default
            #line hidden
WriteLiteral("</a>\r\n");
WriteLiteral("                <span class=\"nav-mobile-separator\"></span>\r\n");
WriteLiteral("                <span class=\"nav-mobile-collapseable initially-open\">\r\n              " +
"      <a href=\"");
            
            #line 152 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                           Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Preferences));
            
            #line default
            #line hidden
WriteLiteral("\">Preferences</a>\r\n                    <span class=\"nav-mobile-separator\"></spa" +
"n>\r\n                    <a href=\"");
            
            #line 154 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                           Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Account));
            
            #line default
            #line hidden
WriteLiteral("\">Account ");
            
            #line 154 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                                         if (session != null && session.IsEducator) { 
            
            #line default
            #line hidden
WriteLiteral(" <span class=\"educator-badge\">Edu.</span> ");
            
            #line 154 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                                         }
            
            #line default
            #line hidden
WriteLiteral("</a>\r\n                    <span class=\"nav-mobile-separator\"></span>\r\n");
            
            #line 155 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
           if (session != null && !session.HasActiveSubscription && !session.IsEducator)
           {
            
            #line default
            #line hidden
WriteLiteral("                        <a href=\"");
            
            #line 159 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                   Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Subscribe));
            
            #line default
            #line hidden
WriteLiteral("\">Subscribe Now</a>\r\n");
WriteLiteral("                        <span class=\"nav-mobile-separator\"></span>\r\n");
            
            #line 161 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
           }
            
            #line default
            #line hidden
WriteLiteral("                    ");
            
            #line 162 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
           if (session != null && session.IsAdministrator)
           {
            
            #line default
            #line hidden
WriteLiteral("                        <a href=\"");
            
            #line 163 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                   Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Diagnostics));
            
            #line default
            #line hidden
WriteLiteral("\">Diagnostics</a>\r\n");
WriteLiteral("                        <span class=\"nav-mobile-separator\"></span>\r\n");
            
            #line 165 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
           }
		
            
            #line default
            #line hidden
            
            #line 167 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
		
            
            #line default
            #line hidden
WriteLiteral("                    <a href=\"javascript:void(0);\" onclick=\"confirmSignOut();\">Sign Ou" +
"t</a>\r\n");
            
            #line 168 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    if (ViewData.ShouldShowSwipeToGoBackNavMessage)
		    {

            
            #line default
            #line hidden
WriteLiteral("                        <span class=\"nav-mobile-separator\"></span>\r\n");
WriteLiteral("                        <span class=\"tip\">Tip: Swipe right to go the previous page" +
".</span>\r\n");
            
            #line 171 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
		    }

            
            #line default
            #line hidden
WriteLiteral("                </span>\r\n");
            
            #line 173 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("        </div>\r\n        <div id=\"nav-mobile-settings\" class=\"nav-mobile-popdown\">" +
"\r\n            <div id=\"nav-mobile-category\" class=\"tab-set primary\">\r\n         " +
"       <div id=\"nav-mobile-category-display-tab\" class=\"tab on\">Display</div>\r" +
"\n                <div id=\"nav-mobile-category-status-tab\" class=\"tab\" style=\"");
            
            #line 178 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                      Write(showArticleFeedbackControls ? "" : "display:none;"); 
            
            #line default
            #line hidden
WriteLiteral("\">My Status</div>\r\n                <div id=\"nav-mobile-category-editions-tab\" cla" +
"ss=\"tab\" style=\"");
            
            #line 179 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                    Write(showArticleEditionList ? "" : "display:none;"); 
            
            #line default
            #line hidden
WriteLiteral(@""">Editions</div>
            </div>
            <div id=""nav-mobile-category-display"" class=""tab-set secondary"">
                <div id=""nav-mobile-category-display-kanji-tab"" class=""tab on"">Kanji</div>
                <div id=""nav-mobile-category-display-furigana-tab"" class=""tab"">Furigana</div>
                <div id=""nav-mobile-category-display-spaces-tab"" class=""tab"">Spaces</div>
            </div>
            <div id=""nav-mobile-category-status"" class=""tab-set secondary"">
                <div id=""nav-mobile-category-status-status-tab"" class=""tab on"">Status</div>
                <div id=""nav-mobile-category-status-interest-tab"" class=""tab"">Interest</div>
                <div id=""nav-mobile-category-status-difficulty-tab"" class=""tab"">Difficulty</div>
            </div>
            <div id=""nav-mobile-category-display-all"">
                <div id=""nav-mobile-category-display-kanji"" class=""leaf-set"">
");
            
            #line 194 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    if (session == null)
                    {

            
            #line default
            #line hidden
WriteLiteral("                        <div class=\"sign-up-or-sign-in-message\">\r\n                 " +
"           Create a free account or log in\r\n                            to enable" +
" the \"According to my knowledge\" settings.\r\n                        </div>\r\n");
            
            #line 200 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    }

            
            #line default
            #line hidden
WriteLiteral("                    <div id=\"nav-mobile-kanji-standard\" class=\"selection\">Standard s" +
"pelling</div>\r\n                    <div id=\"nav-mobile-kanji-knowledge\" class=\"select" +
"ion ");
            
            #line 202 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                       if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\">According to my knowledge</div>\r\n                    <div id=\"nav-mobile-kanji-" +
"none\" class=\"selection\">None</div>\r\n                </div>\r\n                <div id" +
"=\"nav-mobile-category-display-furigana\" class=\"leaf-set\">\r\n");
            
            #line 207 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    if (session == null)
                    {

            
            #line default
            #line hidden
WriteLiteral("                        <div class=\"sign-up-or-sign-in-message\">\r\n                 " +
"           Create a free account or log in\r\n                            to enable" +
" the \"According to my knowledge\" settings.\r\n                        </div>\r\n");
            
            #line 213 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    }

            
            #line default
            #line hidden
WriteLiteral("                    <div id=\"nav-mobile-furigana-all\" class=\"selection\">All</div>\r\n" +
"                    <div id=\"nav-mobile-furigana-knowledge\" class=\"selection ");
            
            #line 215 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                      if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\">According to my knowledge</div>\r\n                    <div id=\"nav-mobile-furigana" +
"-none\" class=\"selection\">None</div>\r\n                </div>\r\n                <div " +
"id=\"nav-mobile-category-display-spaces\" class=\"leaf-set\">\r\n                    <div " +
"id=\"nav-mobile-spaces-yes\" class=\"selection\">After words, particles</div>\r\n        " +
"            <div id=\"nav-mobile-spaces-none\" class=\"selection\">None</div>\r\n          " +
"      </div>\r\n                <div id=\"nav-mobile-save-as-defaults-button\">Make thes" +
"e settings my defaults.<span id=\"nav-mobile-save-as-defaults-result\"></span></div>" +
"\r\n            </div>\r\n            <div id=\"nav-mobile-category-status-all\">\r\n                <div id=\"nav-mo" +
"bile-category-status-status\" class=\"leaf-set\">\r\n");
            
            #line 227 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    if (session == null)
                    {

            
            #line default
            #line hidden
WriteLiteral("                        <div class=\"sign-up-or-sign-in-message\">\r\n                 " +
"           Create a free account or log in\r\n                            to track" +
" your read status and vote on interest and difficulty.\r\n                        <" +
"/div>\r\n");
            
            #line 233 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    }

            
            #line default
            #line hidden
WriteLiteral("                    <div id=\"mobile-article-status-unread\"    class=\"selection ");
            
            #line 234 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                          if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"");
            
            #line 234 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                Write((int)ArticleReadState.Unspecified);
            
            #line default
            #line hidden
WriteLiteral("\">Unread</div>\r\n                    <div id=\"mobile-article-status-started\"   cla" +
"ss=\"selection ");
            
            #line 235 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                            if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"");
            
            #line 235 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                  Write((int)ArticleReadState.Started);
            
            #line default
            #line hidden
WriteLiteral("\">Started</div>\r\n                    <div id=\"mobile-article-status-completed\" " +
"class=\"selection ");
            
            #line 236 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                            if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"");
            
            #line 236 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                Write((int)ArticleReadState.Completed);
            
            #line default
            #line hidden
WriteLiteral("\">Completed</div>\r\n                </div>\r\n                <div id=\"nav-mobile" +
"-category-status-interest\" class=\"leaf-set\">\r\n");
            
            #line 239 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    if (session == null)
                    {

            
            #line default
            #line hidden
WriteLiteral("                        <div class=\"sign-up-or-sign-in-message\">\r\n                 " +
"           Create a free account or log in\r\n                            to track" +
" your read status and vote on interest and difficulty.\r\n                        <" +
"/div>\r\n");
            
            #line 245 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    }

            
            #line default
            #line hidden
WriteLiteral("                    <div id=\"mobile-article-content-5\" class=\"selection ");
            
            #line 246 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                           if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"5\">Loved it!</div>\r\n                    <div id=\"mobile-article-con" +
"tent-4\" class=\"selection ");
            
            #line 247 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                           if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"4\">Liked it</div>\r\n                    <div id=\"mobile-article-con" +
"tent-3\" class=\"selection ");
            
            #line 248 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                           if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"3\">So-so</div>\r\n                    <div id=\"mobile-article-cont" +
"ent-2\" class=\"selection ");
            
            #line 249 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                           if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"2\">Didn\'t like it</div>\r\n                    <div id=\"mobile-article" +
"-content-1\" class=\"selection ");
            
            #line 250 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                           if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"1\">Hated it</div>\r\n                </div>\r\n                <div id" +
"=\"nav-mobile-category-status-difficulty\" class=\"leaf-set\">\r\n");
            
            #line 252 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    if (session == null)
                    {

            
            #line default
            #line hidden
WriteLiteral("                        <div class=\"sign-up-or-sign-in-message\">\r\n                 " +
"           Create a free account or log in\r\n                            to track" +
" your read status and vote on interest and difficulty.\r\n                        <" +
"/div>\r\n");
            
            #line 258 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    }

            
            #line default
            #line hidden
WriteLiteral("                    <div id=\"mobile-article-difficulty-1\" class=\"selection ");
            
            #line 259 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                            if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"1\">Way too easy</div>\r\n                    <div id=\"mobile-article" +
"-difficulty-2\" class=\"selection ");
            
            #line 260 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                            if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"2\">A little too easy</div>\r\n                    <div id=\"mobile-artic" +
"le-difficulty-3\" class=\"selection ");
            
            #line 261 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                            if (session == null) {WriteLiteral("disabled");}

            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"3\">Perfect</div>\r\n                    <div id=\"mobile-article-diffi" +
"culty-4\" class=\"selection ");
            
            #line 262 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                            if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"4\">A little too hard</div>\r\n                    <div id=\"mobile-artic" +
"le-difficulty-5\" class=\"selection ");
            
            #line 263 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                            if (session == null) {WriteLiteral("disabled");}
            
            #line default
            #line hidden
WriteLiteral("\" data-value=\"5\">Way too hard</div>\r\n                </div>\r\n            </div>\r" +
"\n            <div id=\"nav-mobile-category-editions\" class=\"leaf-set\">\r\n");
            
            #line 266 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                 if (articleInstance != null && articleInstance.ArticleSet != null)
                {
                    foreach (ArticleInstance ei in articleInstance.ArticleSet.Instances.OrderBy(i => i.Order))
                    {
                        bool currentEditionEntry = (ei.Code == articleInstance.Code);
                        string url = currentEditionEntry ? "javascript:void(0);" : HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, PageParameters.ARTICLE_INSTANCE_CODE, ei.Code);
                        string cssClasses = currentEditionEntry ? "on" : "off";

            
            #line default
            #line hidden
WriteLiteral("<a href=\"");
            
            #line 270 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                            Write(url);
            
            #line default
            #line hidden
WriteLiteral("\" class=\"selection ");
            
            #line 270 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                Write(cssClasses);
            
            #line default
            #line hidden
WriteLiteral("\">");
            
            #line 270 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                                                                                     Write(ei.Difficulty);
            
            #line default
            #line hidden
WriteLiteral("</a>\r\n");
            
            #line 271 "D:\dev\sr3\org.quavilio.satorireader.mobile\1.0.588.beta\src\RazorTemplates\_Nav.cshtml"
                    }
                }

            
            #line default
            #line hidden
WriteLiteral("            </div>\r\n        </div>\r\n    </div>\r\n    <!-- End \"mobile nav\" -->\r\n</div>\r" +
"\n<div id=\"nav-spacer\"></div>");
        }
    }
}
#pragma warning restore 1591
