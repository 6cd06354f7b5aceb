using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using System;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    /// <summary>
    /// Runs numbered upgrade steps for a component and records, per component, the highest step
    /// that succeeded.
    /// </summary>
    public class UpgradeManager
    {
        #region Private 

        #region Properties

        #region ISimpleFileManager fileManager

        private ISimpleFileManager fileManager;

        #endregion

        #endregion

        #endregion

        #region Constants

        private static readonly string UPGRADED_THROUGH_VERSION_CODE_FILENAME_FORMAT_STRING = "{0}_upgraded_through_version_code.txt";
        private static readonly string ORIGINAL_INSTALLED_VERSION_CODE_FILENAME = "original_installed_version_code.txt";

        #endregion

        #region Properties

        /// <summary>
        /// Upgrade steps run only up to this value; raising it makes every component be offered the
        /// new step on its next Upgrade call.
        /// </summary>
        public int CurrentVersionCode
        {
            get { return 1; }
        }

        #endregion

        #region Public Methods

        public UpgradeManager(ISimpleFileManager fileManager)
        {
            this.fileManager = fileManager;
        }

        /// <summary>
        /// Example: original 0, component recorded 0, current 3, so steps 1, 2 and 3 run in order.
        /// With a recorded 2, only step 3 runs.
        /// </summary>
        public async Task Upgrade(IUpgradeableComponent component)
        {
            var originalInstalledVersionCode = await this.GetOriginalInstalledVersionCode();

            // A value of -1 means the marker file is missing or unreadable, and the first run
            // writes the marker before any step runs.
            if (originalInstalledVersionCode == -1)
            {
                // The original installed version code file doesn't exist, so this is the first time we're looking for it.
                // We need to account for two scanarios: (1) first-time install, and (2) first-time upgrade that includes these version code checks.
                // The difference between the two is whether the CurrentVersionCode (the last code that had an upgrade) is 1 or not.
                if (this.CurrentVersionCode == 1)
                {
                    // It is not an upgrade, but the first time install with this UpgradeManager present, so we claim it was the
                    // first / "vanilla" installed version.
                    await this.SetOriginalInstalledVersionCode(0);
                    // Only this branch updates the local value; in the other branch the loop still
                    // starts from the component's own recorded code, since the local value stays
                    // at -1.
                    originalInstalledVersionCode = 0;
                }
                else
                {
                    // It is the first-time upgrade, so we claim that they have been at the last known version.
                    await this.SetOriginalInstalledVersionCode(this.CurrentVersionCode);
                }
            }

            // Next figure out what version of the component(s) we're upgrading we should use to start the loop on
            var upgradedThroughVersionCode = await this.GetUpgradedThroughVersionCode(component);

            // Choose the maximum of the two to start the loop with
            var startingLoopVersionCode = Math.Max(originalInstalledVersionCode, upgradedThroughVersionCode);

            // Loop until we reach the current version, updating the upgradedThroughVersionCode where appropriate.
            var stepFailed = false;
            for (var updateToVersionCode = startingLoopVersionCode + 1; updateToVersionCode <= this.CurrentVersionCode; updateToVersionCode++)
            {
                // The recorded code advances only when the component reports success, so a failed
                // step is retried on the next call. Later steps in the same loop still run.
                if (await component.UpgradeToVersionCode(updateToVersionCode))
                {
                    if (!stepFailed)
                    {
                        await this.SetUpgradedThroughVersionCode(component, updateToVersionCode);
                    }
                }
                else
                {
                    stepFailed = true;
                }
            }
        }

        #endregion

        #region Private

        #region Methods

        #region OriginalInstalledVErsion

        private async Task<int> GetOriginalInstalledVersionCode()
        {
            if (!await this.fileManager.FileExistsAsync(SimpleFileManagerStorageType.Persistent, ORIGINAL_INSTALLED_VERSION_CODE_FILENAME, Constants.Directories.UPGRADES_DIRECTORY_NAME))
            {
                // A missing file and an unparsable file both return -1, which makes the caller
                // treat this as the first run.
                return -1;
            }

            var fileContents = await this.fileManager.ReadAllTextAsync(SimpleFileManagerStorageType.Persistent, ORIGINAL_INSTALLED_VERSION_CODE_FILENAME, Constants.Directories.UPGRADES_DIRECTORY_NAME);

            try
            {
                return int.Parse(fileContents);
            }
            catch
            {
                return -1;
            }
        }

        private async Task SetOriginalInstalledVersionCode(int code)
        {
            await this.fileManager.WriteAllTextAsync(SimpleFileManagerStorageType.Persistent, code.ToString(), ORIGINAL_INSTALLED_VERSION_CODE_FILENAME, Constants.Directories.UPGRADES_DIRECTORY_NAME);
        }

        #endregion

        #region UpgradedThroughVersion

        private async Task<int> GetUpgradedThroughVersionCode(IUpgradeableComponent component)
        {
            var filename = this.GetUpgradedThroughVersionCodeFilename(component);

            if (!await this.fileManager.FileExistsAsync(SimpleFileManagerStorageType.Persistent, filename, Constants.Directories.UPGRADES_DIRECTORY_NAME))
            {
                // A missing or unreadable file returns 0, so the component is treated as having
                // completed no upgrade steps.
                return 0;
            }

            var fileContents = await this.fileManager.ReadAllTextAsync(SimpleFileManagerStorageType.Persistent, filename, Constants.Directories.UPGRADES_DIRECTORY_NAME);

            try
            {
                return int.Parse(fileContents);
            }
            catch
            {
                return 0;
            }
        }

        private async Task SetUpgradedThroughVersionCode(IUpgradeableComponent component, int code)
        {
            var filename = this.GetUpgradedThroughVersionCodeFilename(component);

            await this.fileManager.WriteAllTextAsync(SimpleFileManagerStorageType.Persistent, code.ToString(), filename, Constants.Directories.UPGRADES_DIRECTORY_NAME);
        }

        /// <summary>
        /// One file per ComponentName, so two components sharing a name would share their upgrade
        /// progress.
        /// </summary>
        private string GetUpgradedThroughVersionCodeFilename(IUpgradeableComponent component)
        {
            return string.Format(UPGRADED_THROUGH_VERSION_CODE_FILENAME_FORMAT_STRING, component.ComponentName);
        }

        #endregion

        #endregion

        #endregion
    }
}
