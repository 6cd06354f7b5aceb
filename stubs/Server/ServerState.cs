// Stand-in for the app's web API server: what it keeps per account (accounts, sessions, client
// logs, discussion comments), held in memory and written to one JSON file after each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using QuaviLio.Auth;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.StandInServer
{
    public class Account
    {
        public string UserID { get; set; }
        public string EmailAddress { get; set; }
        public string GivenName { get; set; }
        public string Surname { get; set; }
        public string PasswordHash { get; set; }
        public string PasswordSalt { get; set; }
        public bool EmailAddressConfirmed { get; set; }
        /// <summary>The token of the last verification mail; null once used.</summary>
        public string VerificationToken { get; set; }
        /// <summary>A new address waiting for its verification link.</summary>
        public string PendingEmailAddress { get; set; }
        public List<string> Groups { get; set; } = new List<string>();
        public DateTimeOffset WhenCreated { get; set; }
        public string Source { get; set; }
        public string PlanName { get; set; }
        public DateTimeOffset SubscriptionActiveUntil { get; set; }

        public void SetPassword(string password)
        {
            this.PasswordSalt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
            this.PasswordHash = HashPassword(password, this.PasswordSalt);
        }

        public bool PasswordMatches(string password)
        {
            return password != null && this.PasswordHash != null
                && CryptographicOperations.FixedTimeEquals(Convert.FromBase64String(this.PasswordHash), Convert.FromBase64String(HashPassword(password, this.PasswordSalt)));
        }

        public AuthProviderUser ToAuthProviderUser()
        {
            return new AuthProviderUser
            {
                ExternalUserID = this.UserID,
                EmailAddress = this.EmailAddress,
                EmailAddressConfirmed = this.EmailAddressConfirmed,
                GivenName = this.GivenName,
                Surname = this.Surname,
                IsEnabled = true,
                WhenCreated = this.WhenCreated,
                Groups = this.Groups.ToList(),
                CustomProperties = new Dictionary<string, object>(),
                ExternalLogins = new List<AuthProviderUserExternalLogin>()
            };
        }

        private static string HashPassword(string password, string salt)
        {
            return Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromBase64String(salt), 100_000, HashAlgorithmName.SHA256, 32));
        }
    }

    public class SessionRecord
    {
        public string Token { get; set; }
        public string UserID { get; set; }
        public DateTimeOffset Expires { get; set; }
    }

    public class DiscussionComment
    {
        public string UserID { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public DateTimeOffset WhenPosted { get; set; }
    }

    public class ServerState
    {
        #region Constants

        private static readonly TimeSpan SESSION_LIFETIME = TimeSpan.FromDays(14);
        private static readonly TimeSpan REAUTHENTICATION_TOKEN_LIFETIME = TimeSpan.FromDays(180);

        #endregion

        #region Stored data

        public Dictionary<string, Account> Accounts { get; set; } = new Dictionary<string, Account>();
        public Dictionary<string, SessionRecord> Sessions { get; set; } = new Dictionary<string, SessionRecord>();
        public Dictionary<string, SessionRecord> ReauthenticationTokens { get; set; } = new Dictionary<string, SessionRecord>();
        public Dictionary<string, List<string>> ClientLogs { get; set; } = new Dictionary<string, List<string>>();
        public Dictionary<string, List<DiscussionComment>> DiscussionComments { get; set; } = new Dictionary<string, List<DiscussionComment>>();
        /// <summary>The sync change log and each user's synchronized records (SyncEndpoints).</summary>
        public List<AcceptedChange> SyncChanges { get; set; } = new List<AcceptedChange>();
        public Dictionary<string, List<SyncRecord>> SyncRecords { get; set; } = new Dictionary<string, List<SyncRecord>>();

        #endregion

        private string fileName;

        /// <summary>Held while reading or changing anything above.</summary>
        [JsonIgnore]
        public object Lock { get; } = new object();

        public static ServerState Load(string fileName)
        {
            var state = File.Exists(fileName) ? JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(fileName)) : new ServerState();
            state.fileName = fileName;
            return state;
        }

        /// <summary>Writes the whole state; callers hold Lock.</summary>
        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(this.fileName)));
            var temporaryFileName = this.fileName + ".tmp";
            File.WriteAllText(temporaryFileName, JsonConvert.SerializeObject(this, Formatting.Indented));
            File.Move(temporaryFileName, this.fileName, true);
        }

        public Account FindAccountByEmailAddress(string emailAddress)
        {
            return this.Accounts.Values.FirstOrDefault(a => string.Equals(a.EmailAddress, emailAddress?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The live session of a token, or null when unknown or expired.</summary>
        public SessionRecord FindSession(string token)
        {
            if (token == null || !this.Sessions.TryGetValue(token, out var session) || session.Expires <= DateTimeOffset.UtcNow)
            {
                return null;
            }
            return session;
        }

        public SessionRecord CreateSession(string userID)
        {
            var session = new SessionRecord { Token = NewToken(), UserID = userID, Expires = DateTimeOffset.UtcNow.Add(SESSION_LIFETIME) };
            this.Sessions[session.Token] = session;
            return session;
        }

        public string CreateReauthenticationToken(string userID)
        {
            var record = new SessionRecord { Token = NewToken(), UserID = userID, Expires = DateTimeOffset.UtcNow.Add(REAUTHENTICATION_TOKEN_LIFETIME) };
            this.ReauthenticationTokens[record.Token] = record;
            return record.Token;
        }

        /// <summary>The session as the app sees it: account data, groups and plan.</summary>
        public UserSession ToUserSession(SessionRecord session, string reauthenticationToken)
        {
            var account = this.Accounts[session.UserID];
            return new UserSession
            {
                Token = session.Token,
                ReauthenticationToken = reauthenticationToken,
                UserID = account.UserID,
                FirstName = account.GivenName,
                LastName = account.Surname,
                EmailAddress = account.EmailAddress,
                Groups = account.Groups.ToList(),
                Expires = session.Expires,
                PlanName = account.PlanName,
                SubscriptionActiveUntil = account.SubscriptionActiveUntil
            };
        }

        /// <summary>Removes an account with everything kept for it.</summary>
        public void DeleteAccount(string userID)
        {
            this.Accounts.Remove(userID);
            foreach (var token in this.Sessions.Values.Where(s => s.UserID == userID).Select(s => s.Token).ToList())
            {
                this.Sessions.Remove(token);
            }
            foreach (var token in this.ReauthenticationTokens.Values.Where(s => s.UserID == userID).Select(s => s.Token).ToList())
            {
                this.ReauthenticationTokens.Remove(token);
            }
            this.ClientLogs.Remove(userID);
            this.SyncChanges.RemoveAll(c => c.Change.UserID == userID);
            this.SyncRecords.Remove(userID);
        }

        public static string NewToken()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        }
    }
}
