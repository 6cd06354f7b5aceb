namespace QuaviLio.SatoriReader.Mobile.Razor
{
    /// <summary>
    /// A script expression for a page's logger: log(level, componentName, message) sends each
    /// message to the device log through /api/logs. Pages splice it into "var logger = ...;".
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class _MobileLogger : RazorBase
    {
#line hidden
        public override void Execute()
        {
            WebViewPageViewModel model = GetModel<WebViewPageViewModel>();

            WriteLiteral("{ level: \"");
            Write(model.LoggingLevel);
            WriteLiteral(
                "\", log: function (level, componentName, message) { " +
                "var json = JSON.stringify({ severity: \"\" + level, componentName: componentName, message: message }); " +
                "new AjaxHelper().send(\"post\", \"/api/logs\", json, \"application/json\", null, null, null, null, window, 0); } }");
        }
    }
}
