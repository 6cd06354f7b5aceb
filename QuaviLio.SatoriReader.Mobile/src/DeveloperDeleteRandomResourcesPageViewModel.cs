/*
 * Developer tool that deletes a random share of the locally stored image, audio and content files.
 * InitializeAsync goes through the three directories in turn, each with its own file pattern, and
 * sets PercentageDeleted only after all three passes are done.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile
{
    public class DeveloperDeleteRandomResourcesPageViewModel : WebViewPageViewModel
    {
        SatoriReaderEngine engine;
        int percentToDelete;

        public int PercentageDeleted { get; set; }

        public DeveloperDeleteRandomResourcesPageViewModel(SatoriReaderEngine engine, int percentToDelete)
        {
            this.engine = engine;
            this.percentToDelete = percentToDelete;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            await DeleteResourcesAsync(percentToDelete, Constants.Directories.IMAGES_DIRECTORY_NAME, "*.jpg", engine.FileManager);
            await DeleteResourcesAsync(percentToDelete, Constants.Directories.AUDIO_DIRECTORY_NAME, "*.mp3", engine.FileManager);
            await DeleteResourcesAsync(percentToDelete, Constants.Directories.CONTENT_DIRECTORY_NAME, "*.json", engine.FileManager);

            PercentageDeleted = percentToDelete;
        }

        static async Task DeleteResourcesAsync(int percentage, string directoryName, string filter, ISimpleFileManager fileManager)
        {
            // A directory that does not exist is skipped without error.
            var path = await fileManager.GetDirectoryPathAsync(directoryName);
            if (!Directory.Exists(path))
            {
                return;
            }

            var filePaths = Directory.GetFiles(path, filter);

            var random = new Random();
            // Sorting by a random key shuffles the paths, so the files deleted first form a random
            // subset.
            var randomized = filePaths.OrderBy(i => random.Next()).ToList();

            // The count is the rounded share of all matching files. Math.Round rounds halves to
            // even, so 5 files at 50% gives 2.5 and deletes 2, while 7 files at 50% gives 3.5 and
            // deletes 4.
            var numberOfFilesToDelete = (int)Math.Round((float)filePaths.Length * (float)percentage / 100f);

            for (int i = 0; i < numberOfFilesToDelete; i++)
            {
                var path2 = randomized[i];
                await fileManager.DeleteFileAsync(path2, directoryName);
            }
        }
    }
}
