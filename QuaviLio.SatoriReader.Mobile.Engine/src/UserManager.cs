/*
 * Manages the signed-in user's session against a remote API. The password, magic-token,
 * email-verification and reauthentication sign-ins each write the session to a local JSON file,
 * set CurrentUserSession and raise an event. Account calls post to the accounts endpoint, and
 * those aimed at one user build their URL from CurrentUserSession's UserID, so they need a session
 * first. RestorePreviousSessionAsync reloads the saved file without contacting the server, while
 * VerifySessionTokenAsync and RefreshSessionAsync confirm a token remotely. Most methods catch
 * exceptions and return a UserManagerResult; GetUserFromCurrentSession throws instead.
 */
using QuaviLio.Auth;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public class UserManager
    {
        #region Private 

        #region Fields

        /// <summary>
        /// Name of the single session file in the sessions directory; every save overwrites it and
        /// ClearCurrentSessionAsync deletes it.
        /// </summary>
        private readonly string CURRENT_SESSION_FILE_NAME = "current.json";
        private readonly string COMPONENT_NAME = "UserManager";

        #endregion

        #region Properties

        private ISimpleFileManager fileManager;
        private ILogger logger;

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Raised with null event args once a sign-in or an email verification has stored its
        /// session.
        /// </summary>
        public event EventHandler UserLoggedIn;
        /// <summary>
        /// Raised only by LogOutAsync, after the local session has been cleared.
        /// </summary>
        public event EventHandler UserLoggedOut;
        /// <summary>
        /// Raised after RefreshSessionAsync or ReauthenticateSessionAsync has replaced the stored
        /// session.
        /// </summary>
        public event EventHandler UserSessionRefreshed;

        #endregion

        #region Properties

        /// <summary>
        /// Null when nobody is signed in; URL builders and token-bearing calls read it, so it must
        /// be set before any account operation that targets the user.
        /// </summary>
        public UserSession CurrentUserSession { get; set; }
        /// <summary>
        /// Starts at MinValue, so the session counts as never verified until
        /// VerifySessionTokenAsync succeeds; restoring from disk does not update it.
        /// </summary>
        public DateTimeOffset WhenCurrentUserSessionLastVerified { get; set; }

        #endregion

        #region Public Methods

        public UserManager(ISimpleFileManager fileManager, ILogger logger)
        {
            this.fileManager = fileManager;
            this.logger = logger;
            this.WhenCurrentUserSessionLastVerified = DateTimeOffset.MinValue;
        }

        /// <summary>
        /// Posts the credentials to the sessions endpoint. On success the session is saved to disk
        /// before it becomes current, and then UserLoggedIn fires. A network or parsing failure
        /// becomes a failed result that carries the exception message.
        /// </summary>
        public async Task<UserManagerResult> LogInAsync(string userName, string password, string googleRecaptchaToken)
        {
            UserManagerResult result = new UserManagerResult();

            try
            {
                var sessionRequest = new SessionRequest
                {
                    Username = userName,
                    Password = password,
                    GoogleRecaptchaToken = googleRecaptchaToken
                };

                // Any existing token is sent along; with no session, the null-conditional passes
                // null.
                var apiResult = JsonConvert.DeserializeObject<WebApiResult<UserSession>>(await NetworkUtilities.ApiPostAsync(this.GetSessionsApiEndpointUrl(), sessionRequest, this.CurrentUserSession?.Token));
                result.Success = apiResult.Success;
                result.Message = apiResult.Message;
                result.Session = apiResult.Result;

                if (apiResult.Success)
                {
                    var session = apiResult.Result;

                    // Saving before assigning lets SaveUserSessionToLocalStorage carry over a
                    // reauthentication token from the previously stored session for the same email
                    // address.
                    await this.SaveUserSessionToLocalStorage(session);

                    this.CurrentUserSession = session;

                    this.UserLoggedIn?.Invoke(this, null);
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        public async Task<UserManagerResult> LogInThirdPartyAsync(string provider, string token)
        {
            await Task.CompletedTask;

            return null;
        }

        /// <summary>
        /// Treats the token as an existing session token: it is verified with a GET on the sessions
        /// endpoint, and a verified session is then stored and made current, as in a normal
        /// sign-in.
        /// </summary>
        public async Task<UserManagerResult> LogInMagicAsync(string token)
        {
            // VerifySessionTokenAsync catches its own failures, so an unreachable server arrives
            // here as Success false and falls through to the generic failure result.
            var verifyResult = await this.VerifySessionTokenAsync(token);

            if (verifyResult.Success)
            {
                var session = verifyResult.Session;
                await SaveUserSessionToLocalStorage(session);
                this.CurrentUserSession = session; 
                this.UserLoggedIn?.Invoke(this, null);
                return new UserManagerResult
                {
                    Success = true,
                    Session = session,
                    Message = "Successfully signed in."
                };
            }

            return new UserManagerResult
            {
                Success = false,
                Session = null,
                Message = "Could not sign in with the specified token."
            };
        }

        /// <summary>
        /// The server-side delete is best effort. Whatever it returns, the in-memory session is
        /// cleared, the session file is deleted and UserLoggedOut is raised.
        /// </summary>
        public async Task<UserManagerResult> LogOutAsync()
        {
            // Attempt to server-delete the session
            try
            {
                // With no current session, the Token access throws and is swallowed by this catch,
                // so logging out while already signed out still clears local state.
                JsonConvert.DeserializeObject<WebApiResult<UserSession>>(await NetworkUtilities.ApiDeleteAsync(this.GetSessionsApiEndpointUrlWithToken(), this.CurrentUserSession.Token));
            }
            catch
            {
                // We don't care if the session was server-deleted
            }
                       
            await this.ClearCurrentSessionAsync();
            
            var result = new UserManagerResult
            {
                Success = true,
                Message = "You have been signed out. Thank you for using Satori Reader."
            };

            this.UserLoggedOut?.Invoke(this, null);
           
            return result;
        }

        /// <summary>
        /// Creates an account only. The response is read as a plain WebApiResult, so no session is
        /// stored and no event is raised.
        /// </summary>
        public async Task<UserManagerResult> SignUpAsync(string userName, string password, string givenName, string surname, bool acceptedTermsAndConditions, string googleRecaptchaToken)
        {
            UserManagerResult result = new UserManagerResult();

            try
            {
                // Source is fixed to "Mobile" for both sign-up paths.
                var req = new CreateAccountRequest
                {
                    EmailAddress = userName,
                    Password = password,
                    GivenName = givenName,
                    Surname = surname,
                    AcceptedTermsAndConditions = acceptedTermsAndConditions,
                    Source = "Mobile",
                    GoogleRecaptchaToken = googleRecaptchaToken
                };

                var postResult = JsonConvert.DeserializeObject<WebApiResult>(await NetworkUtilities.ApiPostAsync(this.GetAccountsApiEndpointUrl(), req, this.CurrentUserSession?.Token));
                result.Success = postResult.Success;
                result.Message = postResult.Message;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Uses the same accounts POST as SignUpAsync, but identifies the user by provider and
        /// token instead of email and password.
        /// </summary>
        public async Task<UserManagerResult> SignUpThirdPartyAsync(string provider, string token)
        {
            UserManagerResult result = new UserManagerResult();

            try
            {
                var req = new CreateAccountRequest
                {
                    Provider = provider,
                    Token = token,
                    Source = "Mobile"
                };

                var postResult = JsonConvert.DeserializeObject<WebApiResult>(await NetworkUtilities.ApiPostAsync(this.GetAccountsApiEndpointUrl(), req, this.CurrentUserSession?.Token));
                result.Success = postResult.Success;
                result.Message = postResult.Message;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// PUTs to the account URL built from the current UserID. Any failure, including having no
        /// session, produces one fixed message rather than the exception text.
        /// </summary>
        public async Task<UserManagerResult> ChangeEmailAddress(string newEmailAddress)
        {
            try
            {
                var req = new UpdateAccountRequest
                {
                    NewEmailAddress = newEmailAddress
                };

                // With no session, the URL builder returns null and the Token access throws, and
                // the catch turns that into the fixed failure.
                var updateResult = JsonConvert.DeserializeObject<WebApiResult>(await NetworkUtilities.ApiPutAsync(this.GetAccountsApiEndpointUrlWithUserID(), req, this.CurrentUserSession.Token));

                return new UserManagerResult
                {
                    Success = updateResult.Success,
                    Message = updateResult.Message
                };
            }
            catch
            {
                return new UserManagerResult
                {
                    Success = false,
                    Message = "Could not change your email address for an unxpected reason."
                };
            }
        }

        /// <summary>
        /// Unlike the other account calls, this one throws: when there is no session, or with the
        /// server's message when the API reports failure.
        /// </summary>
        public async Task<AuthProviderUser> GetUserFromCurrentSession()
        {
            if (this.CurrentUserSession == null)
            {
                throw new Exception("You must be logged in to retrieve account information.");
            }

            var apiResult = JsonConvert.DeserializeObject<WebApiResult<AuthProviderUser>>(await NetworkUtilities.ApiGetAsync(this.GetAccountsApiEndpointUrlWithUserID(), this.CurrentUserSession.Token));

            if (apiResult.Success)
            {
                return apiResult.Result;
            }
            else
            {
                throw new Exception(apiResult.Message);
            }
        }

        /// <summary>
        /// Sends the current and new passwords in one update request to the user's account URL;
        /// exceptions become a failed result carrying their message.
        /// </summary>
        public async Task<UserManagerResult> ChangePasswordAsync(string currentPassword, string newPassword)
        {
            UserManagerResult result = new UserManagerResult();

            try
            {
                var req = new UpdateAccountRequest
                {
                    CurrentPassword = currentPassword,
                    NewPassword = newPassword
                };

                var updateResult = JsonConvert.DeserializeObject<WebApiResult>(await NetworkUtilities.ApiPutAsync(this.GetAccountsApiEndpointUrlWithUserID(), req, this.CurrentUserSession.Token));
                result.Success = updateResult.Success;
                result.Message = updateResult.Message;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Deletes the account on the server and then signs out locally, whatever the server
        /// answered. The returned result reflects the delete, not the logout.
        /// </summary>
        public async Task<UserManagerResult> DeleteAccountAsync()
        {
            UserManagerResult result = new UserManagerResult();

            try
            {
                var apiResult = JsonConvert.DeserializeObject<WebApiResult>(await NetworkUtilities.ApiDeleteAsync(this.GetAccountsApiEndpointUrlWithUserID(), this.CurrentUserSession.Token));

                // Logout failures are swallowed so they cannot replace the result of the delete.
                try
                {
                    // Try to log out
                    await this.LogOutAsync();
                    await this.ClearCurrentSessionAsync();
                }
                catch
                {
                    // If logout doesn't work, we can bet that the user is already signed out or unverified. Just
                    // leave it go.
                }

                result.Success = apiResult.Success;
                result.Message = apiResult.Message;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Posts the verification with no token, since the user may not have a session yet; if the
        /// server returns a session, the user is signed in with it.
        /// </summary>
        public async Task<UserManagerResult> VerifyEmailAddress(string emailAddress, string token, bool isNewUser)
        {
            var req = new EmailAddressVerificationRequest
            {
                EmailAddress = emailAddress,
                VerificationToken = token,
                IsNewUser = isNewUser
            };

            try
            {
                var apiResult = JsonConvert.DeserializeObject<WebApiResult<UserSession>>(await NetworkUtilities.ApiPostAsync(this.GetEmailAddressVerificationsApiEndpointUrl(), req, null));

                // A successful response may carry no session. In that case nothing is stored and
                // no event fires, but Success is still passed back.
                if (apiResult.Success && apiResult.Result != null)
                {
                    var session = apiResult.Result;
                    await this.SaveUserSessionToLocalStorage(session);
                    this.CurrentUserSession = session;
                    this.UserLoggedIn?.Invoke(this, null);
                }

                return new UserManagerResult
                {
                    Success = apiResult.Success,
                    Message = apiResult.Message,
                    Session = apiResult.Result
                };
            }
            catch
            {
                return new UserManagerResult
                {
                    Success = false,
                    Message = "Encountered an unexpected error while attempting to verify your email address. Please try again later."
                };
            }
        }

        /// <summary>
        /// Loads the saved session file without contacting the server, so the token is not checked
        /// here; RefreshSessionAsync is the call that verifies it. No event is raised.
        /// </summary>
        public async Task<UserManagerResult> RestorePreviousSessionAsync()
        {
            UserManagerResult result = new UserManagerResult();

            try
            {
                var session = await this.GetUserSessionFromLocalStorageAsync();

                // GetUserSessionFromLocalStorageAsync turns a missing, unreadable or malformed
                // file into null, so all of those cases land here and are logged as info.
                if (session == null)
                {
                    await logger.LogInfoAsync(COMPONENT_NAME, "There was no local session to restore.");

                    result.Success = false;
                    result.Message = "No local UserSession found in local storage.";
                    return result;
                }

                this.CurrentUserSession = session;

                result.Success = true;
                result.Message = "Restored previous session.";
                result.Session = this.CurrentUserSession;
            }
            catch (Exception ex)
            {
                await logger.LogErrorAsync(ex, COMPONENT_NAME, "Could not restore previous session.");

                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// GETs the sessions endpoint with the token both in the path and as the request token.
        /// Success stamps WhenCurrentUserSessionLastVerified even if the token is not the current
        /// session's, and the session is not stored.
        /// </summary>
        public async Task<UserManagerResult> VerifySessionTokenAsync(string token)
        {
            UserManagerResult result = new UserManagerResult();

            try
            {
                // A null token makes GetSessionsApiEndpointUrlWithToken fall back to the current
                // session's token for the path.
                var apiResult = JsonConvert.DeserializeObject<WebApiResult<UserSession>>(await NetworkUtilities.ApiGetAsync(this.GetSessionsApiEndpointUrlWithToken(token), token));
                result.Success = apiResult.Success;
                result.Message = apiResult.Message;
                result.Session = apiResult.Result;

                if (result.Success)
                {
                    WhenCurrentUserSessionLastVerified = DateTimeOffset.UtcNow;
                }

                return result;
            }
            catch
            {
                result.Success = false;
                result.Message = "The specified session token was not valid or could not be verified.";
                // ServerError is set only on this path, so callers can tell an exception during
                // the request or the parse apart from a response that reported failure.
                result.ServerError = true;
                return result;
            }
        }

        /// <summary>
        /// Re-verifies the current token. On success it replaces the stored and current session
        /// with the server's copy stamped with LastRefreshed, then raises UserSessionRefreshed.
        /// </summary>
        public async Task<UserManagerResult> RefreshSessionAsync()
        {
            UserManagerResult result = new UserManagerResult();

            try
            {
                // Replaces the result created above, so ServerError from the verification passes
                // through to the caller.
                result = await VerifySessionTokenAsync(this.CurrentUserSession?.Token);

                if (result.Success)
                {
                    var session = result.Session;
                    session.LastRefreshed = DateTimeOffset.UtcNow;
                    await this.SaveUserSessionToLocalStorage(session);
                    this.CurrentUserSession = session;
                    this.UserSessionRefreshed?.Invoke(this, null);
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Trades the stored reauthentication token for a new session by POSTing to the sessions
        /// URL with the current token appended; it needs a current session that holds such a token.
        /// </summary>
        public async Task<UserManagerResult> ReauthenticateSessionAsync()
        {
            // The null-conditional covers both cases: no session at all, and a session without a
            // reauthentication token.
            if (this.CurrentUserSession?.ReauthenticationToken == null)
            {
                return new UserManagerResult
                {
                    Success = false,
                    Message = "The session did not have a reauthentication token."
                };
            }

            try
            {
                var sessionRequest = new SessionRequest
                {
                    ReauthenticationToken = this.CurrentUserSession.ReauthenticationToken
                };

                var responseString = await NetworkUtilities.ApiPostAsync(this.GetSessionsApiEndpointUrlWithToken(), sessionRequest, this.CurrentUserSession?.Token);

                var apiResult = JsonConvert.DeserializeObject<WebApiResult<UserSession>>(responseString);

                if (apiResult.Success)
                {
                    var newSession = apiResult.Result;

                    await this.SaveUserSessionToLocalStorage(newSession);

                    this.CurrentUserSession = apiResult.Result;

                    this.UserSessionRefreshed?.Invoke(this, null);

                    return new UserManagerResult
                    {
                        Success = true,
                        Session = apiResult.Result,
                        Message = apiResult.Message
                    };
                }
                else
                {
                    // Routes a failed response into the catch below, so a rejection and an
                    // exception return the same message.
                    throw new Exception();
                }
            }
            catch
            {
                return new UserManagerResult
                {
                    Success = false,
                    Message = "Could not reauthenticate because the token was incorrectly formed or had expired."
                };
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns null rather than throwing for a missing file, null contents or JSON that does
        /// not parse.
        /// </summary>
        private async Task<UserSession> GetUserSessionFromLocalStorageAsync()
        {
            try
            {
                var savedSessionString = await this.fileManager.ReadAllTextAsync(CURRENT_SESSION_FILE_NAME, Constants.Directories.SESSIONS_DIRECTORY_NAME);
                
                if (savedSessionString == null)
                {
                    return null;
                }

                return JsonConvert.DeserializeObject<UserSession>(savedSessionString);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the stored file before overwriting it so a reauthentication token can be carried
        /// forward; the passed session object itself is modified when that happens.
        /// </summary>
        private async Task SaveUserSessionToLocalStorage(UserSession session)
        {
            // If the serialized session instance has no reauthentication token, it's possible that it is a new token issued
            // as the result of logging in normally. If that's the case, we want to preserve the reauthentication token in the
            // local storage copy and write that back to disk.
            var currentSessionInStorage = await this.GetUserSessionFromLocalStorageAsync();

            // Example: the stored session for address A holds token R, and a new session for A
            // arrives without a token, so the new session gets R before it is written. With a
            // different address, or when the new session has its own token, nothing is copied.
            if (currentSessionInStorage != null
                && currentSessionInStorage.ReauthenticationToken != null
                && currentSessionInStorage.EmailAddress == session.EmailAddress
                && session.ReauthenticationToken == null)
            {
                // Preserve the reauthentication token, and only that, then serialize it to disk
                session.ReauthenticationToken = currentSessionInStorage.ReauthenticationToken;
            }

            var serializedSession = JsonConvert.SerializeObject(session, SerializationUtilities.GetGlobalJsonSettings(false));

            await this.fileManager.WriteAllTextAsync(serializedSession, CURRENT_SESSION_FILE_NAME, Constants.Directories.SESSIONS_DIRECTORY_NAME);
        }

        /// <summary>
        /// The in-memory session is nulled before the file delete. If the delete throws, the user
        /// is signed out for this run, but the file remains and RestorePreviousSessionAsync would
        /// load it again.
        /// </summary>
        private async Task ClearCurrentSessionAsync()
        {
            // Force the local object out of scope
            this.CurrentUserSession = null;

            // Remove the session file on disk
            await this.fileManager.DeleteFileAsync(CURRENT_SESSION_FILE_NAME, Constants.Directories.SESSIONS_DIRECTORY_NAME);
        }

        /// <summary>
        /// With no argument the current session's token is used; with neither, the URL ends in a
        /// bare slash, such as "/api/sessions/" after the host.
        /// </summary>
        private string GetSessionsApiEndpointUrlWithToken(string token = null)
        {
            if (token == null)
            {
                token = this.CurrentUserSession?.Token;
            }

            return GetSessionsApiEndpointUrl() + "/" + token;
        }

        private string GetSessionsApiEndpointUrl()
        {
            return NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/api/sessions");
        }

        private string GetAccountsApiEndpointUrl()
        {
            return NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/api/accounts");
        }

        /// <summary>
        /// Returns null when signed out; the callers that send CurrentUserSession.Token fail on
        /// that access in the same call and end in their catch blocks.
        /// </summary>
        private string GetAccountsApiEndpointUrlWithUserID()
        {
            if (this.CurrentUserSession == null)
            {
                return null;
            }

            return NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/api/accounts/" + this.CurrentUserSession.UserID);
        }

        private string GetEmailAddressVerificationsApiEndpointUrl()
        {
            return NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/api/emailaddressverifications");
        }

        #endregion
    }

    /// <summary>
    /// Returned by UserManager operations. Session is filled only by calls that produce one, and
    /// ServerError only by VerifySessionTokenAsync's failure path or by calls that pass its result
    /// on.
    /// </summary>
    public class UserManagerResult
    {
        #region Properties

        public bool Success { get; set; }

        public string Message { get; set; }

        public UserSession Session { get; set; }

        public bool ServerError { get; set; }

        #endregion
    }
}
