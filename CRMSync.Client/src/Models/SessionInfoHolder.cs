/*
 * Session state; CustomGraphQLClient reads LogMessages to decide whether to log queries and
 * replies.
 */
using System;

namespace CRMSync.Client.Models
{
    public class SessionInfoHolder
    {
        public long SyncId { get; set; }
        public TimeSpan FilterTimeout { get; set; }
        public bool LogMessages { get; set; }

    }
}
