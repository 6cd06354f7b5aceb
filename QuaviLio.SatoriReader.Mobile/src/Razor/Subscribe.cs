namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    using System.CodeDom.Compiler;

#line 2 "..\..\Razor\Subscribe.cshtml"
using QuaviLio.SatoriReader.Mobile;

#line default
#line hidden

    [GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.6.0.251")]
    public class Subscribe : RazorBase
    {
#line hidden

        public override void Execute()
        {

#line 2 "..\..\Razor\Subscribe.cshtml"
             
    SubscribePageViewModel viewModel = this.GetModel<SubscribePageViewModel>();

#line default
#line hidden

WriteLiteral(@"

<script>

    var buttonIds = [];
    var buttonIndex = -1;

    function init() {
        loadPlans();
    }

    function loadPlans() {
        var onBegin = function (state) {
        }

        var onDone = function (state, status, responseText) {
            var parsed = (responseText == null) ? null : JSON.parse(responseText);
            if (status == 200 && parsed != null && parsed.success == true) {
                var plans = parsed.result;
                showPlans(plans);
            }
            else {
                $(""#loading"").hide();
                showErrorMessage(document.getElementById(""loading-error""), (parsed != null) ? parsed.message : ""Unable to load the plans. Please try again later."");
            }   
        }

        var ajax = new AjaxHelper();
        ajax.send(""GET"", ""/api/plans"", null, null, onBegin, null, null, onDone, window, 0);
    }

    function showPlans(plans) {
        // Figure out which plan is the best value
        // This is super hard-coded, but for the moment, we'll just mark the last plan as the best value
        var bestValueIndex = plans.length - 1;

        buttonIds = new Array();
        var html = """";
        for (var j = 0; j < plans.length; j++) {
            html += renderPlan(plans[j], j == bestValueIndex);
        }

        $(""#loading"").delay(1000).fadeOut(500).delay(1000, function () {
            $(""#plans"").html(html);
            $(""#plans"").fadeIn(500);
            $(""#fine-print"").fadeIn(500);
        });
    }

    function subscribe(planId) {
       
        var result = document.getElementById(""subscribe-result"");
        showSuccessMessage(result, ""<strong>Working...</strong>"");

        var onBegin = function (state) {

            for (var j = 0; j < buttonIds.length; j++) {
                var button = document.getElementById(buttonIds[j]);
                button.disabled = true;
            }
        }

        var onDone = function (state, status, responseText) {
            var parsed = (responseText == null) ? null : JSON.parse(responseText);
            if (status == 200 && parsed != null && parsed.success == true) {
                showSuccessMessage(result,
                    ""<strong>Thank you very much for your subscription.</strong> You now have full access to Satori Reader. "" + 
                    ""You will be redirected to the Articles page momentarily."");

                var url = """);

#line 85 "..\..\Razor\Subscribe.cshtml"
                      Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series, new string[]{PageParameters.IS_NEW_SUBSCRIPTION, "true"}));

#line default
#line hidden

WriteLiteral(@""";
                window.setTimeout(function () { NavigationHelper.navigate(url); }, 2000);
            }
            else {
                showErrorMessage(result, (parsed != null) ? parsed.message : ""Unable to complete the purchase. Please try again.""); 

                for (var j = 0; j < buttonIds.length; j++) {
                    var button = document.getElementById(buttonIds[j]);
                    button.disabled = false;
                }
            }   
        }

        // Because this is such an important page, we want to be sure the user sees any messages.
        // The first part of this method shows a message container and scrolls it into view if necessary.
        // However, the OS-supplied dialog can stop this or slow it down.
        // So, let's delay our call slightly to give the message a chance to come into view.
        window.setTimeout(function () {
            var ajax = new AjaxHelper();
            var url = ""/api/subscriptions/"" + planId;
            ajax.send(""POST"", url, null, null, onBegin, null, null, onDone, window, 0);
        }, 800);
    }

    function renderPlan(plan, showBestValueFlag) {
        var html = """";

        html += ""<div class=\""product\"" onclick=\""subscribe('"" + plan.id + ""')\"">"";

        if (showBestValueFlag) {
            html += ""<div class=\""best-value\""></div>"";
        }

        html += ""<div class=\""price\"">"" + plan.localizedPrice + "" "" + plan.interval + ""ly</div>"";
        html += ""<div class=\""description\"">"" + plan.description + ""</div>"";
        
        if (plan.specialDescription != null && plan.specialDescription.trim().length > 0) {
            var special = plan.specialDescription
            if (plan.localizedIntroductoryPrice != null && plan.localizedIntroductoryPrice.trim().length > 0) {
                special = special.replace(""{price}"", plan.localizedIntroductoryPrice);
            }

            html += ""<div class=\""special\"">"" + special + ""</div>"";
        }

        buttonIndex++;
        var buttonId = ""button"" + buttonIndex;
        buttonIds.push(buttonId);
        html += ""<button id=\"""" + buttonId + ""\"" class=\""pure-button pure-button-primary plan-button\"">Subscribe</button>""

        html += ""</div>"";   // plan

        return html;
    }
    

</script>
<style>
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

    body {
        font-family: 'Roboto';
        background-color: #ff9300;
    }

    #container {
        margin: 0 auto;
        width:300px;
    }

    h1 {
        font-size:52px;
        font-weight:200;
        color: white;
        margin: 0;
    }

    p {
        color: white;
        font-size: 18px;
        margin-top: 0px;
        margin-bottom: 20px;
    }

    #plans {
        display:none;
    }

    .product {
        background-color: white;
        border-radius: 5px;
        text-align: center;
        padding: 15px;
        cursor: pointer;
        margin-bottom: 20px;
        position: relative;
    }

        .product .best-value {
            position: absolute;
            width: 74px;
            height: 74px;
            top: -4px;
            right: -4px;
            background-image: url('images/best-value.png');
            background-position: top right;
            background-repeat: no-repeat;
            background-size: 74px 74px;
        }

        .product .price {
            font-size: 30px;
            margin-bottom: 5px;
        }

        .product .description {
            font-size: 16px;
        }

        .product .special {
            font-style: italic;
            font-size: 18px;
            color: dodgerblue;
            margin-top: 15px;
            font-weight: 500;
        }

        .product button {
            margin-top: 10px;
        }

    #loading {
        font-size:16px;
        color:white;
        padding:10px 15px;
        border:solid 1px white;
        border-radius:5px;
    }

    .result {
        display: none;
        margin-top: 20px;
        padding: 15px;
        font-family: Roboto;
        border-radius: 3px;
        border: solid 1px #ffffff;
        background-color: #ee8800;
        color: #ffffff;
    }

    #loading-error { display:none; }
    #subscribe-result { display:none; }

    #fine-print { 
        display:none; 
        margin-top:20px;
    }

    #fine-print a {
        color:white;
        text-decoration:underline;
    }

    .fine-print-divider {
        display: block;
        border-bottom: solid 1px white;
        margin-top: 10px;
        margin-bottom: 10px;
    }

    .fine-print-headline {
        font-size:14px;
        font-weight:bold;
        margin-bottom:5px;
    }

    .fine-print-item {
        font-size:13px;
        margin-bottom:15px;
    }


</style>

<div class=""main"">
    <div id=""container"">
        <h1 class=""subscribe"">Subscribe</h1>
        <p class=""description"">
            Instant access to our full library of over ");

#line 291 "..\..\Razor\Subscribe.cshtml"
            Write(viewModel.TotalArticlesMoreThan);

#line default
#line hidden

WriteLiteral(@" episodes,
            crystal-clear audio recordings, support from real human beings, and more.
        </p>

        <div id=""loading"">Loading plans. <br />One moment, please...</div>
        <div class=""result"" id=""loading-error""></div>

        <div id=""plans"">

        </div>
        <div class=""result"" id=""subscribe-result""></div>

        <div id=""fine-print"">
            <p class=""fine-print-item"">By subscribing to Satori Reader, you agree to our 
                <a");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]{System.Tuple.Create<string, object, bool>("", (object)HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ModalWebContent, new string[]{PageParameters.MODAL_WEB_CONTENT_URL_ENCODED_URL, HtmlRenderHelpers.UrlEncode("/terms")}), false)});

WriteLiteral(">Terms of Service</a> and \r\n                <a");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]{System.Tuple.Create<string, object, bool>("", (object)HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ModalWebContent, new string[]{PageParameters.MODAL_WEB_CONTENT_URL_ENCODED_URL, HtmlRenderHelpers.UrlEncode("/privacy")}), false)});

WriteLiteral(">Privacy Policy</a>.\r\n            </p>\r\n");

#line 302 "..\..\Razor\Subscribe.cshtml"
            if (!string.IsNullOrEmpty(viewModel.SubscriptionFinePrintMarkup)) {

#line default
#line hidden

WriteLiteral("                <span class=\"fine-print-divider\"></span>\r\n");

#line 303 "..\..\Razor\Subscribe.cshtml"
WriteLiteral(viewModel.SubscriptionFinePrintMarkup);

#line default
#line hidden

#line 303 "..\..\Razor\Subscribe.cshtml"
                                                                    
            }

#line default
#line hidden

WriteLiteral("        </div>\r\n    </div>\r\n</div>\r\n");

        }
    }
}
#pragma warning restore 1591
