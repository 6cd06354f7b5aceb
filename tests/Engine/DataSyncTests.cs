/*
 * Runs the data store and the sync manager on a fresh temp folder and checks the sync cycle end to
 * end: local edits are stored, read back through the filtered card queries and packed into the
 * next request; changes from another device are applied and clear the pending local changes; and a
 * FullSyncRequired answer from a local HTTP server leads to a full sync. SyncServer stands in for
 * the remote endpoint by redirecting the engine through an environment variable while it is alive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuaviLio.DataSyncFramework;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Engine.DataSync;
using Xunit;

namespace QuaviLio.Tests.Engine
{
    // Tests that point the engine at a local server by SATORI_SERVER_URL_PREFIX share this collection.
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class DataSyncTests
    {
        const string USER = "user-1";
        /// <summary>
        /// Widest date bounds, so the card queries below filter only on the numeric ranges and the
        /// answered flag.
        /// </summary>
        static readonly DateTimeOffset MIN = DateTimeOffset.MinValue;
        static readonly DateTimeOffset MAX = DateTimeOffset.MaxValue;

        [Fact]
        public async Task LocalChangesAreStoredReadBackAndCarriedByTheNextSyncRequest()
        {
            // Each test gets its own fixture in a new temp folder, so no state carries over.
            var f = await DataSyncFixture.CreateAsync();
            var cards = f.DataStore.UserReviewCards;
            // Both directions create two cards, EJ and JE, each with one context pointing at
            // sentence-1.
            await cards.AddUserReviewCardsAsync(USER, "entry-1", "sense-1", "日本", "Japan", "article-1", "sentence-1", UserReviewCardCreationDirections.Both);
            var all = await cards.GetUserReviewCardsAsync(USER);
            Assert.Equal(new[] { "EJ", "JE" }, all.Select(c => c.CardType).OrderBy(t => t));
            Assert.All(all, c => Assert.Equal("sentence-1", Assert.Single(c.Contexts).SentenceID));

            string answered = all[0].CardID;
            await cards.AddUserReviewCardResultAsync(USER, answered, 5);
            await f.DataStore.UserSettings.SetUserPreferenceAsync(USER, "Theme", "Dark");
            await f.DataStore.UserHistory.UpdateUserArticleStatusAsync(USER, "article-1", null, null, ArticleReadState.Completed);

            // With answered set to true only the card that got a result comes back, its correct
            // total now 1.
            var seen = await cards.GetUserReviewCardsAsync(USER, MIN, MAX, MIN, MAX, 0, 5, 0, 100, 0, 100, 0, 100, true, UserReviewCardSortOrder.WhenDueAscending, 0, 10);
            Assert.Equal(1, Assert.Single(seen).TotalCorrect);
            // Sorting by due date descending and taking one returns the answered card, so
            // recording a correct result moved its due date past the other card's.
            var firstDue = await cards.GetUserReviewCardsAsync(USER, MIN, MAX, MIN, MAX, 0, 5, 0, 100, 0, 100, 0, 100, false, UserReviewCardSortOrder.WhenDueDescending, 0, 1);
            Assert.Equal(answered, Assert.Single(firstDue).CardID);
            Assert.Equal(2, await cards.GetUserReviewCardCountAsync(USER, MIN, MAX, MIN, MAX, 0, 5, 0, 100, 0, 100, 0, 100, false));
            Assert.Equal("Dark", await f.DataStore.UserSettings.GetUserPreferenceAsync(USER, "Theme", null));
            Assert.Equal(ArticleReadState.Completed, (await f.DataStore.UserHistory.GetUserArticleStatusAsync(USER, "article-1")).ReadState);

            // The pending changes are reduced to distinct item:operation pairs and sorted
            // ordinally, since creating two cards alone yields repeated pairs.
            var request = await f.DataSyncManager.PrepareSynchronizationRequestAsync(USER, DataSyncType.Incremental, null, 1);
            Assert.Equal(
                new[] { "UserArticleStatus:Update", "UserPreference:Update", "UserReviewCard:Create", "UserReviewCardContext:Create",
                    "UserReviewCardStatistics:Create", "UserReviewCardStatistics:Deleted", "UserReviewCardStatistics:Update" },
                request.ChangesFromReplica.Select(c => c.SyncItemName + ":" + c.Operation).Distinct().OrderBy(s => s, StringComparer.Ordinal));
        }

        [Fact]
        public async Task ChangesFromAnotherDeviceUpdateTheStoreAndACardDeletionRemovesIt()
        {
            var f = await DataSyncFixture.CreateAsync();
            await f.DataStore.UserReviewCards.AddUserReviewCardsAsync(USER, "entry-1", "sense-1", "日本", "Japan", "article-1", "sentence-1", UserReviewCardCreationDirections.JapaneseToEnglishOnly);
            var local = Assert.Single(await f.DataStore.UserReviewCards.GetUserReviewCardsAsync(USER));

            var request = await f.DataSyncManager.PrepareSynchronizationRequestAsync(USER, DataSyncType.Incremental, null, 1);
            // The other device's answer sets a preference, creates card-2 and deletes the locally
            // made card by its ID.
            var result = Answer(request,
                Change("UserPreference", DataSyncOperation.Update, new UserPreference { UserID = USER, PreferenceName = "Theme", PreferenceValue = "Dark" }),
                Change("UserReviewCard", DataSyncOperation.Create, new UserReviewCard { UserID = USER, UserSetKey = USER, CardID = "card-2", EntryID = "entry-2", SenseID = "sense-2", CardType = "JE" }),
                Change("UserReviewCard", DataSyncOperation.Delete, new UserReviewCard { UserID = USER, UserSetKey = USER, CardID = local.CardID }));
            await f.DataSyncManager.SyncAsync(result);

            Assert.Equal("Dark", await f.DataStore.UserSettings.GetUserPreferenceAsync(USER, "Theme", null));
            Assert.Equal("card-2", Assert.Single(await f.DataStore.UserReviewCards.GetUserReviewCardsAsync(USER)).CardID);
            // The sync is complete: local changes were sent, and the next sync starts from the server's time.
            var next = await f.DataSyncManager.PrepareSynchronizationRequestAsync(USER, DataSyncType.Incremental, null, 1);
            Assert.Empty(next.ChangesFromReplica);
            Assert.Equal(result.SynchronizedThrough, next.SynchronizedThrough);
        }

        [Fact]
        public async Task FullSyncRequiredAnswerLeadsToAFullSync()
        {
            var f = await DataSyncFixture.CreateAsync();
            var types = new List<DataSyncType>();
            var session = new UserSession { UserID = USER, EmailAddress = "user@example.test", Token = "token" };
            var progress = new Progress<SatoriReaderDataSyncProgress>();
            // The server records each request type; it refuses every incremental request with
            // FullSyncRequired and answers anything else with one preference change.
            using (new SyncServer(request =>
            {
                types.Add(request.RequestType);
                if (request.RequestType == DataSyncType.Incremental)
                {
                    return new SyncResult { TransactionID = request.TransactionID, SyncOperationID = request.SyncOperationID, Result = DataSyncResult.FullSyncRequired };
                }
                return Answer(request, Change("UserPreference", DataSyncOperation.Create, new UserPreference { UserID = USER, PreferenceName = "Theme", PreferenceValue = "Dark" }));
            }))
            {
                // The first call returns FullSyncRequired; the second, passed true, ends OK after
                // a full request has reached the server, and the recorded order is Incremental,
                // Incremental, Full.
                Assert.Equal(DataSyncResult.FullSyncRequired, await f.DataSyncManager.PerformClientToServerSync(session, false, progress));
                Assert.Equal(DataSyncResult.OK, await f.DataSyncManager.PerformClientToServerSync(session, true, progress));
            }

            Assert.Equal(new[] { DataSyncType.Incremental, DataSyncType.Incremental, DataSyncType.Full }, types);
            Assert.Equal("Dark", await f.DataStore.UserSettings.GetUserPreferenceAsync(USER, "Theme", null));
        }

        static DataSyncChange Change(string syncItemName, DataSyncOperation operation, object item)
        {
            // Each change gets a fresh GUID as its ID and the item serialized with Json.NET as its
            // payload, marked as coming from a different source.
            return new DataSyncChange { SourceID = "other-device", ChangeID = Guid.NewGuid().ToString(), UserID = USER, SyncItemName = syncItemName, RecordID = syncItemName, Operation = operation, Payload = JsonConvert.SerializeObject(item), WhenOccurred = DateTimeOffset.UtcNow };
        }

        static SyncResult Answer(SyncRequest request, params DataSyncChange[] changes)
        {
            // The answer echoes the request's transaction and operation IDs and reports a
            // SynchronizedThrough two seconds in the past.
            return new SyncResult { TransactionID = request.TransactionID, SyncOperationID = request.SyncOperationID, Result = DataSyncResult.OK, ChangesForReplica = changes, SynchronizedThrough = DateTimeOffset.UtcNow.AddSeconds(-2) };
        }

        /// <summary>
        /// Answers POST /api/syncs on 127.0.0.1 with the given function, pointing the engine at itself.
        /// </summary>
        sealed class SyncServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// Field initializers run before the constructor body, so this captures the value the
            /// constructor then overwrites, for Dispose to restore.
            /// </summary>
            readonly string previousPrefix = Environment.GetEnvironmentVariable("SATORI_SERVER_URL_PREFIX");

            public SyncServer(Func<SyncRequest, SyncResult> answer)
            {
                // Binding a TCP listener to port 0 lets the OS pick a free port; it is stopped at
                // once so HttpListener can take that port.
                var socket = new TcpListener(IPAddress.Loopback, 0);
                socket.Start();
                string prefix = "http://127.0.0.1:" + ((IPEndPoint)socket.LocalEndpoint).Port;
                socket.Stop();
                // HttpListener prefixes must end with a slash; only paths under /api/syncs/ are
                // served.
                this.listener.Prefixes.Add(prefix + "/api/syncs/");
                this.listener.Start();
                Environment.SetEnvironmentVariable("SATORI_SERVER_URL_PREFIX", prefix);
                // Background loop, one request at a time: the body is read as a SyncRequest and
                // passed to the answer function, and the result is written back as UTF-8 JSON;
                // closing the response sends it.
                Task.Run(async () =>
                {
                    while (this.listener.IsListening)
                    {
                        var context = await this.listener.GetContextAsync();
                        var request = JsonConvert.DeserializeObject<SyncRequest>(new StreamReader(context.Request.InputStream).ReadToEnd());
                        var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer(request)));
                        await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
                        context.Response.Close();
                    }
                });
            }

            public void Dispose()
            {
                // Restores the previous prefix, then stops the listener, which also ends the
                // loop's IsListening condition.
                Environment.SetEnvironmentVariable("SATORI_SERVER_URL_PREFIX", this.previousPrefix);
                this.listener.Stop();
            }
        }
    }
}
