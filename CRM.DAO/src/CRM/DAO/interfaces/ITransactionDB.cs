using System;
using System.Collections.Generic;

namespace CRM.DAO.interfaces
{
    /// <summary>
    /// Disposable. Start with BeginTransaction, then end with Commit or Rollback.
    /// </summary>
    public interface ITransactionDB : IDisposable
    {
        List<string> HashSequencesPG { get; set; }
        bool InTransaction { get; set; }
        int? PRAGMAForeignKeys { get; set; }
        void BeginTransaction();
        void Commit();
        void Rollback();
    }
}
