namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using QuaviLio.Meltetec.Common;

    /// <summary>
    /// The corner of a series tile: the number of published episodes, and a white dot while at
    /// least one of them is unread.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.10.0.234")]
    public class _SeriesTileReadStatus : RazorBase
    {
#line hidden
        public override void Execute()
        {
            AggregatedArticleReadStatus status = GetModel<AggregatedArticleReadStatus>();

            WriteLiteral("\r\n                    <div class=\"tile-read-status\"><span class=\"tile-episode-count\">");
            Write(status.TotalSets);
            WriteLiteral("</span>");
            if (status.UnreadSets > 0)
            {
                WriteLiteral("<span class=\"tile-unread-indicator\"></span>");
            }
            WriteLiteral("</div>\r\n");
        }
    }
}
