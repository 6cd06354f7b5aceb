/*
 * Carries the username, email address, password and expiry a reauthentication token is built from;
 * the constructor fixes version 1 and an expiry 180 days ahead.
 */
using System;

namespace QuaviLio.Auth
{
    /// <summary>
    /// The data object used to produce reauthentication tokens.
    /// </summary>
    public class AuthProviderReauthenticationData
    {
        public string Username { get; set; }

        public string EmailAddress { get; set; }

        public string Password { get; set; }

        public DateTimeOffset WhenExpires { get; set; }

        public int Version { get; set; }

        public AuthProviderReauthenticationData(string username, string emailAddress, string password)
        {
            Username = username;
            EmailAddress = emailAddress;
            Password = password;
            // Expiry is read from the local clock at construction, so one built at noon today
            // lapses at noon 180 days later.
            WhenExpires = DateTimeOffset.Now.Add(TimeSpan.FromDays(180));
            Version = 1;
        }
    }
}
