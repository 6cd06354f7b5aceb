namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;

    /// <summary>
    /// An article set's image: the local file when it is on the device, otherwise an empty image
    /// whose source the page asks for through /api/urls/images once it has loaded.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class _LazyArticleSetImage : RazorBase
    {
#line hidden
        public override void Execute()
        {
            LazyArticleSetImageViewModel model = GetModel<LazyArticleSetImageViewModel>();

            if (model.ImageIsAvailableLocally)
            {
                WriteLiteral("<img");
                WriteAttribute("class", " class=\"", "\"", Tuple.Create("", (object)model.Classes, false));
                WriteAttribute("src", " src=\"", "\"", Tuple.Create("", (object)HtmlRenderHelpers.GetFullExternalImagePath(model.ImageName), false));
                WriteLiteral(" />");
                return;
            }

            WriteLiteral("<img");
            WriteAttribute("class", " class=\"", "\"", Tuple.Create("", (object)model.Classes, false), Tuple.Create(" ", (object)"lazy-article-set-image", true));
            WriteAttribute("data-article-set-code", " data-article-set-code=\"", "\"", Tuple.Create("", (object)model.ArticleSetCode, false));
            WriteLiteral(
                " />\r\n<script>\r\n" +
                "    $(function () {\r\n" +
                "        var code = \"");
            Write(model.ArticleSetCode);
            WriteLiteral(
                "\";\r\n" +
                "        var onDone = function (state, status, responseText) {\r\n" +
                "            var parsed = (responseText == null) ? null : JSON.parse(responseText);\r\n" +
                "            if (status == 200 && parsed != null && parsed.success == true) {\r\n" +
                "                $(\"img.lazy-article-set-image[data-article-set-code='\" + code + \"']\").attr(\"src\", parsed.result);\r\n" +
                "            }\r\n" +
                "        }\r\n" +
                "        new AjaxHelper().send(\"get\", \"/api/urls/images/set/\" + code, null, null, null, null, null, onDone, window, 0);\r\n" +
                "    });\r\n" +
                "</script>");
        }
    }
}
