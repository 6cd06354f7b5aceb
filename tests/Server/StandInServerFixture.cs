using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using QuaviLio.Meltetec.Common.Payments;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.SatoriReader.StandInServer;
using QuaviLio.Tests.Engine;
using Xunit;

namespace QuaviLio.Tests.Server
{
    // The engine is pointed at a server by environment variables, so these tests share the
    // collection of the other tests that set them.
    [CollectionDefinition("SATORI_SERVER_URL_PREFIX")]
    public class StandInServerCollection : ICollectionFixture<StandInServerFixture>
    {
    }

    /// <summary>
    /// The stand-in server on a free loopback port, its printed mail kept in Mail.
    /// </summary>
    public class StandInServerFixture : IAsyncLifetime
    {
        public StringWriter Mail { get; } = new StringWriter();
        public string BaseUrl { get; private set; }
        /// <summary>The server's state as it writes it after each change.</summary>
        public string StateFile { get; private set; }
        private WebApplication app;

        public async Task InitializeAsync()
        {
            this.StateFile = Path.Combine(Path.GetTempPath(), "satori-tests-" + Guid.NewGuid().ToString("N"), "state.json");
            this.app = Program.CreateApp(new[] { "--urls", "http://127.0.0.1:0", "--StateFile", this.StateFile }, this.Mail);
            await this.app.StartAsync();
            this.BaseUrl = this.app.Urls.First();
        }

        public async Task DisposeAsync()
        {
            await this.app.StopAsync();
        }

        /// <summary>Points the engine's server and the three importers at the stand-in.</summary>
        public void PointAtServer()
        {
            Environment.SetEnvironmentVariable("SATORI_SERVER_URL_PREFIX", this.BaseUrl);
            Environment.SetEnvironmentVariable("WANIKANI_API_URL_PREFIX", this.BaseUrl + KanjiServiceEndpoints.WANIKANI_PATH_PREFIX);
            Environment.SetEnvironmentVariable("KANSHUDO_API_URL_PREFIX", this.BaseUrl + KanjiServiceEndpoints.KANSHUDO_PATH_PREFIX);
            Environment.SetEnvironmentVariable("NATIVSHARK_API_URL_PREFIX", this.BaseUrl + KanjiServiceEndpoints.NATIVSHARK_PATH_PREFIX);
        }

        public async Task<SatoriReaderEngine> CreateEngineAsync()
        {
            this.PointAtServer();
            var fileManager = new TempFileManager();
            var logger = new SimpleFileLogger(fileManager);
            return await SatoriReaderEngine.CreateAsync(fileManager, new ServerPlansSubscriptionManager(logger), logger);
        }

        /// <summary>The token of the last verification link mailed to the address.</summary>
        public string GetMailedVerificationToken(string emailAddress)
        {
            var links = Regex.Matches(this.Mail.ToString(), @"VerifyEmail\?email=([^&]+)&token=([0-9a-f]+)");
            return links.Last(m => Uri.UnescapeDataString(m.Groups[1].Value) == emailAddress).Groups[2].Value;
        }

        /// <summary>A new verified account, signed in on the engine.</summary>
        public async Task SignUpAndVerifyAsync(SatoriReaderEngine engine, string emailAddress, string password)
        {
            Assert.True((await engine.UserManager.SignUpAsync(emailAddress, password, "Hana", "Sato", true, null)).Success);
            Assert.True((await engine.UserManager.VerifyEmailAddress(emailAddress, this.GetMailedVerificationToken(emailAddress), true)).Success);
        }

        /// <summary>Runs one sync of the engine and returns how it ended.</summary>
        public static async Task<SyncManagerProgress> SyncAsync(SatoriReaderEngine engine, SyncManagerSyncOptions options)
        {
            var finished = new FinishedSync();
            engine.SyncManager.StartSync(options, finished);
            return await finished.Task.WaitAsync(TimeSpan.FromMinutes(2));
        }

        sealed class FinishedSync : IProgress<SyncManagerProgress>
        {
            readonly TaskCompletionSource<SyncManagerProgress> source = new TaskCompletionSource<SyncManagerProgress>(TaskCreationOptions.RunContinuationsAsynchronously);
            public Task<SyncManagerProgress> Task => this.source.Task;

            public void Report(SyncManagerProgress value)
            {
                if (value.Status != SyncManagerProgress.SyncStatus.Running)
                {
                    this.source.TrySetResult(value);
                }
            }
        }
    }

    /// <summary>
    /// A device subscription manager: plans from the server, over the unpaid billing stand-in.
    /// </summary>
    public class ServerPlansSubscriptionManager : SubscriptionManagerBase
    {
        public ServerPlansSubscriptionManager(ILogger logger) : base(logger)
        {
        }

        public override string SubscriptionFinePrintMarkup => "";

        protected override Task<bool> AssociatePurchaseWithSatoriReaderUserAccount(Plugin.InAppBilling.InAppBillingPurchase purchase)
        {
            return Task.FromResult(false);
        }

        protected override async Task<IEnumerable<PaymentProviderPlan>> GetSatoriReaderPlansAsync()
        {
            return await base.GetSatoriReaderPlansAsync(NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/api/plans/google"));
        }
    }
}
