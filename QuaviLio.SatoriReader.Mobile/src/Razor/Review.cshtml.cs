using System.CodeDom.Compiler;
using System.Dynamic;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    [GeneratedCode("RazorTemplatePreprocessor", "16.10.0.234")]
    public class Review : RazorBase
    {
        public override void Execute()
        {
            ReviewPageViewModel Model = @GetModel<ReviewPageViewModel>(); var session = Model.Session;
			
            WriteLiteral("\r\n\r\n<style");
            WriteLiteral(" type=\"text/css\"");
            WriteLiteral(">\r\n    #DeleteAllCardsResult {\r\n        display: none;\r\n    }\r\n\r\n    #SaveSettingsResult {\r\n        display: none;\r\n    }\r\n\r\n    .pure-form input[type=text].review-settings-text-input {\r\n        margin-bottom: 20px;\r\n    }\r\n\r\n    .verbose-description {\r\n        display: none;\r\n    }\r\n\r\n    .important-message {\r\n        padding: 16px;\r\n        font-size: 16px;\r\n        border: dotted 1px #333333;\r\n    }\r\n\r\n    .theme-dark .important-message {\r\n        border: dotted 1px #cccccc;\r\n    }\r\n\r\n    .other-settings {\r\n        padding: 16px;\r\n        border: dotted 2px #333333;\r\n        font-style: italic;\r\n    }\r\n\r\n    .theme-dark .other-settings {\r\n        border: dotted 1px #cccccc;\r\n    }\r\n</style>\r\n<style>\r\n    ");
            WriteLiteral("\r\n    ");
            WriteLiteral("\r\n    .review-overview .due-new-container .due-new-icon .due-icon { background-image: url(\'images/review-due.png\'); }\r\n    .review-overview .due-new-container .due-new-icon .new-icon { background-image: url(\'images/review-new.png\'); }\r\n\r\n    body.theme-dark .review-overview .due-new-container .due-new-icon .due-icon { background-image: url(\'images/review-due-dark.png\'); }\r\n    body.theme-dark .review-overview .due-new-container .due-new-icon .new-icon { background-image: url(\'images/review-new-dark.png\'); }\r\n</style>\r\n\r\n<script>\r\n\r\n    var rest = null;\r\n    var isShowingVerboseDescription = false;\r\n\r\n    function init() {\r\n        rest = new Rest();\r\n    }\r\n\r\n    function toggleVerboseDescription() {\r\n        if (!isShowingVerboseDescription) {\r\n            $(\".verbose-description\").show();\r\n            $(\".verbose-description-ellipsis\").hide();\r\n            $(\".verbose-description-toggler a\").text(\"(less)\");\r\n            isShowingVerboseDescription = true;\r\n        }\r\n        else {\r\n            $(\".verbose-description\").hide();\r\n            $(\".verbose-description-ellipsis\").show();\r\n            $(\".verbose-description-toggler a\").text(\"(more)\");\r\n            isShowingVerboseDescription = false;\r\n        }\r\n    }\r\n\r\n    function deleteAllCards() {\r\n        var phrase = \"DELETE ALL MY CARDS\";\r\n        var message = \"Are you positive you want to delete all your cards? In the box below, type the phrase \" + phrase + \" to confirm.\";\r\n        if (prompt(message).trim().toLowerCase() != phrase.toLowerCase()) {\r\n            return;\r\n        }\r\n\r\n        var ajax = new AjaxHelper();\r\n        var result = document.getElementById(\"DeleteAllCardsResult\");\r\n        var button = document.getElementById(\"DeleteAllCardsButton\");\r\n        var originalButtonText = button.innerHTML;\r\n\r\n        var onBegin = function (state) {\r\n            button.innerHTML = \"Working...\";\r\n            button.disabled = true;\r\n            showSuccessMessage(result, \"<strong>Working...</strong> This might take a moment. Please be patient.\");\r\n        }\r\n\r\n        var onDone = function (state, status, responseText) {\r\n            var parsed = (responseText == null) ? null : JSON.parse(responseText);\r\n            if (status == 200 && parsed != null && parsed.success == true) {\r\n\r\n                // All done\r\n                button.innerHTML = originalButtonText;\r\n                button.disabled = false;\r\n                showSuccessMessage(result, \"<strong>Success.</strong> Your cards have been deleted. This page will be refreshed momentarily.\");\r\n\r\n                setTimeout(function () { window.location.reload(); }, 1000);\r\n            }\r\n            else {\r\n                showErrorMessage(result, (parsed != null) ? parsed.message : \"Unable to delete your cards. Please try again.\");\r\n            }\r\n        }\r\n\r\n        // Send the index of the url we are executing this time in the state parameter (last parameter)\r\n        ajax.send(\"delete\", \"/api/studylist/all\", null, null, onBegin, null, null, onDone, window, 0);\r\n\r\n    }\r\n\r\n    function saveSettings() {\r\n\r\n        var result = document.getElementById(\"SaveSettingsResult\");\r\n        var button = document.getElementById(\"SaveSettingsButton\");\r\n        var originalButtonText = button.innerHTML;\r\n\r\n        var targetActiveIntensiveRaw = document.forms[0].TargetActiveIntensive.value.trim();\r\n        var maintenanceConsecutiveCorrectThresholdRaw = document.forms[0].MaintenanceConsecutiveCorrectThreshold.value.trim();\r\n        var learnedConsecutiveCorrectThresholdRaw = document.forms[0].LearnedConsecutiveCorrectThreshold.value.trim();\r\n\r\n        var targetActiveIntensive = parseInt(targetActiveIntensiveRaw);\r\n        var maintenanceConsecutiveCorrectThreshold = parseInt(maintenanceConsecutiveCorrectThresholdRaw);\r\n        var learnedConsecutiveCorrectThreshold = parseInt(learnedConsecutiveCorrectThresholdRaw);\r\n\r\n        if (isNaN(targetActiveIntensive) || isNaN(maintenanceConsecutiveCorrectThreshold) || isNaN(learnedConsecutiveCorrectThreshold)) {\r\n            showErrorMessage(result, \"Please enter numeric values only.\");\r\n            return;\r\n        }\r\n\r\n        if (maintenanceConsecutiveCorrectThreshold >= learnedConsecutiveCorrectThreshold) {\r\n            showErrorMessage(result, \"The consecutive correct threshold for Learned must be higher than the one for Maintenance.\");\r\n            return;\r\n        }\r\n\r\n        var self = this;\r\n        var onBegin = function () {\r\n            button.innerHTML = \"Working...\";\r\n            button.disabled = true;\r\n            showSuccessMessage(result, \"<strong>Working...</strong>\");\r\n        }\r\n\r\n        var onError = function (r) {\r\n            button.innerHTML = originalButtonText;\r\n            button.disabled = false;\r\n            showErrorMessage(result, r.message);\r\n        }\r\n\r\n        var onSuccess = function (r) {\r\n            button.innerHTML = originalButtonText;\r\n            button.disabled = false;\r\n            refreshStackData();\r\n        }\r\n\r\n        rest.savePreference(\"user-review-card-target-active-intensive-number-of-cards\", targetActiveIntensive, false, self, onBegin, onError, function () {\r\n            rest.savePreference(\"user-review-card-maintenance-consecutive-correct-threshold\", maintenanceConsecutiveCorrectThreshold, false, self, onBegin, onError, function () {\r\n                rest.savePreference(\"user-review-card-learned-consecutive-correct-threshold\", learnedConsecutiveCorrectThreshold, false, self, onBegin, onError, onSuccess);\r\n            });\r\n        });\r\n    }\r\n\r\n    function refreshStackData() {\r\n        var result = document.getElementById(\"SaveSettingsResult\");\r\n        var button = document.getElementById(\"SaveSettingsButton\");\r\n        var originalButtonText = button.innerHTML;\r\n\r\n        var error = false;\r\n        var filters = [\"pending\", \"due\", \"pending-auto-importable\", \"active-intensive\", \"active-maintenance\", \"learned\"];\r\n        var filterIndex = 0;\r\n        var countsByFilter = {};\r\n        \r\n\r\n        var self = this;\r\n        button.innerHTML = \"Working...\";\r\n        button.disabled = true;\r\n        showSuccessMessage(result, \"<strong>Working.</strong> Refreshing your stack data.\");\r\n\r\n        var onBegin = function () { }\r\n\r\n        var onError = function (r) {\r\n            button.innerHTML = originalButtonText;\r\n            button.disabled = false;\r\n            showErrorMessage(result, \"<strong>Uh oh.</strong> We were unexpectedly unable to refresh your stack data. Please refresh the page to view current stack data.\");\r\n        }\r\n\r\n        var onSuccess = function (r) {\r\n            var filter = filters[filterIndex];\r\n            var count = r.result;\r\n            countsByFilter[filter] = count;\r\n            filterIndex++;\r\n\r\n            if (filterIndex < filters.length) {\r\n                // Make a nice message that shows that work is being done.\r\n                var message = \"<strong>Working.</strong> Refreshing your stack data.\";\r\n                for (var j = 0; j < filterIndex; j++) {\r\n                    message += \".\";\r\n                }\r\n\r\n                showSuccessMessage(result, message);\r\n\r\n                // Get the next one.\r\n                filter = filters[filterIndex];\r\n                rest.getUserReviewCardCount(filter, self, onBegin, onError, onSuccess);\r\n            }\r\n            else {\r\n                // Retrieved all filters.\r\n                $(\".pending-count\").html(countsByFilter[\"pending\"]);\r\n                $(\".active-count\").html(countsByFilter[\"active-intensive\"] + countsByFilter[\"active-maintenance\"]);\r\n                $(\".active-intensive-count\").html(countsByFilter[\"active-intensive\"]);\r\n                $(\".active-maintenance-count\").html(countsByFilter[\"active-maintenance\"]);\r\n                $(\".due-count\").html(countsByFilter[\"due\"]);\r\n                $(\".pending-auto-importable-count\").html(countsByFilter[\"pending-auto-importable\"]);\r\n                $(\".learned-count\").html(countsByFilter[\"learned\"]);\r\n                $(\".today-count\").html(countsByFilter[\"due\"] + countsByFilter[\"pending-auto-importable\"]);\r\n\r\n                showSuccessMessage(result, \"<strong>Success.</strong> Updated your stack data to reflect your new settings.\");\r\n                button.innerHTML = originalButtonText;\r\n                button.disabled = false;\r\n            }\r\n        };\r\n\r\n        // Kick everything off.\r\n        rest.getUserReviewCardCount(filters[filterIndex], self, onBegin, onError, onSuccess);\r\n    }\r\n\r\n</script>\r\n\r\n<div");
            WriteLiteral(" class=\"main review-overview\"");
            WriteLiteral(">\r\n    <div");
            WriteLiteral(" class=\"content-safe\"");
            WriteLiteral(">\r\n        <div");
            WriteLiteral(" class=\"content-with-control-panel\"");
            WriteLiteral(">");
            WriteLiteral("\r\n            <h1>Review</h1>\r\n\r\n            <h2>How it works</h2>\r\n            <p>\r\n                Satori Reader uses <b>spaced repetition</b> to help you learn and retain words you encounter in the stories you read.\r\n                <span");
            WriteLiteral(" class=\"verbose-description-ellipsis\"");
            WriteLiteral(">...</span>\r\n                <span");
            WriteLiteral(" class=\"verbose-description\"");
            WriteLiteral(">\r\n                Spaced repetition is a system in which cards are scheduled for review based on your experience with them.\r\n                Cards you <b>miss</b> or rate <b>hard to recall</b> are scheduled to come up sooner, \r\n                whereas cards you rate <b>easy to recall</b> are scheduled to come up further and further into the future.\r\n                That means you can focus your efforts on the cards that need the most work, while still occasionally reviewing cards that you consistently get right.</span>\r\n                <span");
            WriteLiteral(" class=\"verbose-description-toggler\"");
            WriteLiteral("><a");
            WriteLiteral(" href=\"#\"");
            WriteLiteral(" onclick=\"toggleVerboseDescription();\"");
            WriteLiteral(">(more)</a></span>\r\n            </p>\r\n            \r\n");
            if (Model.NumberOfItemsDue > 0 || Model.NumberOfItemsAvailableFromPending > 0)
            {
                WriteLiteral("                <p><b>You currently have <span");
                WriteLiteral(" class=\"due-count\"");
                WriteLiteral(">");
                Write(Model.NumberOfItemsDue);
                WriteLiteral("</span> cards due to review, and <span");
                WriteLiteral(" class=\"pending-auto-importable-count\"");
                WriteLiteral(">");
                Write(Model.NumberOfItemsAvailableFromPending);
                WriteLiteral("</span> new cards available.</b></p>\r\n");
                WriteLiteral("                <div");
                WriteLiteral(" class=\"due-new-container\"");
                WriteLiteral(">\r\n                    <div");
                WriteLiteral(" class=\"due-new-row\"");
                WriteLiteral(">\r\n                        <div");
                WriteLiteral(" class=\"due-new-icon\"");
                WriteLiteral("><div");
                WriteLiteral(" class=\"due-icon\"");
                WriteLiteral("></div></div>\r\n                        <div");
                WriteLiteral(" class=\"due-new-text\"");
                WriteLiteral(">\r\n                            <b>Due</b> cards are cards that you have seen before which are currently due to be reviewed again. \r\n                            <b>These cards have priority</b> because you are actively learning them.\r\n                        </div>\r\n                    </div>\r\n                    <div");
                WriteLiteral(" class=\"due-new-row\"");
                WriteLiteral(">\r\n                        <div");
                WriteLiteral(" class=\"due-new-icon\"");
                WriteLiteral("><div");
                WriteLiteral(" class=\"new-icon\"");
                WriteLiteral("></div></div>\r\n                        <div");
                WriteLiteral(" class=\"due-new-text\"");
                WriteLiteral(">\r\n                            <b>New</b> cards are cards you have created but have never seen in a review. \r\n                            Initially, these go into your Queued stack.\r\n                            When the number of cards you are already intensively reviewing falls below a threshhold (configurable below),\r\n                            Satori Reader will automatically make new cards available from your Queued stack.\r\n                            In any particular session, you can choose to focus just on your currently due cards, or you can mix in some new ones.\r\n                        </div>\r\n                    </div>\r\n                    <div");
                WriteLiteral(" class=\"due-new-row\"");
                WriteLiteral(">\r\n                        <div");
                WriteLiteral(" class=\"due-new-icon\"");
                WriteLiteral("></div>\r\n                        <div");
                WriteLiteral(" class=\"due-new-text\"");
                WriteLiteral(">\r\n");
                if (Model.NumberOfItemsDue > 0)
                {
                    WriteLiteral("                                <a");
                    WriteLiteral(" class=\"pure-button pure-button-primary\"");
                    WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
                    {
                    System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ReviewSrs, PageParameters.REVIEW_FILTER, "due"), false)
                    });
                    WriteLiteral(">Review <span");
                    WriteLiteral(" class=\"due-count\"");
                    WriteLiteral(">");
                    Write(Model.NumberOfItemsDue);
                    WriteLiteral("</span> Due</a>\r\n");
                }
                WriteLiteral("                            ");
                if (Model.NumberOfItemsAvailableFromPending > 0)
                {
                    WriteLiteral("                                <a");
                    WriteLiteral(" class=\"pure-button pure-button-primary\"");
                    WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
                    {
                    System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ReviewSrs, PageParameters.REVIEW_FILTER, "due-and-pending-auto-importable"), false)
                    });
                    WriteLiteral(">Review <span");
                    WriteLiteral(" class=\"due-count\"");
                    WriteLiteral(">");
                    Write(Model.NumberOfItemsDue);
                    WriteLiteral("</span> Due + <span");
                    WriteLiteral(" class=\"pending-auto-importable-count\"");
                    WriteLiteral(">");
                    Write(Model.NumberOfItemsAvailableFromPending);
                    WriteLiteral("</span> New</a>\r\n");
                }
                WriteLiteral("                        </div>\r\n                    </div>\r\n                </div>\r\n");
            }
            else if (Model.NumberOfItemsDue == 0 && (Model.NumberOfItemsActiveIntensive + Model.NumberOfItemsActiveMaintenance) > 0)
            {
                WriteLiteral("                <p><b>Congratulations! You currently have 0 cards due, and 0 new cards available to review at this time.</b></p>\r\n");
                WriteLiteral("                <p>Why not <a");
                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
                {
                System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series), false)
                });
                WriteLiteral(">do some reading</a>?</p>\r\n");
            }
            else
            {
                WriteLiteral("                <p><b>You currently have no cards.</b> Why not <a");
                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
                {
                System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series), false)
                });
                WriteLiteral(">read something interesting</a> and create some now?</p>\r\n");
            }
            WriteLiteral("\r\n");
            bool __showHard = Model.NumberOfItemsRecentlyMarkedHard > 0;
bool __showActive = (Model.NumberOfItemsActiveIntensive + Model.NumberOfItemsActiveMaintenance) > 0;
if (__showHard || __showActive)
{
WriteLiteral("                    <div");
WriteLiteral(" class=\"other-options-header\"");
WriteLiteral(">Other options:</div>\r\n");
}
string __oneOrMoreHard = Model.NumberOfItemsRecentlyMarkedHard == 1 ? "item" : "items";
string __oneOrMoreActive = (Model.NumberOfItemsActiveIntensive + Model.NumberOfItemsActiveMaintenance) == 1 ? "item" : "items";
if (__showHard)
{
WriteLiteral("                    <div");
WriteLiteral(" class=\"other-options-option\"");
WriteLiteral("><a");
WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
                {
                System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ReviewSrs, PageParameters.REVIEW_FILTER, "recent-hard"), false)
                });
WriteLiteral(">Review cards you recently marked &quot;hard&quot;</a> (");
Write(Model.NumberOfItemsRecentlyMarkedHard);
WriteLiteral(" ");
Write(__oneOrMoreHard);
WriteLiteral(")</div>\r\n");
}
if (__showActive)
{
WriteLiteral("                    <div");
WriteLiteral(" class=\"other-options-option\"");
WriteLiteral("><a");
WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
                {
                System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ReviewSrs, PageParameters.REVIEW_FILTER, "active"), false)
                });
WriteLiteral(">Review all your active cards</a>, in the order they will become due in the future (<span");
WriteLiteral(" class=\"active-count\"");
WriteLiteral(">");
Write((Model.NumberOfItemsActiveIntensive + Model.NumberOfItemsActiveMaintenance));
WriteLiteral("</span> ");
Write(__oneOrMoreActive);
WriteLiteral(")</div>\r\n");
}
WriteLiteral(" \r\n\r\n        </div>\r\n    </div>\r\n</div>\r\n\r\n<div");
            WriteLiteral(" class=\"main review-overview stacks-section\"");
            WriteLiteral(">\r\n    <div");
            WriteLiteral(" class=\"content-safe\"");
            WriteLiteral(">\r\n        <div");
            WriteLiteral(" class=\"content-no-control-panel\"");
            WriteLiteral(">\r\n\r\n            <h2>Your Stacks</h2>\r\n            <div");
            WriteLiteral(" class=\"stack-container\"");
            WriteLiteral(">\r\n                <div");
            WriteLiteral(" class=\"stack\"");
            WriteLiteral(">\r\n                    <div");
            WriteLiteral(" class=\"stack-count pending-count\"");
            WriteLiteral(">");
            Write(Model.NumberOfItemsPending);
            WriteLiteral("</div>\r\n                    <div");
            WriteLiteral(" class=\"stack-name\"");
            WriteLiteral(">Queued</div>                    \r\n                    <div");
            WriteLiteral(" class=\"stack-description\"");
            WriteLiteral(">Not yet seen in a review</div>\r\n\r\n                    <div><a");
            WriteLiteral(" class=\"pure-button pure-button-secondary\"");
            WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
            {
            System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ReviewBrowse, PageParameters.REVIEW_FILTER, "pending"), false)
            });
            WriteLiteral(">Browse Cards</a></div>\r\n                </div>\r\n\r\n                <div");
            WriteLiteral(" class=\"stack\"");
            WriteLiteral(">\r\n                    <div");
            WriteLiteral(" class=\"stack-count active-count\"");
            WriteLiteral(">");
            Write((Model.NumberOfItemsActiveIntensive + Model.NumberOfItemsActiveMaintenance));
            WriteLiteral("</div>\r\n                    <div");
            WriteLiteral(" class=\"stack-name\"");
            WriteLiteral(">Active</div>\r\n                    <div");
            WriteLiteral(" class=\"stack-description\"");
            WriteLiteral(">Currently under active review</div>\r\n\r\n                    <div");
            WriteLiteral(" class=\"stack-breakdown\"");
            WriteLiteral(">\r\n                        <div");
            WriteLiteral(" class=\"stack-breakdown-row\"");
            WriteLiteral(">\r\n                            <div");
            WriteLiteral(" class=\"stack-breakdown-property\"");
            WriteLiteral(">Intensive review</div>\r\n                            <div");
            WriteLiteral(" class=\"stack-breakdown-value active-intensive-count\"");
            WriteLiteral(">");
            Write(Model.NumberOfItemsActiveIntensive);
            WriteLiteral("</div>\r\n                        </div>\r\n                        <div");
            WriteLiteral(" class=\"stack-breakdown-row\"");
            WriteLiteral(">\r\n                            <div");
            WriteLiteral(" class=\"stack-breakdown-property\"");
            WriteLiteral(">Occasional maintenance</div>\r\n                            <div");
            WriteLiteral(" class=\"stack-breakdown-value active-maintenance-count\"");
            WriteLiteral(">");
            Write(Model.NumberOfItemsActiveMaintenance);
            WriteLiteral("</div>\r\n                        </div>\r\n                        <div");
            WriteLiteral(" class=\"stack-breakdown-row\"");
            WriteLiteral(">\r\n                            <div");
            WriteLiteral(" class=\"stack-breakdown-property today\"");
            WriteLiteral(">Up for review today</div>\r\n                            <div");
            WriteLiteral(" class=\"stack-breakdown-value today today-count\"");
            WriteLiteral(">");
            Write((Model.NumberOfItemsDue + Model.NumberOfItemsAvailableFromPending));
            WriteLiteral("</div>\r\n                        </div>\r\n                        <div");
            WriteLiteral(" class=\"stack-breakdown-row\"");
            WriteLiteral(">\r\n                            <div");
            WriteLiteral(" class=\"stack-breakdown-property today sub-property\"");
            WriteLiteral(">Due for review</div>\r\n                            <div");
            WriteLiteral(" class=\"stack-breakdown-value today sub-property due-count\"");
            WriteLiteral(">");
            Write(Model.NumberOfItemsDue);
            WriteLiteral("</div>\r\n                        </div>\r\n                        <div");
            WriteLiteral(" class=\"stack-breakdown-row\"");
            WriteLiteral(">\r\n                            <div");
            WriteLiteral(" class=\"stack-breakdown-property today sub-property\"");
            WriteLiteral(">New available</div>\r\n                            <div");
            WriteLiteral(" class=\"stack-breakdown-value today sub-property pending-auto-importable-count\"");
            WriteLiteral(">");
            Write(Model.NumberOfItemsAvailableFromPending);
            WriteLiteral("</div>\r\n                        </div>\r\n                    </div>\r\n\r\n                    <div>\r\n");
            if (Model.NumberOfItemsDue > 0)
            {
                WriteLiteral("                            <a");
                WriteLiteral(" class=\"pure-button pure-button-primary\"");
                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
                {
                System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ReviewSrs, PageParameters.REVIEW_FILTER, "due"), false)
                });
                WriteLiteral(">Review <span");
                WriteLiteral(" class=\"due-count\"");
                WriteLiteral(">");
                Write(Model.NumberOfItemsDue);
                WriteLiteral("</span> Due</a>\r\n");
            }
            WriteLiteral("                        ");
            if (Model.NumberOfItemsAvailableFromPending > 0)
            {
                WriteLiteral("                            <a");
                WriteLiteral(" class=\"pure-button pure-button-primary\"");
                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
                {
                System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ReviewSrs, PageParameters.REVIEW_FILTER, "due-and-pending-auto-importable"), false)
                });
                WriteLiteral(">Review <span");
                WriteLiteral(" class=\"due-count\"");
                WriteLiteral(">");
                Write(Model.NumberOfItemsDue);
                WriteLiteral("</span> Due + <span");
                WriteLiteral(" class=\"pending-auto-importable-count\"");
                WriteLiteral(">");
                Write(Model.NumberOfItemsAvailableFromPending);
                WriteLiteral("</span> New</a>\r\n");
            }
            WriteLiteral("\r\n                        <a");
            WriteLiteral(" class=\"pure-button pure-button-secondary\"");
            WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
            {
            System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ReviewBrowse, PageParameters.REVIEW_FILTER, "active"), false)
            });
            WriteLiteral(">Browse Cards</a>\r\n                    </div>\r\n                    \r\n                </div>\r\n\r\n                <div");
            WriteLiteral(" class=\"stack\"");
            WriteLiteral(">\r\n                    <div");
            WriteLiteral(" class=\"stack-count learned-count\"");
            WriteLiteral(">");
            Write(Model.NumberOfItemsLearned);
            WriteLiteral("</div>\r\n                    <div");
            WriteLiteral(" class=\"stack-name\"");
            WriteLiteral(">Learned</div>\r\n                    <div");
            WriteLiteral(" class=\"stack-description\"");
            WriteLiteral(">Way to go! You did it!</div>\r\n                    <div><a");
            WriteLiteral(" class=\"pure-button pure-button-secondary\"");
            WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
            {
            System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ReviewBrowse, PageParameters.REVIEW_FILTER, "learned"), false)
            });
            WriteLiteral(">Browse Cards</a></div>\r\n                </div>\r\n            </div>\r\n        </div>\r\n    </div>\r\n</div>\r\n\r\n<div");
            WriteLiteral(" class=\"main review-overview\"");
            WriteLiteral(">\r\n    <div");
            WriteLiteral(" class=\"content-safe\"");
            WriteLiteral(">\r\n        <div");
            WriteLiteral(" class=\"content-with-control-panel\"");
            WriteLiteral(">");
            WriteLiteral("\r\n            <form");
            WriteLiteral(" class=\"pure-form\"");
            WriteLiteral(">\r\n                <h2>Settings</h2>\r\n                <p>\r\n                    These settings control how newly created cards are allowed into active review, and how cards eventually leave active review.\r\n                    When you change these settings, your stack numbers above will automatically be updated to reflect the results of your changes.\r\n                </p>\r\n                <h3>Target Number of Cards Under Intensive Review</h3>\r\n                <p>\r\n                    Cards in your Active stack are subdivided into two categories: cards under <b>intensive review</b> and cards under <b>occasional maintenance</b>.\r\n                    When the number of cards under intensive review falls below the target you set here, it creates room for new cards to be brought in from your Queued stack.\r\n                    For example, if you set a target of 50 and you currently have 45 cards under intensive review in your Active stack, \r\n                    5 new cards will be made available from your Queued stack.\r\n                </p>\r\n                <p>\r\n                    [Allowed range: ");
            Write(Meltetec.Common.Constants.Defaults.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS_MIN);
            WriteLiteral("-");
            Write(Meltetec.Common.Constants.Defaults.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS_MAX);
            WriteLiteral(", \r\n                    Default: ");
            Write(Meltetec.Common.Constants.Defaults.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS);
            WriteLiteral("]\r\n                </p>\r\n                <input");
            WriteLiteral(" type=\"text\"");
            WriteLiteral(" class=\"review-settings-text-input\"");
            WriteLiteral(" id=\"TargetActiveIntensive\"");
            WriteLiteral(" name=\"TargetActiveIntensive\"");
            WriteAttribute("value", " value=\"", "\"", new System.Tuple<string, object, bool>[]
            {
            System.Tuple.Create<string, object, bool>("", Model.ActiveIntensiveTargetNumberOfCards, false)
            });
            WriteLiteral(" size=\"3\"");
            WriteLiteral(" />\r\n\r\n                <h3>Maintenance Threshold (Consecutive Correct)</h3>\r\n                <p>\r\n                    Cards in your Active stack are considered to be under intensive review until you answer them correctly this number of times consecutively,\r\n                    after which they are considered to be under occasional maintenance.\r\n                    Therefore, when this number is small, cards will leave the \"intensive\" category more quickly, making more room for new cards.\r\n                    When this number is large, cards will stay in the \"intensive\" category longer, causing it to take longer for new cards to come in from your Queued stack.\r\n                </p>\r\n                <p>\r\n                    [Allowed range: ");
            Write(Meltetec.Common.Constants.Defaults.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD_MIN);
            WriteLiteral("-");
            Write(Meltetec.Common.Constants.Defaults.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD_MAX);
            WriteLiteral(", \r\n                    Default: ");
            Write(Meltetec.Common.Constants.Defaults.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD);
            WriteLiteral(", Must be less than Learned Threshold]\r\n                </p>\r\n                <input");
            WriteLiteral(" type=\"text\"");
            WriteLiteral(" class=\"review-settings-text-input\"");
            WriteLiteral(" id=\"MaintenanceConsecutiveCorrectThreshold\"");
            WriteLiteral(" name=\"MaintenanceConsecutiveCorrectThreshold\"");
            WriteAttribute("value", " value=\"", "\"", new System.Tuple<string, object, bool>[]
            {
            System.Tuple.Create<string, object, bool>("", Model.MaintenanceConsecutiveCorrectThreshold, false)
            });
            WriteLiteral(" size=\"3\"");
            WriteLiteral(" />\r\n\r\n                <h3>Learned Threshold (Consecutive Correct)</h3>\r\n                <p>\r\n                    When you answer a card correctly this number of times consecutively, \r\n                    the card exits the Active stack and moves to the Learned stack, where <b>it will no longer come up for reviews</b>.\r\n                    Therefore, the larger this number is, the longer it will take for cards to leave active review.\r\n                    If you prefer to see cards only a few times before considering them learned, set this to value to a lower number.\r\n                    If you prefer that cards stay in your Active stack for occasional maintenance for a very long time, set this value to the top of its allowed range.\r\n                </p>\r\n                <p>\r\n                    [Allowed range: ");
            Write(Meltetec.Common.Constants.Defaults.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD_MIN);
            WriteLiteral("-");
            Write(Meltetec.Common.Constants.Defaults.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD_MAX);
            WriteLiteral(", \r\n                    Default: ");
            Write(Meltetec.Common.Constants.Defaults.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD);
            WriteLiteral(", Must be greater than Maintenance Threshold]\r\n                </p>\r\n                <input");
            WriteLiteral(" type=\"text\"");
            WriteLiteral(" class=\"review-settings-text-input\"");
            WriteLiteral(" id=\"LearnedConsecutiveCorrectThreshold\"");
            WriteLiteral(" name=\"LearnedConsecutiveCorrectThreshold\"");
            WriteAttribute("value", " value=\"", "\"", new System.Tuple<string, object, bool>[]
            {
            System.Tuple.Create<string, object, bool>("", Model.LearnedConsecutiveCorrectThreshold, false)
            });
            WriteLiteral(" size=\"3\"");
            WriteLiteral(" />\r\n\r\n                <div>\r\n                    <div");
            WriteLiteral(" class=\"alert\"");
            WriteLiteral(" id=\"SaveSettingsResult\"");
            WriteLiteral("></div>\r\n                    <button");
            WriteLiteral(" id=\"SaveSettingsButton\"");
            WriteLiteral(" type=\"button\"");
            WriteLiteral(" onclick=\"saveSettings()\"");
            WriteLiteral(" class=\"pure-button pure-button-primary\"");
            WriteLiteral(">Save Settings</button>\r\n                </div>\r\n\r\n                <p");
            WriteLiteral(" class=\"other-settings\"");
            WriteLiteral(">\r\n                    <b>Note: </b> \r\n                    Additional settings related to how cards are created, keyboard shortcuts, and more are available in\r\n                    <a");
            WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[]
            {
            System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Preferences, PageParameters.PAGE_FRAGMENT, "review-cards"), false)
            });
            WriteLiteral(">Preferences</a>.\r\n                </p>\r\n\r\n                <div");
            WriteLiteral(" class=\"divider\"");
            WriteLiteral("></div>\r\n\r\n                <h2>Export</h2>\r\n                <p>\r\n                    If you prefer, you can export your studylist for use in third-party applications.\r\n                    <i>Note: Export is currently available only via the web application.</i>\r\n                    <a");
            WriteLiteral(" href=\"https://www.studyapp.example/review\"");
            WriteLiteral(" target=\"_blank\"");
            WriteLiteral(">Go there now.</a>\r\n                </p>\r\n\r\n                \r\n\r\n                <h2>Reset Cards</h2>\r\n                <p>\r\n                    If you\'d like a fresh start, you can delete all your cards.\r\n                    <i>Note: This feature is currently available only via the web application.</i>\r\n                    <a");
            WriteLiteral(" href=\"https://www.studyapp.example/review\"");
            WriteLiteral(" target=\"_blank\"");
            WriteLiteral(">Go there now.</a>\r\n                </p>\r\n                \r\n            </form>\r\n        </div>\r\n    </div>\r\n</div>");
        }
    }
}
