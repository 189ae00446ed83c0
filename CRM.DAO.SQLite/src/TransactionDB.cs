using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.log;
using SQLite;
using System;
using System.Collections.Generic;

namespace CRM.DAO.SQLite
{
    public class TransactionDB : ITransactionDB, IDisposable
    {
        internal SQLiteConnection ConnectionSQLite { get; private set; }

        public bool InTransaction { get; set; }

        public string IDTransaction { get; set; }

        public int? PRAGMAForeignKeys { get; set; }

        public List<string> HashSequencesPG { get => throw new NotImplementedException("Inválido para SQLite"); set => throw new NotImplementedException("Inválido para SQLite"); }

        ~TransactionDB()
        {
            Dispose();
        }

        public void BeginTransaction()
        {
            ConnectionSQLite = ConnectionFactory.Instance.SQLiteConnection;

            if(PRAGMAForeignKeys != null)
                ConnectionSQLite.Execute($"PRAGMA foreign_keys = {PRAGMAForeignKeys}");

            ConnectionSQLite.BeginTransaction();

            InTransaction = true;
            IDTransaction = Guid.NewGuid().ToString().TruncateDC(5);
        }

        public void Commit()
        {
            LogController.SalvarListaDeLogs(this);

            ConnectionSQLite.Commit();

            InTransaction = false;
        }

        public void Rollback()
        {
            // The null-conditional lets Rollback run even when BeginTransaction never obtained a
            // connection.
            ConnectionSQLite?.Rollback();

            InTransaction = false;

            LogController.LimparListaDeLogs();
            new CacheDAO(this).EmptyAll();
        }

        public void Dispose()
        {
            ConnectionSQLite?.Close();
            ConnectionSQLite?.Dispose();
            // Clearing the reference makes a second Dispose, such as from the finalizer, do
            // nothing.
            ConnectionSQLite = null;
        }
    }
}
