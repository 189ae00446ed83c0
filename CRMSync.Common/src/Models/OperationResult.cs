using System;

namespace CRMSync.Common.Models
{
    /// <summary>
    /// Server answer to one mutation: the id it was sent with, the entity name and the outcome.
    /// </summary>
    public class OperationResult : SimpleResult
    {
        public object Id { get; set; }

        public string EntityName { get; set; }
    }

    /// <summary>
    /// Answer to an insert: also the synchronization key and version the server gave the row.
    /// </summary>
    public class CreateOperationResult : OperationResult
    {
        public Guid? SynchronizationKey { get; set; }

        public int? Version { get; set; }
    }
}
