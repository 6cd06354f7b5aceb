/*
 * Writes a single page as literal text: an inline script first, then a style block, the choice
 * markup and a hidden preload strip. In the browser, init puts the Cloud and Download radio
 * buttons into one set and the Favorites and Bookmarks option into a second set. Selecting
 * Download fades in that option, and deselecting Download clears it. saveDeviceSettings checks the
 * choice, turns it into a setting name and sends it with a PUT to the device download preference
 * endpoint, keeping the button disabled while the request runs. Only a 200 response whose JSON has
 * success true moves on to the Synchronize page.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System.Linq;

    /// <summary>
    /// Renders the first-run choice between Cloud access and Download access, then saves it to the
    /// device download preference and moves on to synchronization.
    /// </summary>
    public class DeviceSettings : RazorBase
    {
        /// <summary>
        /// The script checks for no choice first, so the Favorites check only runs once Cloud or
        /// Download is picked. Choosing Download alone is refused before any request is sent. Cloud
        /// maps to None, so it sends PUT /api/preferences/device-download-setting/None. Download
        /// with Favorites maps to FavoritesAndBookmarks. The Synchronize URL is computed on the
        /// server when the page is rendered and written into the script as a fixed string, so later
        /// navigation cannot change it.
        /// </summary>
        public override void Execute()
        {
            // The session is read but unused. The call still requires a
            // DeviceSettingsPageViewModel to be the model passed to this page.
            _ = GetModel<DeviceSettingsPageViewModel>().Session;

            // The script's element IDs must match the markup written at the end of this method:
            // selection-cloud, selection-download, selection-download-favorites, subitems,
            // SaveDeviceSettingsResult and SaveDeviceSettings. Renaming one side breaks the other
            // silently.
            WriteLiteral(
                "\r\n\r\n<script>\r\n" +
                "    var ajax = null;\r\n" +
                "    var cloud = null;\r\n" +
                "    var download = null;\r\n" +
                "    var downloadFavorites = null;\r\n" +
                "\r\n" +
                "    function init() {\r\n" +
                "\r\n" +
                "        // Set up radio buttons\r\n" +
                "        cloud = new RadioButton(\"selection-cloud\");\r\n" +
                "        download = new RadioButton(\"selection-download\");\r\n" +
                "        var topLevelSet = new RadioButtonSet([cloud, download]);\r\n" +
                "\r\n" +
                "        downloadFavorites = new RadioButton(\"selection-download-favorites\");\r\n" +
                "        var secondLevelSet = new RadioButtonSet([downloadFavorites]);\r\n" +
                "        \r\n" +
                "        download.setOnSelected(function () {\r\n" +
                "            $(\"#subitems\").fadeIn(300);\r\n" +
                "        }, this);\r\n" +
                "\r\n" +
                "        download.setOnDeselected(function () {\r\n" +
                "            secondLevelSet.deselectAll();\r\n" +
                "        }, this);\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    function saveDeviceSettings() {\r\n" +
                "\r\n" +
                "        var result = document.getElementById(\"SaveDeviceSettingsResult\");\r\n" +
                "        var button = document.getElementById(\"SaveDeviceSettings\");\r\n" +
                "\r\n" +
                "        if (!cloud.isSelected && !download.isSelected) {\r\n" +
                "            showErrorMessage(result, \"Please select an access method. If you're unsure, select Cloud to get up and running quickly. You can always change your setting later.\");\r\n" +
                "            return;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        if (download.isSelected && !downloadFavorites.isSelected) {\r\n" +
                "            showErrorMessage(result, \"You have selected the Download access method. Please tap Favorites and Bookmarks to acknowledge that this option can potentially take up large amounts of storage.\");\r\n" +
                "            return;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        var setting;\r\n" +
                "        if (cloud.isSelected) { setting = \"None\"; }\r\n" +
                "        if (downloadFavorites.isSelected) { setting = \"FavoritesAndBookmarks\"; }\r\n" +
                "\r\n" +
                "        var originalButtonText = button.innerHTML;\r\n" +
                "\r\n" +
                "        var onBegin = function (state) {\r\n" +
                "            button.innerHTML = \"Saving...\";\r\n" +
                "            button.disabled = true;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        var onDone = function (state, status, responseText) {\r\n" +
                "            var parsed = (responseText == null) ? null : JSON.parse(responseText);\r\n" +
                "            if (status == 200 && parsed != null && parsed.success == true) {\r\n" +
                "                // All done\r\n" +
                "                // No need to show messsages. Just go to the next page.\r\n" +
                "                var url = \"");
            // This must produce a URL that is safe inside a double-quoted JavaScript string,
            // because it is written between the quotes with no escaping.
            Write(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Synchronize));
            // A failure shows the server's message when it has one, otherwise a generic one. The
            // button's original label is then restored so the user can retry.
            WriteLiteral(
                "\";\r\n" +
                "                NavigationHelper.navigate(url);\r\n" +
                "            }\r\n" +
                "            else {\r\n" +
                "                showErrorMessage(result, (parsed != null && parsed.message) ? parsed.message : \"Unable to save settings. Please try again.\");\r\n" +
                "                button.innerHTML = originalButtonText;\r\n" +
                "                button.disabled = false;\r\n" +
                "            }\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        ajax = new AjaxHelper();\r\n" +
                "        ajax.send(\"put\", \"/api/preferences/device-download-setting/\" + setting, null, null, onBegin, null, null, onDone, window, 0);\r\n" +
                "    }\r\n" +
                "\r\n" +
                "</script>\r\n" +
                "\r\n");

            // #SaveDeviceSettingsResult and #subitems both start hidden. The script's message
            // helpers and fadeIn are what reveal them.
            WriteLiteral(
                "<style type=\"text/css\">\r\n" +
                "    #build-number { display:none; }\r\n" +
                "\r\n" +
                "    body {\r\n" +
                "        background-color: #ff9300;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    #status-bar {\r\n" +
                "        background-color: #ff9300;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .main {\r\n" +
                "        background-color:transparent;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    #SaveDeviceSettingsResult { \r\n" +
                "        display: none; \r\n" +
                "        border: solid 1px #ffffff;\r\n" +
                "        background-color:#ee8800;\r\n" +
                "        color:#ffffff;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    h1 {\r\n" +
                "        margin-bottom:0;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    p.description {\r\n" +
                "        color:white;\r\n" +
                "        font-size:20px;\r\n" +
                "        margin-top:-20px;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .separator-major {\r\n" +
                "        width: 100%;\r\n" +
                "        height: 2px;\r\n" +
                "        background-color: white;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .separator-minor-container {\r\n" +
                "        padding-left: 70px;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .separator-minor {\r\n" +
                "        height: 1px;\r\n" +
                "        background-color: #FFB568;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .selection {\r\n" +
                "        min-height: 70px;\r\n" +
                "        display: flex;\r\n" +
                "        align-items: center;\r\n" +
                "        cursor: pointer;\r\n" +
                "        background-position: 10px center;\r\n" +
                "        background-size: 50px auto;\r\n" +
                "        background-repeat: no-repeat;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    #selection-cloud {\r\n" +
                "        background-image: url('images/download-settings-cloud-off.png');\r\n" +
                "    }\r\n" +
                "\r\n" +
                "        #selection-cloud.on {\r\n" +
                "            background-image: url('images/download-settings-cloud-on.png');\r\n" +
                "        }\r\n" +
                "\r\n" +
                "    #selection-download {\r\n" +
                "        background-image: url('images/download-settings-download-off.png');\r\n" +
                "    }\r\n" +
                "\r\n" +
                "        #selection-download.on {\r\n" +
                "            background-image: url('images/download-settings-download-on.png');\r\n" +
                "        }\r\n" +
                "\r\n" +
                "    #selection-download-favorites {\r\n" +
                "        background-image: url('images/download-settings-download-favorites-off.png');\r\n" +
                "        background-size: 40px auto;\r\n" +
                "        background-position: 15px center;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "        #selection-download-favorites.on {\r\n" +
                "            background-image: url('images/download-settings-download-favorites-on.png');\r\n" +
                "        }\r\n" +
                "\r\n" +
                "    #selection-download-all {\r\n" +
                "        background-image: url('images/download-settings-download-all-off.png');\r\n" +
                "        background-size: 40px auto;\r\n" +
                "        background-position: 15px center;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "        #selection-download-all.on {\r\n" +
                "            background-image: url('images/download-settings-download-all-on.png');\r\n" +
                "        }\r\n" +
                "\r\n" +
                "    .selection .blurb {\r\n" +
                "        display: inline-block;\r\n" +
                "        vertical-align: middle;\r\n" +
                "        margin-left: 70px;\r\n" +
                "        padding: 10px 0 10px 10px;\r\n" +
                "        color: white;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "        .selection .blurb h2 {\r\n" +
                "            margin-bottom: 0;\r\n" +
                "            margin-top: 0;\r\n" +
                "            font-size: 16px;\r\n" +
                "            font-weight:bold;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        .selection .blurb p {\r\n" +
                "            margin: 0;\r\n" +
                "            font-size: 14px;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "    #subitems {\r\n" +
                "        display: none;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "        #subitems .blurb h2 {\r\n" +
                "            font-size: 15px;\r\n" +
                "            font-weight: bold;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        #subitems .blurb p {\r\n" +
                "            font-size: 13px;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "    .change {\r\n" +
                "        font-size: 14px;\r\n" +
                "        color: white;\r\n" +
                "        font-style: italic;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .preload-container {\r\n" +
                "        opacity: 0;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .preload-container img {\r\n" +
                "        height:1px;\r\n" +
                "        width:1px;\r\n" +
                "    }\r\n" +
                "    \r\n" +
                "</style>\r\n");

            // The "on" icons are loaded into 1px transparent images so the first toggle does not
            // flash while the image loads.
            WriteLiteral(
                "\r\n" +
                "<div class=\"main\">\r\n" +
                "    <div class=\"special-workflow\">\r\n" +
                "        <div class=\"content-no-control-panel\">\r\n" +
                "            <h1>Content</h1>\r\n" +
                "            <p class=\"description\">\r\n" +
                "                The Satori Reader library contains hundreds of articles. How would you like to access them?\r\n" +
                "            </p>\r\n" +
                "\r\n" +
                "            <div class=\"separator-major\"></div>\r\n" +
                "            <div class=\"selection\" id=\"selection-cloud\">\r\n" +
                "                <div class=\"blurb\">\r\n" +
                "\r\n" +
                "                    <h2>Cloud (recommended)</h2>\r\n" +
                "                    <p>\r\n" +
                "                        Access from the cloud as needed.\r\n" +
                "                        Content you view is retained for quick, offline access next time.\r\n" +
                "                    </p>\r\n" +
                "                </div>\r\n" +
                "            </div>\r\n" +
                "\r\n" +
                "            <div class=\"separator-major\"></div>\r\n" +
                "\r\n" +
                "            <div class=\"selection\" id=\"selection-download\">\r\n" +
                "                <div class=\"blurb\">\r\n" +
                "\r\n" +
                "                    <h2>Download</h2>\r\n" +
                "                    <p>Download content to your device in advance.</p>\r\n" +
                "                </div>\r\n" +
                "            </div>\r\n" +
                "\r\n" +
                "            <div id=\"subitems\">\r\n" +
                "\r\n" +
                "                <div class=\"separator-minor-container\">\r\n" +
                "                    <div class=\"separator-minor\"></div>\r\n" +
                "                </div>\r\n" +
                "\r\n" +
                "                <div class=\"selection\" id=\"selection-download-favorites\">\r\n" +
                "                    <div class=\"blurb\">\r\n" +
                "                        <h2>Favorites and Bookmarks</h2>\r\n" +
                "                        <p>\r\n" +
                "                            Your content is downloaded in advance immediately,\r\n" +
                "                            and new content from favorited series is downloaded automatically as it becomes available. \r\n" +
                "                            This offers better offline availability, but please be aware that if you favorite many large series, \r\n" +
                "                            this can potentially take up large amounts of space on your device (up to 1.5 GB).\r\n" +
                "                        </p>\r\n" +
                "                    </div>\r\n" +
                "                </div>\r\n" +
                "            </div>\r\n" +
                "\r\n" +
                "            <div class=\"separator-major\"></div>\r\n" +
                "\r\n" +
                "            <p class=\"change\">You can change your setting any time from Preferences.</p>\r\n" +
                "\r\n" +
                "            <div class=\"alert\" id=\"SaveDeviceSettingsResult\"></div>\r\n" +
                "\r\n" +
                "            <button id=\"SaveDeviceSettings\" type=\"button\" onclick=\"saveDeviceSettings()\" class=\"pure-button pure-button-primary\">Save Settings</button>\r\n" +
                "        </div>\r\n" +
                "    </div>\r\n" +
                "</div>\r\n" +
                "\r\n" +
                "<!-- Preloads -->\r\n" +
                "<div class=\"preload-container\">\r\n" +
                "    <img src=\"images/download-settings-cloud-on.png\" />\r\n" +
                "    <img src=\"images/download-settings-download-on.png\" />\r\n" +
                "    <img src=\"images/download-settings-download-favorites-on.png\" />\r\n" +
                "    <img src=\"images/download-settings-download-all-on.png\" />\r\n" +
                "</div>\r\n");
        }
    }
}
