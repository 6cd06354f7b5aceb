/*
 * Handles account requests routed to the in-app simulated API. It dispatches on the HTTP verb,
 * takes the user ID from the path, and calls the engine's UserManager to fetch, create, update or
 * delete the current user's account. ProcessAsync stores the request body in a field that
 * PostAsync and PutAsync deserialize later, so it must run first for each request. Password, email
 * and delete operations check that a session exists and that its user ID equals the one in the
 * path. Any exception thrown below ProcessAsync is caught there and returned as a generic
 * malformed-request result.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QuaviLio.Auth;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.SatoriReader.Mobile.RequestModels;
using CreateAccountRequest = QuaviLio.SatoriReader.Mobile.RequestModels.CreateAccountRequest;
using UpdateAccountRequest = QuaviLio.SatoriReader.Mobile.RequestModels.UpdateAccountRequest;
using QuaviLio.Meltetec.Common.Api.Models;
using Newtonsoft.Json;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    public class AccountsController : ISimulatedApiController
    {
        /// <summary>
        /// Body of the request being processed; written by ProcessAsync and read afterwards by
        /// PostAsync and PutAsync.
        /// </summary>
        private string body;
        /// <summary>
        /// Unanchored and case-insensitive, so it matches anywhere in the path and captures the
        /// segment after accounts: "/API/Accounts/u42/extra" yields "u42".
        /// </summary>
        private Regex pathRegex = new Regex(@"/api/accounts/([^/]+)", RegexOptions.IgnoreCase);

        public AccountsController()
        {
        }

        public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
        {
            this.body = body;
            // Shared result for an unknown verb, a path without an account segment, or any
            // exception while handling the request.
            var error = new WebApiResult() { Success = false, Message = "The request was not formed correctly." };

            try
            {
                // Verb matching ignores case, so "GET" and "get" both reach GetAsync; a null verb
                // throws here and ends in the error result.
                if (verb.ToLowerInvariant() == "get")
                {
                    var pathMatch = this.pathRegex.Match(path);
                    if (pathMatch.Success)
                    {
                        var userID = pathMatch.Groups[1].Value;
                        return await this.GetAsync(userID);
                    }
                }
                else if (verb.ToLowerInvariant() == "post")
                {
                    // POST creates a new account, so it needs no user ID and ignores the path.
                    return await PostAsync();
                }
                else if (verb.ToLowerInvariant() == "put")
                {
                    // PUT and DELETE fall through to the error result when the path has no account
                    // segment.
                    var pathMatch = this.pathRegex.Match(path);
                    if (pathMatch.Success)
                    {
                        var userID = pathMatch.Groups[1].Value;
                        return await this.PutAsync(userID);
                    }
                }
                else if (verb.ToLowerInvariant() == "delete")
                {
                    var pathMatch = this.pathRegex.Match(path);
                    if (pathMatch.Success)
                    {
                        var userID = pathMatch.Groups[1].Value;
                        return await this.DeleteAsync(userID);
                    }
                }

                return error;
            }
            catch (Exception)
            {
                return error;
            }
        }

        /// <summary>
        /// Returns the record for the current session's user; any exception from the lookup becomes
        /// a failure result with a user-facing message.
        /// </summary>
        public async Task<WebApiResult<AuthProviderUser>> GetAsync(string userID)
        {
            try
            {
                // userID not used in this version of the app since the underlying service
                // pulls it from the current user session
                var userRecord = await SatoriReaderEngine.Current.UserManager.GetUserFromCurrentSession();

                return new WebApiResult<AuthProviderUser>()
                {
                    Success = true,
                    Message = "Successfully retrieved account information.",
                    Result = userRecord
                };
            }
            catch
            {
                return new WebApiResult<AuthProviderUser>()
                {
                    Success = false,
                    Message = "Could not retrieve user data. This could be because your user session has expired or you do not have an internet connection."
                };
            }
        }

        public async Task<WebApiResult> PostAsync()
        {
            // A missing body or the JSON literal null makes deserialization throw or return null,
            // and ProcessAsync's catch then turns this into the generic error.
            var request = JsonConvert.DeserializeObject<CreateAccountRequest>(this.body);
            var engine = SatoriReaderEngine.Current;

            var result = await engine.UserManager.SignUpAsync(request.EmailAddress, request.Password, request.FirstName, request.LastName, request.AcceptedTermsAndConditions, request.GoogleRecaptchaToken);

            if (result.Success == true)
            {
                // Turn on the welcome banner after signing up
                try
                {
                    // WebViewPageViewModel.ShouldShowWelcomeBanner reads this preference. A
                    // failure to store it is ignored, so a completed sign-up is still reported as
                    // success.
                    await engine.DataStore.DeviceSettings.SetDevicePreferenceAsync(Constants.Preferences.DEVICE_SHOW_MOBILE_WELCOME_BANNER, "true");
                }
                catch { }

                return new WebApiResult()
                {
                    Success = true,
                    Message = result.Message
                };
            }
            else
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = result.Message
                };
            }
        }

        public async Task<WebApiResult> PutAsync(string userID)
        {
            var request = JsonConvert.DeserializeObject<UpdateAccountRequest>(this.body);
            var session = SatoriReaderEngine.Current.UserManager.CurrentUserSession;

            // Changing the password needs both password fields and takes precedence over a new
            // email address in the same body. A body with neither throws, which ProcessAsync
            // reports as the malformed-request error.
            if (request.CurrentPassword != null && request.NewPassword != null)
            {
                return await this.ChangePasswordAsync(userID, request.CurrentPassword, request.NewPassword);
            }
            else if (request.NewEmailAddress != null)
            {
                return await this.ChangeEmailAddressAsync(userID, request.NewEmailAddress);
            }
            else
            {
                throw new Exception();
            }
        }

        public async Task<WebApiResult> DeleteAsync(string userID)
        {
            var engine = SatoriReaderEngine.Current;
            var session = engine.UserManager.CurrentUserSession;

            // Deletion is allowed only for the signed-in user's own ID, compared exactly, so "U42"
            // in the path does not match a session ID of "u42".
            if (session == null || session.UserID != userID)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "You can only delete the account of the currently logged in user."
                };
            }

            var result = await engine.UserManager.DeleteAccountAsync();

            if (result.Success == true)
            {
                // On success the service message is replaced with a fixed confirmation; on failure
                // it is passed through.
                return new WebApiResult()
                {
                    Success = true,
                    Message = "Successfully deleted your account."
                };
            }
            else
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = result.Message
                };
            }
        }

        #region Internal

        /// <summary>
        /// Has no try block of its own, so an exception from the UserManager reaches ProcessAsync
        /// and comes back as the generic malformed-request error.
        /// </summary>
        private async Task<WebApiResult> ChangePasswordAsync(string userID, string currentPassword, string newPassword)
        {
            var engine = SatoriReaderEngine.Current;
            var session = engine.UserManager.CurrentUserSession;

            if (session == null || session.UserID != userID)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "You must be logged in to change your password, and you can only change the password of the logged in user."
                };
            }

            var result = await engine.UserManager.ChangePasswordAsync(currentPassword, newPassword);

            if (result.Success == true)
            {
                return new WebApiResult()
                {
                    Success = true,
                    Message = "Successfully changed your password."
                };
            }
            else
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = result.Message
                };
            }
        }

        /// <summary>
        /// Unlike ChangePasswordAsync, this catches its own exceptions and returns a specific retry
        /// message. On a normal reply it passes the service's Success and Message through
        /// unchanged.
        /// </summary>
        private async Task<WebApiResult> ChangeEmailAddressAsync(string userID, string newEmailAddress)
        {
            try
            {
                var engine = SatoriReaderEngine.Current;
                var session = engine.UserManager.CurrentUserSession;

                if (session == null || session.UserID != userID)
                {
                    return new WebApiResult()
                    {
                        Success = false,
                        Message = "You must be logged in to change your email address, and you can only change the email address of the logged in user."
                    };
                }

                var result = await engine.UserManager.ChangeEmailAddress(newEmailAddress);
                return new WebApiResult()
                {
                    Success = result.Success,
                    Message = result.Message
                };
            }
            catch
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "We were unexpectedly unable to change your email address. Please try again later."
                };
            }
        }

        #endregion
    }
}
