/*
 * Diagnostics page data: it picks the first article series that has a 2x1 image name and reports
 * whether that image file is present in the local images directory.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using System;
using System.Linq;
using System.Threading.Tasks;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.SatoriReader.Mobile
{
    public class DiagnosticsPageViewModel : WebViewPageViewModel
    {
        SatoriReaderEngine engine;

        public string TestSeriesImagePath { get; set; }
        public bool TestSeriesImageExistsLocally { get; set; }

        public DiagnosticsPageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            TestSeriesImagePath = engine.ArticleHierarchy.ArticleSeries.Where(s => s.ImageName2x1 != null).FirstOrDefault()?.ImageName2x1;
            // When no series has such an image, the path is null and the short-circuit skips the
            // file check, leaving the flag false.
            TestSeriesImageExistsLocally = TestSeriesImagePath != null && await engine.FileManager.FileExistsAsync(TestSeriesImagePath, Constants.Directories.IMAGES_DIRECTORY_NAME);
        }
    }
}
