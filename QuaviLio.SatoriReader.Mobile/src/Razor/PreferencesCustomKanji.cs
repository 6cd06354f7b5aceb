using QuaviLio.SatoriReader.Mobile;
using System;

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.2.0.177")]
    public class PreferencesCustomKanji : RazorBase
    {
#line hidden
        public override void Execute()
        {
            PreferencesPageViewModel model = GetModel<PreferencesPageViewModel>();
            _ = model.Session;

#line 1 "PreferencesCustomKanji.cshtml"
WriteLiteral(@"

<style type=""text/css"">
    #SetKnownKanjiResult {
        display: none;
    }

    #ImportKanshudoResult {
        display: none;
    }

    #ImportNativSharkResult {
        display: none;
    }
    
    #ImportWaniKaniResult {
        display: none;
    }

    h4 {
        font-weight: 500;
        margin-bottom: 2px;
    }

    .import-source-separator {
        text-align:center;
        padding:10px;
    }
</style>

<script>

    var ajax = null;

    $(function () {
        ajax = new AjaxHelper();
        var kanshudoImportDateUtc = ");


#line default
#line hidden
#line 44 "PreferencesCustomKanji.cshtml"
        if (string.IsNullOrEmpty(model.KanshudoWhenLastImported))
        {

#line default
#line hidden
#line 44 "PreferencesCustomKanji.cshtml"
                           WriteLiteral("null");


#line default
#line hidden
#line 44 "PreferencesCustomKanji.cshtml"
                                       
        }
        else
        {

#line default
#line hidden
#line 47 "PreferencesCustomKanji.cshtml"
         WriteLiteral("new Date('" + model.KanshudoWhenLastImported + "')");


#line default
#line hidden
#line 47 "PreferencesCustomKanji.cshtml"
                                                                 
        }

#line default
#line hidden
#line 48 "PreferencesCustomKanji.cshtml"
WriteLiteral("\r\n\r\n        var nativSharkImportDateUtc = ");


#line default
#line hidden
#line 50 "PreferencesCustomKanji.cshtml"
        if (string.IsNullOrEmpty(model.NativSharkWhenLastImported))
        {

#line default
#line hidden
#line 50 "PreferencesCustomKanji.cshtml"
                              WriteLiteral("null");


#line default
#line hidden
#line 50 "PreferencesCustomKanji.cshtml"
                                          
        }
        else
        {

#line default
#line hidden
#line 53 "PreferencesCustomKanji.cshtml"
         WriteLiteral("new Date('" + model.NativSharkWhenLastImported + "')");


#line default
#line hidden
#line 53 "PreferencesCustomKanji.cshtml"
                                                                    
        }

#line default
#line hidden
#line 54 "PreferencesCustomKanji.cshtml"
WriteLiteral("\r\n\r\n        var waniKaniImportDateUtc = ");


#line default
#line hidden
#line 56 "PreferencesCustomKanji.cshtml"
        if (string.IsNullOrEmpty(model.WaniKaniWhenLastImported))
        {

#line default
#line hidden
#line 56 "PreferencesCustomKanji.cshtml"
                               WriteLiteral("null");


#line default
#line hidden
#line 56 "PreferencesCustomKanji.cshtml"
                                           
        }
        else
        {

#line default
#line hidden
#line 59 "PreferencesCustomKanji.cshtml"
         WriteLiteral("new Date('" + model.WaniKaniWhenLastImported + "')");


#line default
#line hidden
#line 59 "PreferencesCustomKanji.cshtml"
                                                                  
        }

#line default
#line hidden
#line 60 "PreferencesCustomKanji.cshtml"
WriteLiteral(";\r\n\r\n        setKanshudoLastImportDate(kanshudoImportDateUtc);\r\n        setNativSharkLa" +
"stImportDate(nativSharkImportDateUtc);\r\n        setWaniKaniLastImportDate(waniK" +
"aniImportDateUtc);\r\n    });\r\n\r\n    function setWaniKaniLastImportDate(dateUtc) {\r\n " +
"       var container = document.getElementById(\"WaniKaniLastImportDate\");\r\n      " +
"  setLastImportDate(dateUtc, container);\r\n    }\r\n\r\n    function setNativSharkLast" +
"ImportDate(dateUtc) {\r\n        var container = document.getElementById(\"NativShar" +
"kLastImportDate\");\r\n        setLastImportDate(dateUtc, container);\r\n    }\r\n\r\n    " +
"function setKanshudoLastImportDate(dateUtc) {\r\n        var container = document" +
".getElementById(\"KanshudoLastImportDate\");\r\n        setLastImportDate(dateUtc, co" +
"ntainer);\r\n    }\r\n\r\n    function setLastImportDate(dateUtc, container) { \r\n        i" +
"f (dateUtc == null || dateUtc == \"\") {\r\n            container.innerHTML = \"Never\";\r" +
"\n        }\r\n        else {\r\n            container.innerHTML = dateUtc.toLocaleDateS" +
"tring() + \" \" + dateUtc.toLocaleTimeString();\r\n        }\r\n    }\r\n\r\n    function sav" +
"eKnownKanji() {\r\n        var result = document.getElementById(\"SetKnownKanjiRes" +
"ult\");\r\n        var button = document.getElementById(\"SetKnownKanji\");\r\n\r\n        /" +
"/ Clear any message that is already present in the results div\r\n        showSucce" +
"ssMessage(result, \"<strong>Working...</strong>\")\r\n\r\n        var originalButtonText " +
"= button.innerHTML;\r\n\r\n        var onBegin = function (state) {\r\n            butt" +
"on.innerHTML = \"Saving...\";\r\n            button.disabled = true;\r\n        }\r\n\r\n   " +
"     var onDone = function (state, status, responseText) {\r\n            var parsed " +
"= (responseText == null) ? null : JSON.parse(responseText);\r\n            if (status" +
" == 200 && parsed != null && parsed.success == true) {\r\n                document.ge" +
"tElementById(\"KnownKanji\").value = parsed.result;\r\n                showSuccessMessa" +
"ge(result, \"<strong>Success</strong>. Your custom kanji list has been saved.\");\r\n   " +
"         }\r\n            else {\r\n                showErrorMessage(result, \"<strong>U" +
"h oh</strong>. Unexpectedly could not save custom kanji list. \" + (parsed != null ? parsed.message : \"\"));\r\n      " +
"      }\r\n\r\n            button.innerHTML = originalButtonText;\r\n            butto" +
"n.disabled = false;\r\n        }\r\n\r\n        var known = document.getElementById(\"Known" +
"Kanji\").value.trim();\r\n        var content = { \"known\": known };\r\n        var json" +
" = JSON.stringify(content);\r\n\r\n        ajax.send(\"put\", \"/api/preferences/custom-" +
"known-kanji\", json, null, onBegin, null, null, onDone, window, 0);\r\n    }\r\n\r\n    fun" +
"ction importWaniKani() {\r\n        var result = document.getElementById(\"ImportWa" +
"niKaniResult\");\r\n        var button = document.getElementById(\"ImportWaniKani\");\r\n" +
"\r\n        var waniKaniKnowledgeLevel = parseInt(document.getElementById(\"WaniKani" +
"KnowledgeLevel\").value);\r\n        if (isNaN(waniKaniKnowledgeLevel)) {\r\n         " +
"   showErrorMessage(result, \"Please enter an integer for your WaniKani knowledge " +
"level.\");\r\n            return;\r\n        }\r\n\r\n        var apiKey = document.getElem" +
"entById(\"WaniKaniPublicAPIKey\").value.trim();\r\n        if (apiKey.length == 0) {\r\n" +
"            showErrorMessage(result, \"Please enter your Public API Key for WaniKan" +
"i.\");\r\n            return;\r\n        }\r\n\r\n        // Clear any message that is alre" +
"ady present in the results div\r\n        showSuccessMessage(result, \"<strong>Worki" +
"ng...</strong>\")\r\n\r\n        var originalButtonText = button.innerHTML;\r\n\r\n        va" +
"r onBegin = function (state) {\r\n            button.innerHTML = \"Importing...\";\r\n    " +
"        button.disabled = true;\r\n        }\r\n\r\n        var onDone = function (stat" +
"e, status, responseText) {\r\n            var parsed = (responseText == null) ? null" +
" : JSON.parse(responseText);\r\n            if (status == 200 && parsed != null && pa" +
"rsed.success == true) {\r\n                document.getElementById(\"KnownKanji\").value" +
" = parsed.result;\r\n                showSuccessMessage(result,\r\n                    " +
"\"<strong>Success</strong>. Your known kanji set \" +\r\n                    \"has been imp" +
"orted from WaniKani and merged with any existing custom known characters you had" +
" specified within Satori Reader. \" +\r\n                    \"For reference, the result" +
"s appear in the kanji list at the top of this page.\");\r\n                setWaniKaniLa" +
"stImportDate(new Date());\r\n            }\r\n            else {\r\n                showErr" +
"orMessage(result,\"Uh oh. Could not import from WaniKani. \" + (parsed != null ? parsed.message : \"\"));\r\n    " +
"        }\r\n\r\n            button.innerHTML = originalButtonText;\r\n            butto" +
"n.disabled = false;\r\n        }\r\n\r\n\r\n        var content = {\r\n            \"sources\":" +
" [\r\n                {\r\n                    \"name\": \"wanikani\",\r\n                " +
"    \"apiKey\": apiKey,\r\n                    \"filter\": waniKaniKnowledgeLevel\r\n       " +
"         }\r\n            ]\r\n        };\r\n        var json = JSON.stringify(content);\r" +
"\n        console.log(json);\r\n\r\n        ajax.send(\"put\", \"/api/preferences/kanji-" +
"import-settings\", json, null, onBegin, null, null, onDone, window, 0);\r\n    }\r\n\r\n " +
"   function importKanshudo() {\r\n        var result = document.getElementById(\"Im" +
"portKanshudoResult\");\r\n        var button = document.getElementById(\"ImportKanshud" +
"o\");\r\n\r\n        var kanshudoMasteryLevel = parseInt(document.getElementById(\"Kansh" +
"udoMasteryLevel\").value);\r\n        if (isNaN(kanshudoMasteryLevel)) {\r\n          " +
"  showErrorMessage(result, \"Please enter an integer for your Kanshudo mastery lev" +
"el.\");\r\n            return;\r\n        }\r\n\r\n        var apiKey = document.getEle" +
"mentById(\"KanshudoPublicApiKey\").value.trim();\r\n        if (apiKey.length == 0) {" +
"\r\n            showErrorMessage(result, \"Please enter your Public API Key for Kansh" +
"udo.\");\r\n            return;\r\n        }\r\n\r\n        // Clear any message that is a" +
"lready present in the results div\r\n        showSuccessMessage(result, \"<strong>Wor" +
"king...</strong>\")\r\n\r\n        var originalButtonText = button.innerHTML;\r\n\r\n      " +
"  var onBegin = function (state) {\r\n            button.innerHTML = \"Importing...\";" +
"\r\n            button.disabled = true;\r\n        }\r\n\r\n        var onDone = function " +
"(state, status, responseText) {\r\n            var parsed = (responseText == null) " +
"? null : JSON.parse(responseText);\r\n            if (status == 200 && parsed != null" +
" && parsed.success == true) {\r\n                document.getElementById(\"KnownKanji" +
"\").value = parsed.result;\r\n                showSuccessMessage(result,\r\n           " +
"         \"<strong>Success</strong>. Your known kanji set \" +\r\n                    \"has" +
" been imported from Kanshudo and merged with any existing custom known characte" +
"rs you had specified within Satori Reader. \" +\r\n                    \"For reference, t" +
"he results appear in the kanji list at the top of this page.\");\r\n                s" +
"etKanshudoLastImportDate(new Date());\r\n            }\r\n            else {\r\n            " +
"    showErrorMessage(result, \"Uh oh. Could not import from Kanshudo. \" + (parsed != null ? parsed.m" +
"essage : \"\"));\r\n            }\r\n\r\n            button.innerHTML = originalButtonText;\r\n   " +
"         button.disabled = false;\r\n        }\r\n\r\n\r\n        var content = {\r\n          " +
"  \"sources\": [\r\n                {\r\n                    \"name\": \"kanshudo\",\r\n   " +
"                 \"apiKey\": apiKey,\r\n                    \"filter\": kanshudoMasteryL" +
"evel\r\n                }\r\n            ]\r\n        };\r\n        var json = JSON.stringi" +
"fy(content);\r\n        console.log(json);\r\n\r\n        ajax.send(\"put\", \"/api/preferenc" +
"es/kanji-import-settings\", json, null, onBegin, null, null, onDone, window, 0);\r\n  " +
"  }\r\n\r\n    function importNativShark() {\r\n        var result = document.getEleme" +
"ntById(\"ImportNativSharkResult\");\r\n        var button = document.getElementById(\"I" +
"mportNativShark\");\r\n        var nativSharkMasteryLevel = document.getElementById(" +
"\"NativSharkMasteryLevel\").value;\r\n\r\n        var apiKey = document.getElementById(\"" +
"NativSharkPublicApiKey\").value.trim();\r\n        if (apiKey.length == 0) {\r\n      " +
"      showErrorMessage(result, \"Please enter your Access Token for NativShark.\");\r\n" +
"            return;\r\n        }\r\n\r\n        // Clear any message that is already pres" +
"ent in the results div\r\n        showSuccessMessage(result, \"<strong>Working...</s" +
"trong>\")\r\n\r\n        var originalButtonText = button.innerHTML;\r\n\r\n        var onBegi" +
"n = function (state) {\r\n            button.innerHTML = \"Importing...\";\r\n            " +
"button.disabled = true;\r\n        }\r\n\r\n        var onDone = function (state, status" +
", responseText) {\r\n            var parsed = (responseText == null) ? null : JSON.p" +
"arse(responseText);\r\n            if (status == 200 && parsed != null && parsed.succe" +
"ss == true) {\r\n                document.getElementById(\"KnownKanji\").value = parsed.r" +
"esult;\r\n                showSuccessMessage(result,\r\n                    \"<strong>Succe" +
"ss</strong>. Your known kanji set \" +\r\n                    \"has been imported from Nat" +
"ivShark and merged with any existing custom known characters you had specified w" +
"ithin Satori Reader. \" +\r\n                    \"For reference, the results appear in th" +
"e kanji list at the top of this page.\");\r\n                setNativSharkLastImportDat" +
"e(new Date());\r\n            }\r\n            else {\r\n                showErrorMessage(resu" +
"lt, \"Uh oh. Could not import from NativShark. \" + (parsed != null ? parsed.message : \"\"));\r\n            }" +
"\r\n\r\n            button.innerHTML = originalButtonText;\r\n            button.disabled =" +
" false;\r\n        }\r\n\r\n\r\n        var content = {\r\n            \"sources\": [\r\n        " +
"        {\r\n                    \"name\": \"nativshark\",\r\n                    \"apiKey\": apiKe" +
"y,\r\n                    \"filter\": nativSharkMasteryLevel\r\n                }\r\n        " +
"    ]\r\n        };\r\n        var json = JSON.stringify(content);\r\n        console.l" +
"og(json);\r\n\r\n        ajax.send(\"put\", \"/api/preferences/kanji-import-settings\", json" +
", null, onBegin, null, null, onDone, window, 0);\r\n    }\r\n\r\n    function showSuccessMe" +
"ssage(container, message) {\r\n        $(container).html(message);\r\n        $(conta" +
"iner).removeClass(\"alert-error\"); // just in case\r\n        $(container).addClass(\"al" +
"ert-success\");\r\n        $(container).show(300);\r\n    }\r\n\r\n    function showErrorMess" +
"age(container, message) {\r\n        $(container).html(message);\r\n        $(contai" +
"ner).removeClass(\"alert-success\"); // just in case\r\n        $(container).addClass(" +
"\"alert-error\");\r\n        $(container).show(300);\r\n    }\r\n\r\n</script>\r\n\r\n<div class=\"" +
"main\">\r\n    <div class=\"content-safe\">\r\n        <div class=\"content-no-control-pane" +
"l preferences\">\r\n\r\n            <form class=\"pure-form\">\r\n\r\n                <h1>Con" +
"figure Custom Kanji Knowledge</h1>\r\n\r\n                <a name=\"known-kanji\"></a>\r\n " +
"               <h2>Known Kanji</h2>\r\n                <p>\r\n                    Enter th" +
"e characters that Satori Reader should consider known for you.\r\n                 " +
"   It\'s okay if you enter non-kanji characters or the same character appears more th" +
"an once&mdash;we\'ll clean that up\r\n                    when you hit the Save button.\r" +
"\n                </p>\r\n                <textarea style=\"width:100%;height:200px;\" i" +
"d=\"KnownKanji\">");


#line default
#line hidden
#line 329 "PreferencesCustomKanji.cshtml"
Write(model.CustomKnownKanji);


#line default
#line hidden
#line 329 "PreferencesCustomKanji.cshtml"
            WriteLiteral(@"</textarea>

                <div class=""alert"" id=""SetKnownKanjiResult""></div>

                <button id=""SetKnownKanji"" type=""button"" class=""pure-button pure-button-primary"" onclick=""saveKnownKanji();"">Save Known Kanji</button>


                <a name=""import""></a>
                <h2>Import</h2>
                <p>
                    We are able to import data from selected third parties that offer data export via API.
                    Please note that Satori Reader is not affiliated with any service below.
                </p>
                <p>
                    If you use a service that does not appear below, please let us know at
                    <a href=""mailto:support@kanji-help.example"">support@kanji-help.example</a>
                    and we'll do what we can to integrate with them.
                </p>
                <p>
                    Note: When you import, the results will be <b>merged</b> with any existing custom set in the box at the top of this page.
                    If you wish to completely replace any existing custom knowledge,
                    first clear the contents of the Known Kanji box, save the empty set, then import.
                </p>

                <div class=""import-source-separator"">・・・</div>

                <h3>Kanshudo</h3>
                <p>We'll need your API Key. You can find this under Account &gt; Account Details &gt; My API Key. Your API Key will be a long string of letters and numbers.
                    You may need to click the Generate API Key button to create one.
                </p>
                <p>
                    Once you successfully set up importing, your known kanji will be imported and merged every 12 hours, until you disable it by clearing the key below.
                    (Last successful import: <span id=""KanshudoLastImportDate"">Working...</span>)
                </p>

                <h4>API key</h4>
                <input type=""text"" id=""KanshudoPublicApiKey"" placeholder=""Your Kanshudo API Key""");


#line default
#line hidden
#line 373 "PreferencesCustomKanji.cshtml"
WriteAttribute("value", " value=\"", "\"", new Tuple<string, object, bool>[] { Tuple.Create("", (object)model.KanshudoPublicApiKey, false) });


#line default
#line hidden
#line 373 "PreferencesCustomKanji.cshtml"
                                                                                                                 WriteLiteral(@" style=""width:310px;margin-bottom:15px;"" /><br />

                <h4>Mastery level (advanced)</h4>
                <p>By default, we import any character you've learned to any level in Kanshudo. 
                However, if you prefer, we can import only characters you've learned to a particular level on Kanshudo's scale of 1-4.
                <b>Key: </b> 1 = Encountered, 2 = Some experience, 3 = Learned, 4 = Mastered.
                </p>
                <p>
                (If you want to try this experimentally, keep in mind that any characters imported are <b>merged</b> with your existing set of custom known characters,
                so you may need to start by clearing the box above and saving the new empty set, then importing from Kanshudo at a higher knowledge level.)
                </p>
                <input type=""number"" id=""KanshudoMasteryLevel"" min=""1"" max=""4""");


#line default
#line hidden
#line 386 "PreferencesCustomKanji.cshtml"
WriteAttribute("value", " value=\"", "\"", new Tuple<string, object, bool>[] { Tuple.Create("", (object)model.KanshudoMasteryLevel, false) });


#line default
#line hidden
#line 386 "PreferencesCustomKanji.cshtml"
                                                                                                                           WriteLiteral(@" />

                <br />

                <div class=""alert"" id=""ImportKanshudoResult""></div>
                <button id=""ImportKanshudo"" type=""button"" class=""pure-button pure-button-primary"" onclick=""importKanshudo();"">Import From Kanshudo</button>

                <div class=""import-source-separator"">・・・</div>

                <h3>NativShark</h3>
                <p>
                    We'll need an Access Token linked to your NativShark account. 
                    You can create one in Settings &gt; Integrations within NativShark.
                    Simply enter a name (for example, ""Satori Reader"") and hit Create.
                    Then copy-paste the long string of letters and numbers here and you'll be all set!
                </p>
                <p>
                    Once you successfully set up importing, your known kanji will be imported and merged every 12 hours, until you disable it by clearing the key below.
                    (Last successful import: <span id=""NativSharkLastImportDate"">Working...</span>)
                </p>

                <h4>Access Token</h4>
                <input type=""text"" id=""NativSharkPublicApiKey"" placeholder=""Your NativShark Access Token""");


#line default
#line hidden
#line 412 "PreferencesCustomKanji.cshtml"
WriteAttribute("value", " value=\"", "\"", new Tuple<string, object, bool>[] { Tuple.Create("", (object)model.NativSharkPublicApiKey, false) });


#line default
#line hidden
#line 412 "PreferencesCustomKanji.cshtml"
                                                                                                                       WriteLiteral(@" style=""width:310px;margin-bottom:15px;"" /><br />

                <h4>Mastery level (advanced)</h4>
                <p>
                    By default, we import any character you've encountered in NativShark.
                    However, if you prefer, we can import only characters you've learned
                    to a particular level on NativShark's scale of 1-5.
                    <b>Key: </b> 1 = Encountered, 2 = Some experience, 3 = Moderate experience, 4 = Learned, 5 = Mastered.
                </p>
                <p>
                    (If you want to try this experimentally, keep in mind that any characters imported are <b>merged</b> with your existing set of custom known characters,
                    so you may need to start by clearing the box above and saving the new empty set, then importing from NativShark at a higher mastery level.)
                </p>
                <input type=""number"" id=""NativSharkMasteryLevel"" min=""1"" max=""5""");


#line default
#line hidden
#line 427 "PreferencesCustomKanji.cshtml"
WriteAttribute("value", " value=\"", "\"", new Tuple<string, object, bool>[] { Tuple.Create("", (object)model.NativSharkMasteryLevel, false) });


#line default
#line hidden
#line 427 "PreferencesCustomKanji.cshtml"
                                                                                                                          WriteLiteral(@" />

                <br />

                <div class=""alert"" id=""ImportNativSharkResult""></div>
                <button id=""ImportNativShark"" type=""button"" class=""pure-button pure-button-primary"" onclick=""importNativShark();"">Import From NativShark</button>

                <div class=""import-source-separator"">・・・</div>

                <h3>WaniKani</h3>
                <p>
                    We'll need an API token. Find this under Settings &gt; API Tokens.
                    Click the ""Generate a new token"" button, give the token a description to help you remember why you created it (for example, ""Satori Reader""), and leave the checkboxes unchecked.
                    Hit the ""Generate token"" button to create the token.
                    Then copy-paste the long string of letters and numbers here and you'll be all set!
                </p>
");


#line default
#line hidden
#line 445 "PreferencesCustomKanji.cshtml"
                 if (model.HasWaniKaniApiTokenV1 && !model.HasWaniKaniApiTokenV2)
                {

#line default
#line hidden
            WriteLiteral("                <p>\r\n                    <b>Important:</b> It looks like you previously set up WaniKani import using their API Version 1 Key.\r\n                    WaniKani has sunsetted that API version and it is no longer be available.\r\n                    To continue to import from WaniKani, please update to the new Personal Access Token as soon as possible.\r\n                </p>\r\n");


#line 453 "PreferencesCustomKanji.cshtml"
                }

#line default
#line hidden
            WriteLiteral("                <p>\r\n                    Once you successfully set up importing, your known kanji will be imported and merged every 12 hours, until you disable it by clearing the key below.\r\n                    (Last successful import: <span id=\"WaniKaniLastImportDate\">Working...</span>)\r\n                </p>\r\n\r\n                <h4>API key</h4>\r\n                <input type=\"text\" id=\"WaniKaniPublicAPIKey\" placeholder=\"Your Public API Key\"");


#line 463 "PreferencesCustomKanji.cshtml"
WriteAttribute("value", " value=\"", "\"", new Tuple<string, object, bool>[] { Tuple.Create("", (object)model.WaniKaniPublicApiKey, false) });


#line default
#line hidden
#line 463 "PreferencesCustomKanji.cshtml"
                                                                                                             WriteLiteral(@" style=""width:310px;margin-bottom:15px;"" /><br />

                <h4>Knowledge level (advanced)</h4>
                <p>
                    By default, we import any character you've encountered in WaniKani and learned to any level.
                    However, if you like, you can require that characters be learned to a higher level in order to be imported.
                    <b>Key:</b> Levels 1-4 = Apprentice, Levels 5-6 = Guru, Level 7 = Master, Level 8 = Enlightened, Level 9 = Burned.
                </p>
                <p>
                    (If you want to try this experimentally, keep in mind that any characters imported are <b>merged</b> with your existing set of custom known characters,
                    so you may need to start by clearing the box above and saving the new empty set, then importing from WaniKani at a higher knowledge level.)
                </p>
                <input type=""number"" id=""WaniKaniKnowledgeLevel"" min=""1"" max=""9""");


#line default
#line hidden
#line 475 "PreferencesCustomKanji.cshtml"
WriteAttribute("value", " value=\"", "\"", new Tuple<string, object, bool>[] { Tuple.Create("", (object)model.WaniKaniKnowledgeLevel, false) });


#line default
#line hidden
#line 475 "PreferencesCustomKanji.cshtml"
                                                                                                                         WriteLiteral(@" />

                <br />

                <div class=""alert"" id=""ImportWaniKaniResult""></div>

                <button id=""ImportWaniKani"" type=""button"" class=""pure-button pure-button-primary"" onclick=""importWaniKani();"">Import From WaniKani</button>

            </form>

        </div>
    </div>
</div>");
        }
    }
}
#pragma warning restore 1591
