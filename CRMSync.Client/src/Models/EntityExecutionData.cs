/*
 * Per-entity sync record holding an optional last sync time and a record count.
 */
using System;

namespace CRMSync.Client.Models
{
    public class EntityExecutionData
    {
        public DateTime? LastSync { get; set; }
        public int TotalRecords { get; set; }
    }
}
