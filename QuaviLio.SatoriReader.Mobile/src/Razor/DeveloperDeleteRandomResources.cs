namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System.CodeDom.Compiler;
    using QuaviLio.Meltetec.Common;

    /// <summary>
    /// Class representing the developerDeleteRandomResources.cshtml view.
    /// </summary>
    [GeneratedCode("RazorTemplatePreprocessor", "16.7.0.456")]
    public class DeveloperDeleteRandomResources : RazorBase
    {
        /// <inheritdoc/>
        public override void Execute()
        {
            DeveloperDeleteRandomResourcesPageViewModel viewModel = this.GetModel<DeveloperDeleteRandomResourcesPageViewModel>();

            UserSession session = viewModel.Session;

            WriteLiteral("\r\n\r\n<script>\r\n\r\n    $(function () {\r\n        Dialog.showModal(\"Resources deleted.\", \"Message\")\r\n    });\r\n\r\n</script>\r\n\r\n<div");

            WriteLiteral(" class=\"main\"");

            WriteLiteral(">\r\n    <div");

            WriteLiteral(" class=\"content-safe\"");

            WriteLiteral(">\r\n        <div");

            WriteLiteral(" class=\"content-no-control-panel preferences\"");

            WriteLiteral(">\r\n            <h1>Delete Random Resources (");

            Write(viewModel.PercentageDeleted);

            WriteLiteral("%)</h1>\r\n            <p>\r\n                Deletion complete.\r\n            </p>\r\n        </div>\r\n    </div>\r\n</div>\r\n");

        }
    }
}
