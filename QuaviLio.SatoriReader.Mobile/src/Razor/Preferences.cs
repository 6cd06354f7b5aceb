namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    using QuaviLio.Meltetec.Common;
    using QuaviLio.SatoriReader.Mobile.Engine;

    /// <summary>
    /// The user's and the device's preferences: one control per setting the preferences API takes,
    /// each showing its current value and saving itself when changed.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class Preferences : RazorBase
    {
#line hidden
        public override void Execute()
        {
            PreferencesPageViewModel model = GetModel<PreferencesPageViewModel>();

            WriteLiteral(
                "\r\n<script>\r\n" +
                "    function savePreference(name, value) {\r\n" +
                "        var result = document.getElementById(\"SavePreferenceResult\");\r\n" +
                "\r\n" +
                "        var onDone = function (state, status, responseText) {\r\n" +
                "            var parsed = (responseText == null) ? null : JSON.parse(responseText);\r\n" +
                "            if (status == 200 && parsed != null && parsed.success == true) {\r\n" +
                "                showSuccessMessage(result, parsed.message);\r\n" +
                "            }\r\n" +
                "            else {\r\n" +
                "                showErrorMessage(result, (parsed != null && parsed.message) ? parsed.message : \"Unable to save the setting. Please try again.\");\r\n" +
                "            }\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        var ajax = new AjaxHelper();\r\n" +
                "        ajax.send(\"put\", \"/api/preferences/\" + name + \"/\" + value, null, null, null, null, null, onDone, window, 0);\r\n" +
                "    }\r\n" +
                "</script>\r\n" +
                "\r\n" +
                "<div class=\"main\">\r\n" +
                "    <div class=\"content-safe\">\r\n" +
                "        <div class=\"content-no-control-panel preferences\">\r\n" +
                "            <form class=\"pure-form pure-form-stacked\" action=\"#\" onsubmit=\"return false;\">\r\n" +
                "\r\n" +
                "                <h1>Preferences</h1>\r\n" +
                "                <div class=\"alert\" id=\"SavePreferenceResult\"></div>\r\n" +
                "\r\n" +
                "                <a name=\"articles\"></a>\r\n" +
                "                <h2>Articles</h2>\r\n");

            this.WriteSelect("Kanji", "article-kanji", model.ArticleKanji, Enum.GetNames(typeof(ArticleKanjiSetting)));
            this.WriteSelect("Furigana", "article-furigana", model.ArticleFurigana, Enum.GetNames(typeof(ArticleFuriganaSetting)));
            this.WriteSelect("Spaces", "article-spaces", model.ArticleSpaces, Enum.GetNames(typeof(ArticleSpacesSetting)));

            WriteLiteral(
                "\r\n                <a name=\"known-kanji\"></a>\r\n" +
                "                <h2>Known Kanji</h2>\r\n");

            this.WriteSelect("Known kanji set", "known-kanji", model.KnownKanjiSet, Enum.GetNames(typeof(KanjiNamedSet)));

            WriteLiteral("                <p><a");
            WriteAttribute("href", " href=\"", "\"", Tuple.Create("", (object)HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.PreferencesCustomKanji), false));
            WriteLiteral(">Configure custom kanji knowledge and imports</a></p>\r\n" +
                "\r\n                <a name=\"appearance\"></a>\r\n" +
                "                <h2>Appearance</h2>\r\n");

            this.WriteSelect("Theme", "device-theme-name", model.ConfiguredTheme.ToString(), Enum.GetNames(typeof(Theme)));
            if (!model.SystemThemeIsAvailable)
            {
                WriteLiteral("                <p>");
                Write(model.SystemThemeRequirementsMessage);
                WriteLiteral("</p>\r\n");
            }

            WriteLiteral(
                "\r\n                <a name=\"review-cards\"></a>\r\n" +
                "                <h2>Review Cards</h2>\r\n");

            this.WriteSelect("Card directions", "user-review-card-creation-directions", model.UserReviewCardCreationDirections, Enum.GetNames(typeof(UserReviewCardCreationDirections)));
            this.WriteInput("Second interval (days, 2 to 8)", "second-interval", "number", model.SecondInterval, "this.value");
            this.WriteInput("Easy bonus factor (1.0 to 1.8)", "easy-bonus-factor", "text", model.EasyBonusFactor, "this.value");
            this.WriteSelect("Keyboard shortcuts", "srs-keyboard-shortcuts", model.SrsKeyboardShortcutsSetting, Enum.GetNames(typeof(SrsKeyboardShortcutsSetting)));
            // The API takes "~" for "/" in a time zone name, which a path segment cannot hold.
            this.WriteInput("Local time zone", "local-timezone-id", "text", model.LocalTimeZoneID, "this.value.replace(/\\//g, '~')");

            WriteLiteral(
                "\r\n                <a name=\"discussion\"></a>\r\n" +
                "                <h2>Discussion</h2>\r\n");

            this.WriteSelect("Discussion account", "disqus-account", model.DisqusAccount, Enum.GetNames(typeof(DisqusAccountSetting)));
            this.WriteInput("Display name", "discussion-display-name", "text", model.DiscussionDisplayName, "encodeURIComponent(this.value)");
            this.WriteInput("Icon", "discussion-icon", "text", model.DiscussionIcon, "this.value");

            WriteLiteral("                <label><input type=\"checkbox\" id=\"preference-disqus-email-address\"");
            WriteAttribute("checked", " checked=\"", "\"", Tuple.Create("", (object)(model.DisqusShareEmailAddress == "true"), false));
            WriteLiteral(" onchange=\"savePreference('disqus-email-address', this.checked);\" /> Share my email address with the discussion service</label>\r\n" +
                "\r\n                <a name=\"communication\"></a>\r\n" +
                "                <h2>Communication</h2>\r\n");

            this.WriteSelect("Emails from us", "communication", model.CommunicationSetting, new[] { "normal", "minimum" });

            WriteLiteral(
                "\r\n                <a name=\"device\"></a>\r\n" +
                "                <h2>This Device</h2>\r\n");

            this.WriteSelect("Downloads", "device-download-setting", model.DownloadSetting, Enum.GetNames(typeof(DeviceDownloadSetting)));
            this.WriteSelect("Logging level", "logging-level", model.LoggingLevel, new[] { "info", "verbose" });

            WriteLiteral(
                "\r\n                <div class=\"bottom-spacer\"></div>\r\n" +
                "            </form>\r\n" +
                "        </div>\r\n" +
                "    </div>\r\n" +
                "</div>\r\n");
        }

        /// <summary>
        /// A labelled drop-down that saves the chosen value under the preference name.
        /// </summary>
        private void WriteSelect(string label, string preferenceName, string currentValue, string[] values)
        {
            WriteLiteral("                <label");
            WriteAttribute("for", " for=\"", "\"", Tuple.Create("", (object)("preference-" + preferenceName), false));
            WriteLiteral(">");
            Write(label);
            WriteLiteral("</label>\r\n                <select");
            WriteAttribute("id", " id=\"", "\"", Tuple.Create("", (object)("preference-" + preferenceName), false));
            WriteAttribute("onchange", " onchange=\"", "\"", Tuple.Create("", (object)("savePreference('" + preferenceName + "', this.value);"), false));
            WriteLiteral(">\r\n");

            foreach (string value in values)
            {
                WriteLiteral("                    <option");
                WriteAttribute("value", " value=\"", "\"", Tuple.Create("", (object)value, false));
                WriteAttribute("selected", " selected=\"", "\"", Tuple.Create("", (object)string.Equals(value, currentValue, StringComparison.OrdinalIgnoreCase), false));
                WriteLiteral(">");
                Write(value);
                WriteLiteral("</option>\r\n");
            }

            WriteLiteral("                </select>\r\n");
        }

        /// <summary>
        /// A labelled input that saves the script expression's value under the preference name.
        /// </summary>
        private void WriteInput(string label, string preferenceName, string type, string currentValue, string valueExpression)
        {
            WriteLiteral("                <label");
            WriteAttribute("for", " for=\"", "\"", Tuple.Create("", (object)("preference-" + preferenceName), false));
            WriteLiteral(">");
            Write(label);
            WriteLiteral("</label>\r\n                <input");
            WriteAttribute("type", " type=\"", "\"", Tuple.Create("", (object)type, false));
            WriteAttribute("id", " id=\"", "\"", Tuple.Create("", (object)("preference-" + preferenceName), false));
            WriteAttribute("value", " value=\"", "\"", Tuple.Create("", (object)currentValue, false));
            WriteAttribute("onchange", " onchange=\"", "\"", Tuple.Create("", (object)("savePreference('" + preferenceName + "', " + valueExpression + ");"), false));
            WriteLiteral(" />\r\n");
        }
    }
}
