/*
 * Sync run details: entity types in a set order, and whether the database is new.
 */
using System;
using System.Collections.Generic;

namespace CRMSync.Client.Models
{
    public class SyncExecutionData
    {
        public IEnumerable<Type> SortedTableList { get; set; }
        public bool IsNewDatabase { get; set; }
    }
}
