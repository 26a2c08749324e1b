using System;

namespace MELRATOR.Exceptions
{
    /// <summary>
    /// Raised by WebApi when a call fails or its answer cannot be read; the message names the
    /// endpoint, the status code and the content.
    /// </summary>
    public class WebApiException : Exception
    {
        public WebApiException(string message) : base(message)
        {
        }
    }
}
