// Stand-in for the app's web API server: promotions, plans, purchases and subscriptions, client
// logs and discussion configuration. It cannot ask a store whether a purchase is real, so it
// registers none (unpaid).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using QuaviLio.Meltetec.Common.Payments;

namespace QuaviLio.SatoriReader.StandInServer
{
    public static class StoreEndpoints
    {
        #region Constants

        private static readonly string SIGN_IN_REQUIRED_MESSAGE = "You must be signed in to do that.";

        #endregion

        public static void Map(IEndpointRouteBuilder app, ServerState state, Catalogue catalogue)
        {
            app.MapGet("/api/promotions/current", (HttpRequest request) =>
            {
                // Promotions not yet ended; their web resources as urls on this server.
                var baseUrl = ApiResults.GetBaseUrl(request);
                var promotions = catalogue.Promotions.Where(p => p.WhenEnds >= DateTimeOffset.UtcNow).Select(p =>
                {
                    var copy = p.Copy();
                    copy.WebResources = copy.WebResources.Select(r => baseUrl + r).ToList();
                    return copy;
                }).ToList();
                return ApiResults.Success(promotions, "Retrieved current promotions.");
            });
            app.MapGet("/promotions/{name}", (string name) =>
                catalogue.ImagesByName.TryGetValue(name, out var bytes) ? Results.Bytes(bytes, "image/svg+xml") : Results.NotFound());

            app.MapGet("/api/plans/{provider}", (string provider) =>
            {
                if (!Enum.TryParse<PaymentProviderName>(provider, true, out var name))
                {
                    return ApiResults.Failure("Unknown payment provider.");
                }
                var plans = catalogue.Plans.Where(p => p.PaymentProvider.Name == name && p.IsAvailable).OrderBy(p => p.Order).ToList();
                return ApiResults.Success<IEnumerable<PaymentProviderPlan>>(plans, "Retrieved plans.");
            });
            app.MapPost("/api/google-purchase-tokens/{productId}/{token}", (string productId, string token, HttpRequest request) =>
            {
                if (ApiResults.GetUserSession(request, state) == null)
                {
                    return ApiResults.Failure(SIGN_IN_REQUIRED_MESSAGE);
                }
                return ApiResults.Failure("The purchase could not be confirmed with the store, so no subscription was added to your account.");
            });
            app.MapGet("/api/subscriptions", (HttpRequest request) =>
            {
                var session = ApiResults.GetUserSession(request, state);
                if (session == null)
                {
                    return ApiResults.Failure(SIGN_IN_REQUIRED_MESSAGE);
                }
                var subscriptions = new List<PaymentProviderSubscription>();
                var plan = catalogue.Plans.FirstOrDefault(p => p.ID == session.PlanName);
                if (plan != null)
                {
                    subscriptions.Add(new PaymentProviderSubscription
                    {
                        PaymentProvider = plan.PaymentProvider,
                        PlanID = plan.ID,
                        Plan = plan,
                        CustomerID = session.UserID,
                        CurrentPeriodEnd = session.SubscriptionActiveUntil,
                        Status = session.SubscriptionActiveUntil > DateTimeOffset.UtcNow ? PaymentProviderSubscriptionStatus.Active : PaymentProviderSubscriptionStatus.Canceled
                    });
                }
                return ApiResults.Success<IEnumerable<PaymentProviderSubscription>>(subscriptions, "Retrieved subscriptions.");
            });

            app.MapPost("/api/client-logs", async (HttpRequest request) =>
            {
                var upload = await ApiResults.ReadBodyAsync<ClientLogUploadRequest>(request);
                var userID = ApiResults.GetUserSession(request, state)?.UserID ?? upload?.UserID ?? "unspecified";
                lock (state.Lock)
                {
                    if (!state.ClientLogs.ContainsKey(userID))
                    {
                        state.ClientLogs[userID] = new List<string>();
                    }
                    state.ClientLogs[userID].Add(upload?.LogText ?? "");
                    state.Save();
                }
                return ApiResults.Success("Thank you. Your logs were received.");
            });

            app.MapGet("/api/discussion-configuration/{topic}", (string topic, HttpRequest request) =>
            {
                var session = ApiResults.GetUserSession(request, state);
                if (session == null)
                {
                    return ApiResults.Failure(SIGN_IN_REQUIRED_MESSAGE);
                }
                var baseUrl = ApiResults.GetBaseUrl(request);
                return ApiResults.Success(new
                {
                    SatoriCommentConfiguration = new
                    {
                        ApiBaseUrl = baseUrl + "/discussion/mobile/",
                        ClientApplicationId = "mobile",
                        PageCode = topic,
                        UserToken = session.Token,
                        PageSize = PageEndpoints.COMMENTS_PAGE_SIZE
                    }
                }, "Retrieved discussion configuration.");
            });
        }
    }
}
