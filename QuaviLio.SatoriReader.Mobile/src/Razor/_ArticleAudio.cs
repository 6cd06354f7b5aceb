#pragma warning disable 1591

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    #line hidden
    using System;
    
    #line 1 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 2 "_ArticleAudio.cshtml"
using QuaviLio.Meltetec.Common;

#line default
#line hidden
    
    #line 1 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 1 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 3 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 2 "_ArticleAudio.cshtml"

#line default
#line hidden
    using System.CodeDom.Compiler;
    
    #line 1 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 5 "_ArticleAudio.cshtml"
using static QuaviLio.Meltetec.Common.ArticleVisibilityExtensionMethods;

#line default
#line hidden
    
    #line 12 "_ArticleAudio.cshtml"
using static System.Convert;

#line default
#line hidden
    
    #line 11 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 13 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 14 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 6 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 7 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 8 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 9 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 4 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 17 "_ArticleAudio.cshtml"
using static QuaviLio.SatoriReader.Mobile.HtmlRenderHelpers;

#line default
#line hidden
    
    #line 10 "_ArticleAudio.cshtml"
using static QuaviLio.Meltetec.Common.StringExtensionMethods;

#line default
#line hidden
    
    #line 15 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 1 "_ArticleAudio.cshtml"
using System.IO;

#line default
#line hidden
    
    #line 2 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 1 "_ArticleAudio.cshtml"

#line default
#line hidden
    
    #line 16 "_ArticleAudio.cshtml"
using NodaTime;

#line default
#line hidden
    using Newtonsoft.Json;

    [GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.1.0.309")]
    public class _ArticleAudio : RazorBase
    {
        public override void Execute()
        {

#line 21 "_ArticleAudio.cshtml"
 var m = GetModel<ArticlePageViewModel>(); var className = GetNamedParameter<bool>("IsModal") ? "modal" : "";

#line default
#line hidden
WriteLiteral("\r\n");

#line 22 "_ArticleAudio.cshtml"
      if (m.Current.IsAccessibleForUser(m.Session))
    {

#line default
#line hidden

WriteLiteral("    <audio id=\"audio-player\"></audio>\r\n    <div id=\"audio-controls-referen" +
"ce\" style=\"height:0px; width:0px;\"></div>\r\n    <div id=\"audio-controls-large-contai" +
"ner\"");

WriteAttribute("class", " class=\"", "\"", Tuple.Create("", (object)(className), false));

WriteLiteral(">\r\n        \r\n");

#line 27 "_ArticleAudio.cshtml"
              RenderPartial(new _AudioControls(), new AudioControlsModel("audio-controls-large", false, m.ShouldShowAudioSpeedControls, false));

#line default
#line hidden
WriteLiteral("\r\n        \r\n    </div>\r\n");

#line 30 "_ArticleAudio.cshtml"
    }

#line default
#line hidden

        }
    }
}
#pragma warning restore 1591
