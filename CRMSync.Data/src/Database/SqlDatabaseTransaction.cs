using System.Data;
using CRMSync.Common.Database;
using CRMSync.Common.Database.Native;

namespace CRMSync.Data.Database
{
    /// <summary>
    /// The transaction of the shared SQL context: nested Begin calls join the open transaction.
    /// </summary>
    public class SqlDatabaseTransaction : IDatabaseTransaction
    {
        private readonly ISqlContext sqlContext;

        public SqlDatabaseTransaction(ISqlContext sqlContext)
        {
            this.sqlContext = sqlContext;
        }

        public void Begin()
        {
            sqlContext.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public void Commit()
        {
            sqlContext.CommitTransaction();
        }

        public void Rollback()
        {
            sqlContext.RollbackTransaction();
        }
    }
}
