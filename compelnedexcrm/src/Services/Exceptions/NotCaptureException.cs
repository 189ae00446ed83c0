/*
 * Defines an exception type with the three usual constructors: no arguments, a message, or a
 * message with an inner exception.
 */
using System;

namespace com.pelnedex.crm.Services.Exceptions
{
    class NotCaptureException : Exception
    {
        public NotCaptureException()
        {

        }

        public NotCaptureException(string message) : base(message)
        {

        }
        public NotCaptureException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
