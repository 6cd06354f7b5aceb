// Stand-in for the app's web API server: accounts, e-mail verification and sessions. Mail the real
// server would send (verification and magic sign-in links) is printed instead.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;

namespace QuaviLio.SatoriReader.StandInServer
{
    public static class AccountEndpoints
    {
        #region Constants

        /// <summary>The site the app opens links of (its deep-link host).</summary>
        private static readonly string LINK_URL_PREFIX = "https://host.example";
        private static readonly int MINIMUM_PASSWORD_LENGTH = 8;
        private static readonly string WRONG_CREDENTIALS_MESSAGE = "The e-mail address or password you entered is incorrect.";
        private static readonly string INVALID_SESSION_MESSAGE = "The session token was not valid or has expired. Please sign in again.";

        #endregion

        public static void Map(IEndpointRouteBuilder app, ServerState state, TextWriter mailOutput)
        {
            app.MapPost("/api/accounts", async (HttpRequest request) => CreateAccount(state, await ApiResults.ReadBodyAsync<CreateAccountRequest>(request), mailOutput));
            app.MapGet("/api/accounts/{userID}", (string userID, HttpRequest request) => WithOwnAccount(state, request, userID, account => ApiResults.Success(account.ToAuthProviderUser(), "Retrieved account.")));
            app.MapPut("/api/accounts/{userID}", async (string userID, HttpRequest request) =>
            {
                var update = await ApiResults.ReadBodyAsync<UpdateAccountRequest>(request);
                return WithOwnAccount(state, request, userID, account => UpdateAccount(account, update, mailOutput));
            });
            app.MapDelete("/api/accounts/{userID}", (string userID, HttpRequest request) => WithOwnAccount(state, request, userID, account =>
            {
                state.DeleteAccount(account.UserID);
                return ApiResults.Success("Your account has been deleted.");
            }));
            app.MapPost("/api/emailaddressverifications", async (HttpRequest request) => VerifyEmailAddress(state, await ApiResults.ReadBodyAsync<EmailAddressVerificationRequest>(request)));

            app.MapPost("/api/sessions", async (HttpRequest request) => SignIn(state, null, await ApiResults.ReadBodyAsync<SessionRequest>(request)));
            app.MapPost("/api/sessions/{token}", async (string token, HttpRequest request) => SignIn(state, token, await ApiResults.ReadBodyAsync<SessionRequest>(request)));
            app.MapGet("/api/sessions/{token}", (string token) =>
            {
                lock (state.Lock)
                {
                    var session = state.FindSession(token);
                    return session == null ? ApiResults.Failure(INVALID_SESSION_MESSAGE) : ApiResults.Success(state.ToUserSession(session, null), "The session is valid.");
                }
            });
            app.MapDelete("/api/sessions/{token}", (string token) =>
            {
                lock (state.Lock)
                {
                    var removed = state.Sessions.Remove(token);
                    state.Save();
                    return removed ? ApiResults.Success("You have been signed out.") : ApiResults.Failure(INVALID_SESSION_MESSAGE);
                }
            });
        }

        /// <summary>Prints the mail the real server would send.</summary>
        public static void SendMail(TextWriter mailOutput, string to, string subject, string link)
        {
            lock (mailOutput)
            {
                mailOutput.WriteLine($"[mail] To: {to}");
                mailOutput.WriteLine($"[mail] Subject: {subject}");
                mailOutput.WriteLine($"[mail] {link}");
                mailOutput.Flush();
            }
        }

        /// <summary>
        /// A magic sign-in link: its token is a fresh session token, which the app verifies and
        /// adopts.
        /// </summary>
        public static void SendMagicSignInLink(ServerState state, Account account, TextWriter mailOutput)
        {
            var session = state.CreateSession(account.UserID);
            SendMail(mailOutput, account.EmailAddress, "Your sign-in link", $"{LINK_URL_PREFIX}/signin/magic/{session.Token}");
        }

        #region Accounts

        private static IResult CreateAccount(ServerState state, CreateAccountRequest request, TextWriter mailOutput)
        {
            if (request == null)
            {
                return ApiResults.Failure("The request was not formed correctly.");
            }
            if (request.Provider != null)
            {
                return ApiResults.Failure($"Signing up with {request.Provider} is not available. Please sign up with your e-mail address.");
            }
            var emailAddress = request.EmailAddress?.Trim();
            if (string.IsNullOrEmpty(emailAddress) || !emailAddress.Contains('@'))
            {
                return ApiResults.Failure("Please enter a valid e-mail address.");
            }
            if (request.Password == null || request.Password.Length < MINIMUM_PASSWORD_LENGTH)
            {
                return ApiResults.Failure($"Your password must be at least {MINIMUM_PASSWORD_LENGTH} characters long.");
            }
            if (!request.AcceptedTermsAndConditions)
            {
                return ApiResults.Failure("You must accept the terms and conditions to create an account.");
            }

            lock (state.Lock)
            {
                if (state.FindAccountByEmailAddress(emailAddress) != null)
                {
                    return ApiResults.Failure("An account with that e-mail address already exists. Please sign in instead.");
                }
                var account = new Account
                {
                    UserID = Guid.NewGuid().ToString(),
                    EmailAddress = emailAddress,
                    GivenName = request.GivenName,
                    Surname = request.Surname,
                    WhenCreated = DateTimeOffset.UtcNow,
                    Source = request.Source,
                    VerificationToken = ServerState.NewToken()
                };
                account.SetPassword(request.Password);
                state.Accounts[account.UserID] = account;
                state.Save();
                SendVerificationLink(mailOutput, emailAddress, account.VerificationToken, true);
            }
            return ApiResults.Success("Your account has been created. Please check your e-mail for a link to verify your address.");
        }

        /// <summary>Runs the action on the caller's own account, under the state lock, then saves.</summary>
        private static IResult WithOwnAccount(ServerState state, HttpRequest request, string userID, Func<Account, IResult> action)
        {
            lock (state.Lock)
            {
                var session = state.FindSession(ApiResults.GetSessionToken(request));
                if (session == null || session.UserID != userID || !state.Accounts.TryGetValue(userID, out var account))
                {
                    return ApiResults.Failure("You must be signed in to this account to do that.");
                }
                var result = action(account);
                state.Save();
                return result;
            }
        }

        private static IResult UpdateAccount(Account account, UpdateAccountRequest update, TextWriter mailOutput)
        {
            if (update?.NewPassword != null)
            {
                if (!account.PasswordMatches(update.CurrentPassword))
                {
                    return ApiResults.Failure("Your current password is incorrect.");
                }
                if (update.NewPassword.Length < MINIMUM_PASSWORD_LENGTH)
                {
                    return ApiResults.Failure($"Your password must be at least {MINIMUM_PASSWORD_LENGTH} characters long.");
                }
                account.SetPassword(update.NewPassword);
                return ApiResults.Success("Your password has been changed.");
            }
            if (update?.NewEmailAddress != null)
            {
                var emailAddress = update.NewEmailAddress.Trim();
                if (!emailAddress.Contains('@'))
                {
                    return ApiResults.Failure("Please enter a valid e-mail address.");
                }
                account.PendingEmailAddress = emailAddress;
                account.VerificationToken = ServerState.NewToken();
                SendVerificationLink(mailOutput, emailAddress, account.VerificationToken, false);
                return ApiResults.Success("Please check your new e-mail address for a link to confirm the change.");
            }
            return ApiResults.Failure("Nothing to change was specified.");
        }

        private static IResult VerifyEmailAddress(ServerState state, EmailAddressVerificationRequest request)
        {
            lock (state.Lock)
            {
                var account = state.Accounts.Values.FirstOrDefault(a => request?.VerificationToken != null && a.VerificationToken == request.VerificationToken
                    && string.Equals(request.IsNewUser ? a.EmailAddress : a.PendingEmailAddress, request.EmailAddress?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (account == null)
                {
                    return ApiResults.Failure("This verification link is not valid or has already been used.");
                }
                if (!request.IsNewUser)
                {
                    account.EmailAddress = account.PendingEmailAddress;
                    account.PendingEmailAddress = null;
                }
                account.EmailAddressConfirmed = true;
                account.VerificationToken = null;
                var session = state.CreateSession(account.UserID);
                var reauthenticationToken = state.CreateReauthenticationToken(account.UserID);
                state.Save();
                return ApiResults.Success(state.ToUserSession(session, reauthenticationToken), "Your e-mail address has been verified.");
            }
        }

        private static void SendVerificationLink(TextWriter mailOutput, string emailAddress, string token, bool isNewUser)
        {
            var link = $"{LINK_URL_PREFIX}/VerifyEmail?{Constants.QueryString.EMAIL_ADDRESS}={HttpUtility.UrlEncode(emailAddress)}"
                + $"&{Constants.QueryString.VERIFICATION_TOKEN}={token}&{Constants.QueryString.IS_NEW_USER}={isNewUser.ToString().ToLowerInvariant()}";
            SendMail(mailOutput, emailAddress, "Please verify your e-mail address", link);
        }

        #endregion

        #region Sessions

        /// <summary>
        /// Signs in with e-mail and password, or exchanges a reauthentication token (with or without
        /// the old session token in the path) for a new session.
        /// </summary>
        private static IResult SignIn(ServerState state, string oldToken, SessionRequest request)
        {
            if (request?.Provider != null)
            {
                return ApiResults.Failure($"Signing in with {request.Provider} is not available. Please sign in with your e-mail address.");
            }

            lock (state.Lock)
            {
                string userID;
                string reauthenticationToken;
                if (request?.ReauthenticationToken != null)
                {
                    if (!state.ReauthenticationTokens.TryGetValue(request.ReauthenticationToken, out var record) || record.Expires <= DateTimeOffset.UtcNow || !state.Accounts.ContainsKey(record.UserID))
                    {
                        return ApiResults.Failure("The reauthentication token was not valid or has expired. Please sign in again.");
                    }
                    userID = record.UserID;
                    reauthenticationToken = record.Token;
                    if (oldToken != null && state.Sessions.TryGetValue(oldToken, out var old) && old.UserID == userID)
                    {
                        state.Sessions.Remove(oldToken);
                    }
                }
                else
                {
                    var account = state.FindAccountByEmailAddress(request?.Username);
                    if (account == null || !account.PasswordMatches(request.Password))
                    {
                        return ApiResults.Failure(WRONG_CREDENTIALS_MESSAGE);
                    }
                    if (!account.EmailAddressConfirmed)
                    {
                        return ApiResults.Failure("Please verify your e-mail address with the link we sent you before signing in.");
                    }
                    userID = account.UserID;
                    reauthenticationToken = state.CreateReauthenticationToken(userID);
                }

                var session = state.CreateSession(userID);
                state.Save();
                return ApiResults.Success(state.ToUserSession(session, reauthenticationToken), "You have been signed in.");
            }
        }

        #endregion
    }
}
