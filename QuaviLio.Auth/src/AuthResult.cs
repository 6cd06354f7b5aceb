/*
 * Reports the outcome of an auth operation: its kind, whether it succeeded, a message, the
 * affected user and any exception.
 */
using System;

namespace QuaviLio.Auth
{
    public enum AuthResultType
    {
        /// <summary>
        /// Zero is the default, so an unset ResultType reads as NotSpecified.
        /// </summary>
        NotSpecified = 0,
        Created,
        Retrieved,
        Updated,
        Deleted,
        Other
    }

    public class AuthResult
    {
        public AuthResultType ResultType { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }

        public AuthProviderUser User { get; set; }
        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Adds a typed payload for operations that return more than a user.
    /// </summary>
    public class AuthResult<T> : AuthResult
    {
        public T Data { get; set; }
    }
}
