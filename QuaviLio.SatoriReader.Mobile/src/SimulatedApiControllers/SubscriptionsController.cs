/*
 * Handles simulated API requests for subscriptions, routed by verb and path. GET fetches the
 * user's subscription list from the Satori Reader server. POST with a plan ID after
 * "/api/subscriptions/" starts a purchase, and POST without one restores earlier purchases. The
 * purchase and restore paths need a current user session from the engine. They reinitialize the
 * subscription manager first and, on success, refresh the session so the account reflects the
 * change. Failures come back as unsuccessful WebApiResult objects with user-facing messages rather
 * than thrown exceptions, and in-app billing errors are mapped to fixed messages by error kind.
 */
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using QuaviLio.Meltetec.Common.Payments;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using QuaviLio.SatoriReader.Mobile.Engine;
using Plugin.InAppBilling;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    public class SubscriptionsController : ISimulatedApiController
    {
        /// <summary>
        /// Component tag passed to every error log call in this controller.
        /// </summary>
        static readonly string COMPONENT_NAME = nameof(SubscriptionsController);

        /// <summary>
        /// Set from the body argument on each ProcessAsync call; since it lives on the instance, a
        /// later call replaces it.
        /// </summary>
        private string body;

        /// <summary>
        /// Dispatches by verb, compared case-insensitively, so "GET" and "get" behave alike. Any
        /// exception, including the NullReferenceException a null verb raises in ToLowerInvariant,
        /// is caught and turned into the generic error result.
        /// </summary>
        public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
        {
            this.body = body;
            // Shared result for unsupported verbs and for any exception escaping the handlers.
            var error = new WebApiResult
            {
                Success = false,
                Message = "The request was not formed correctly.",
            };

            try
            {
                if (verb.ToLowerInvariant() == "get")
                {
                    return await this.GetAsync();
                }
                else if (verb.ToLowerInvariant() == "post")
                {
                    // The pattern is unanchored and group 3 takes everything after
                    // "/api/subscriptions/". For "/api/subscriptions/monthly" it yields "monthly".
                    // For "/api/subscriptions", "/api/subscriptions/" or a path without the
                    // prefix, group 3 is empty (a failed match also gives an empty Value), which
                    // selects restore.
                    var routeRegex = new Regex(@"/api/subscriptions((/)(.*))?");
                    var routeMatch = routeRegex.Match(path);

                    // Trim makes a whitespace-only segment count as empty, so "/api/subscriptions/
                    // " restores instead of buying.
                    var planID = routeMatch.Groups[3].Value.Trim();
                    if (!string.IsNullOrEmpty(planID))
                    {
                        return await PostAsync(planID);
                    }
                    else
                    {
                        return await this.PostAsync();
                    }
                }
                else
                {
                    // Any verb other than GET or POST gets the generic error.
                    return error;
                }
            }
            catch (Exception)
            {
                // Returns the generic error without logging.
                return error;
            }
        }

        /// <summary>
        /// The network check runs before the session check, so an offline user who is also logged
        /// out sees the connection message. The server's envelope is copied field by field into a
        /// fresh result, and Result is carried over only when Success is true.
        /// </summary>
        public async Task<WebApiResult<IEnumerable<PaymentProviderSubscription>>> GetAsync()
        {
            var session = SatoriReaderEngine.Current.UserManager.CurrentUserSession;

            if (!NetworkUtilities.NetworkIsAvailable())
            {
                return new WebApiResult<IEnumerable<PaymentProviderSubscription>>
                {
                    Success = false,
                    Message = "So that we can provide you with the most up-to-date data, we need an internet connection to retrieve subscription data. Please connect to the internet and try again.",
                };
            }

            if (session == null)
            {
                return new WebApiResult<IEnumerable<PaymentProviderSubscription>>
                {
                    Success = false,
                    Message = "You must be logged in to view subscription data. Please log in and try again.",
                };
            }

            try
            {
                // Turns the relative route into a full server URL, and the session token
                // authorizes the GET.
                string url = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/api/subscriptions");
                var json = await NetworkUtilities.ApiGetAsync(url, session.Token);
                // A JSON body of "null" deserializes to null, and the following data.Success then
                // throws into the catch below.
                var data = JsonConvert.DeserializeObject<WebApiResult<IEnumerable<PaymentProviderSubscription>>>(json);

                if (data.Success)
                {
                    return new WebApiResult<IEnumerable<PaymentProviderSubscription>>
                    {
                        Success = true,
                        Message = data.Message,
                        Result = data.Result,
                    };
                }
                else
                {
                    // On a server-reported failure only the server's message is passed through.
                    return new WebApiResult<IEnumerable<PaymentProviderSubscription>>
                    {
                        Success = false,
                        Message = data.Message,
                    };
                }
            }
            catch (Exception ex)
            {
                // Network, parsing and null-envelope errors are all logged here and replaced with
                // a generic message.
                await SatoriReaderEngine.Current.Logger.LogErrorAsync(ex, COMPONENT_NAME,
                    "Could not retrieve subscriptions.");

                return new WebApiResult<IEnumerable<PaymentProviderSubscription>>
                {
                    Success = false,
                    Message = "Could not retrieve subscription data for an unknown reason. Please try again later or write to support@helpdesk.example for assistance.",
                };
            }
        }

        /// <summary>
        /// Purchase flow for one plan ID. SubscribeAsync returning false is reported as a
        /// cancellation. Returning true triggers a session refresh, whose failure gets its own
        /// message because the purchase has already gone through.
        /// </summary>
        public async Task<WebApiResult> PostAsync(string planID)
        {
            var engine = SatoriReaderEngine.Current;
            var session = engine.UserManager.CurrentUserSession;

            if (session == null)
            {
                return new WebApiResult<IEnumerable<PaymentProviderSubscription>>
                {
                    Success = false,
                    Message = "You must be logged in to subscribe. Please log in and try again.",
                };
            }

            try
            {
                // The manager is reinitialized on every attempt, before SubscribeAsync runs, so
                // each purchase starts from a freshly set up manager.
                await engine.ReinitializeSubscriptionManager();
                var success = await engine.SubscriptionManager.SubscribeAsync(planID);
                if (success)
                {
                    try
                    {
                        // This call has its own try so a refresh failure after a completed
                        // purchase does not reach the outer catch's "unexpected error" wording.
                        await engine.UserManager.RefreshSessionAsync();
                    }
                    catch (Exception ex)
                    {
                        await SatoriReaderEngine.Current.Logger.LogErrorAsync(ex, COMPONENT_NAME,
                            "Could not refresh session following the creation of a new subscription. User ID: {0}",
                            session.UserID);

                        return new WebApiResult
                        {
                            Success = false,
                            Message = $"We were able to complete the purchase, but we were unable to attach the purchase to your account. Please log out and then log in again. If the problem persists, please contact support@helpdesk.example for speedy assistance.",
                        };
                    }

                    return new WebApiResult
                    {
                        Success = true,
                        Message = $"Success! Thank you very much for your subscription. You now have full access to Satori Reader.",
                    };
                }
                else
                {
                    // A false result from SubscribeAsync is treated as the user cancelling.
                    return new WebApiResult
                    {
                        Success = false,
                        Message = $"The subscription process was canceled.",
                    };
                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                // Billing exceptions are shown with a mapped message and are not logged, unlike
                // the general catch below.
                string message = GetInAppBillingPurchaseExceptionMessage(ex);

                return new WebApiResult
                {
                    Success = false,
                    Message = message,
                };
            }
            catch (Exception ex)
            {
                // The session is known to be non-null here because of the earlier check, so its
                // UserID can go into the log.
                await SatoriReaderEngine.Current.Logger.LogErrorAsync(ex, COMPONENT_NAME,
                    "Unexpected error while attempting to subscribe. User ID: {0}",
                    session.UserID);

                return new WebApiResult
                {
                    Success = false,
                    Message = $"Encountered an unexpected error while attempting to subscribe: {ex.Message} Please contact support@helpdesk.example for speedy assistance.",
                };
            }
        }

        /// <summary>
        /// Restore flow. It mirrors the purchase flow, but calls RestoreSubscriptionsAsync and
        /// gives restore-specific wording for each outcome.
        /// </summary>
        public async Task<WebApiResult> PostAsync()
        {
            var engine = SatoriReaderEngine.Current;
            var session = engine.UserManager.CurrentUserSession;

            if (session == null)
            {
                return new WebApiResult<IEnumerable<PaymentProviderSubscription>>
                {
                    Success = false,
                    Message = "You must be logged in to restore purchases. Please log in and try again.",
                };
            }

            try
            {
                await engine.ReinitializeSubscriptionManager();
                // False covers both "nothing found" and "could not be verified", and the message
                // below names both possibilities.
                var success = await engine.SubscriptionManager.RestoreSubscriptionsAsync();
                if (success)
                {
                    try
                    {
                        // Refreshing the session lets the restored entitlement show on the
                        // account. A failure here returns its own message instead of the outer
                        // "unexpected error".
                        await engine.UserManager.RefreshSessionAsync();
                    }
                    catch (Exception ex)
                    {
                        await SatoriReaderEngine.Current.Logger.LogErrorAsync(ex, COMPONENT_NAME,
                            "Could not refresh session following the restoration of purchases. User ID: {0}",
                            session.UserID);

                        return new WebApiResult
                        {
                            Success = false,
                            Message = $"We were able to restore your purchases, but we were unable to attach the purchase to your account. Please log out and then log in again. If the problem persists, please contact support@helpdesk.example for speedy assistance.",
                        };
                    }


                    return new WebApiResult
                    {
                        Success = true,
                        Message = $"Success! Your subscriptions have been restored and you now have full access to Satori Reader.",
                    };
                }
                else
                {
                    return new WebApiResult
                    {
                        Success = false,
                        Message = $"No subscriptions were restored. This might be because none were found to restore, or because the data could not be verified. Please contact support@helpdesk.example if you require assistance.",
                    };
                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                string message = GetInAppBillingPurchaseExceptionMessage(ex);

                return new WebApiResult
                {
                    Success = false,
                    Message = message,
                };
            }
            catch (Exception ex)
            {
                await SatoriReaderEngine.Current.Logger.LogErrorAsync(ex, COMPONENT_NAME,
                    "Unexpected error while attempting to restore purchases. User ID: {0}",
                    session.UserID);

                return new WebApiResult
                {
                    Success = false,
                    Message = $"Encountered an unexpected error while attempting to restore purchases: {ex.Message} Please contact support@helpdesk.example for speedy assistance.",
                };
            }
        }

        /// <summary>
        /// Maps three PurchaseError values to specific messages, and every other value to a generic
        /// billing message. For example, UserCancelled gives "Payment was canceled.", which differs
        /// from the wording used when SubscribeAsync merely returns false.
        /// </summary>
        string GetInAppBillingPurchaseExceptionMessage(InAppBillingPurchaseException e)
        {
            switch (e.PurchaseError)
            {
                case PurchaseError.BillingUnavailable:
                    return @"Billing services seem to be unavailable. Please try again later.";
                case PurchaseError.UserCancelled:
                    return @"Payment was canceled.";
                case PurchaseError.AppStoreUnavailable:
                    return @"The app store seems to be unavailable. Please try again later.";
                default:
                    return @"An unexpected billing error occurred and we were unable to complete the purchase. Please try again later, or contact support@helpdesk.example for speedy assistance.";
            }
        }
    }
}
