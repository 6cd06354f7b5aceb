/*
 * A result envelope with a success flag, a message and an exception; the generic subclass adds a
 * typed Result payload.
 */
using System;

namespace QuaviLio.Meltetec.Common.Api.Models
{
    public class WebApiResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }

    public class WebApiResult<T> : WebApiResult
    {
        public T Result { get; set; }
    }
}
