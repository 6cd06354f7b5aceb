/*
 * Exception type whose only constructor takes a message and wraps an inner exception.
 */
using System;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public class UserFriendlyException : Exception
    {
        public UserFriendlyException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
