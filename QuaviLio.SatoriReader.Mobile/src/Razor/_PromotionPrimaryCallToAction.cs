namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using QuaviLio.Meltetec.Common;

    /// <summary>
    /// The active promotion's call to action, its web resources pointed at their copies on the
    /// device. Nothing when there is no promotion.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class _PromotionPrimaryCallToAction : RazorBase
    {
#line hidden
        public override void Execute()
        {
            Promotion promotion = GetModel<Promotion>();
            if (promotion == null || promotion.PrimaryCallToActionHtml == null)
                return;

            string html = promotion.PrimaryCallToActionHtml;
            foreach (string webResource in promotion.WebResources ?? new System.Collections.Generic.List<string>())
            {
                html = html.Replace(webResource, HtmlRenderHelpers.GetFullPromotionWebResourceLocalPath(webResource));
            }

            WriteLiteral("\r\n<div class=\"promotion-primary-call-to-action\">\r\n    ");
            WriteLiteral(html);
            WriteLiteral("\r\n</div>\r\n");
        }
    }
}
