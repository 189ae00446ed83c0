/*
 * Defines an exception that adds no members, passing its message and optional inner cause to
 * Exception.
 */
using System;

namespace CRMSync.Common.Exceptions
{
    public class GraphQLExecutionException : Exception
    {
        public GraphQLExecutionException(string message) : base(message) { }
        public GraphQLExecutionException(string message, Exception innerException) : base(message, innerException) { }
    }
}
