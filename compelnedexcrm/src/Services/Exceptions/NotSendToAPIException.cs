/*
 * Defines an exception that carries two public flags; only the flag constructor sets them, and the
 * message constructors leave both false.
 */
using System;

namespace com.pelnedex.crm.Services.Exceptions
{
    class NotSendToAPIException : Exception
    {
        public bool NoInternetConnection = false;
        public bool NoConfiguration = false;

        /// <summary>
        /// Called with no arguments, both flags stay false and no message is passed to the base.
        /// </summary>
        public NotSendToAPIException(bool noInternetConnection = false, bool noConfiguration = false)
        {
            NoInternetConnection = noInternetConnection;
            NoConfiguration = noConfiguration;
        }

        public NotSendToAPIException(string message) : base(message)
        {

        }
        public NotSendToAPIException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
