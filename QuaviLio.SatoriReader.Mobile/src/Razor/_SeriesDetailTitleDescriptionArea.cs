namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;

    /// <summary>
    /// A series' title and description, with the favorite toggle when the model asks for it.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.1.0.329")]
    public class _SeriesDetailTitleDescriptionArea : RazorBase
    {
#line hidden
        public override void Execute()
        {
            SeriesDetailTitleDescriptionAreaModel model = GetModel<SeriesDetailTitleDescriptionAreaModel>();

            if (model.ShouldShowFavoriteUnfavoriteControls)
            {
                WriteLiteral(
                    "\r\n<script>\r\n" +
                    "    var isFavorite = ");
                WriteLiteral(model.IsFavorite ? "true" : "false");
                WriteLiteral(
                    ";\r\n" +
                    "    function toggleFavorite(code) {\r\n" +
                    "        var operation = isFavorite ? \"remove\" : \"add\";\r\n" +
                    "        var onDone = function (state, status, responseText) {\r\n" +
                    "            var parsed = (responseText == null) ? null : JSON.parse(responseText);\r\n" +
                    "            if (status == 200 && parsed != null && parsed.success == true) {\r\n" +
                    "                isFavorite = !isFavorite;\r\n" +
                    "                $(\"#favorite-toggle\").toggleClass(\"on\", isFavorite).text(isFavorite ? \"Favorited\" : \"Favorite\");\r\n" +
                    "            }\r\n" +
                    "        }\r\n" +
                    "        new AjaxHelper().send(\"put\", \"/api/preferences/favorite-series/\" + operation + \"/\" + code, null, null, null, null, null, onDone, window, 0);\r\n" +
                    "    }\r\n" +
                    "</script>\r\n");
            }

            WriteLiteral("\r\n    <div class=\"content-safe\">\r\n        <div class=\"series-detail-title-description-area\">\r\n            <h1>");
            RenderFormattedHtml(model.Title);
            WriteLiteral("</h1>\r\n");

            if (model.ShouldShowFavoriteUnfavoriteControls)
            {
                WriteLiteral("            <a id=\"favorite-toggle\"");
                WriteAttribute("class", " class=\"", "\"", Tuple.Create("", (object)"favorite-toggle", true), Tuple.Create(" ", (object)(model.IsFavorite ? "on" : null), true));
                WriteAttribute("onclick", " onclick=\"", "\"", Tuple.Create("", (object)("toggleFavorite('" + model.Code + "');"), false));
                WriteLiteral(">");
                WriteLiteral(model.IsFavorite ? "Favorited" : "Favorite");
                WriteLiteral("</a>\r\n");
            }

            WriteLiteral("            <div class=\"description\">");
            RenderFormattedHtml(model.Description);
            WriteLiteral("</div>\r\n        </div>\r\n    </div>\r\n");
        }
    }
}
