/*
 * Keeps one shared SQLite connection open on the database path held by MobileContext, and reopens
 * it when the path changes or the handle is gone. The locked synchronous connection is taken from
 * a cached SQLiteAsyncConnection, so the two statics point at the same database and are reset
 * together. CloseConnection closes both, and the next property read reopens them.
 */
using SQLite;
using System;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public class MobileConnection
    {
        public static SQLiteConnectionWithLock _connection;
        private static SQLiteAsyncConnection _connectionSync;

        /// <summary>
        ///     Esta será a conexão única para toda a aplicação
        /// </summary>
        public static SQLiteConnectionWithLock connection
        {
            get
            {
                try
                {
                    // A changed databasePath also forces a reopen, so switching database files
                    // only requires updating MobileContext before the next read.
                    if (_connection == null
                        || _connection.DatabasePath != MobileContext.Instance.databasePath
                        || _connection.Handle == null)
                    {
                        // Wait blocks until the async wrapper has closed, so the old file is
                        // released before a new connection is opened.
                        _connectionSync?.CloseAsync().Wait();
                        _connection?.Close();

                        _connectionSync = null;
                        _connection = criaConexao();
                    }

                    return _connection;
                }
                catch (Exception)
                {
                    // If the check or the reopen fails, a fresh connection is built anyway; the
                    // result can still be null when no database path is set.
                    if (_connection != null)
                        _connection.Close();
                    _connection = criaConexao();
                    return _connection;
                }
            }
        }

        public static SQLiteConnectionWithLock criaConexao()
        {
            var cx = connectionSync?.GetConnection();

            // A null handle means the cached wrapper is stale, so it is dropped and the getter
            // builds a new one once.
            if (cx?.Handle == null)
            {
                _connectionSync = null;

                cx = connectionSync?.GetConnection();
            }

            return cx;

        }

        public static void CloseConnection()
        {
            if (_connectionSync != null)
            {
                _connectionSync.GetConnection().Close();
                _connectionSync.GetConnection().Dispose();

                // Clears the sqlite-net connection pool so a later GetConnection opens a new
                // connection instead of returning the closed one.
                SQLiteAsyncConnection.ResetPool();
                _connectionSync = null;
            }

            if (_connection?.Handle != null)
            {
                // An open transaction is rolled back before closing, so its uncommitted changes
                // are discarded.
                if (_connection.IsInTransaction)
                    _connection.Rollback();

                _connection.Close();
                _connection.Dispose();
                _connection = null;
            }

        }

        public static SQLiteAsyncConnection connectionSync
        {
            get
            {
                if (_connectionSync == null || _connectionSync.GetConnection().Handle == null)
                {
                    _connectionSync = criaConexaoSync();
                }

                return _connectionSync;
            }
        }

        private static SQLiteAsyncConnection criaConexaoSync()
        {
            // Without a path no connection is built and callers receive null; otherwise FullMutex
            // serialises access across threads.
            if (MobileContext.Instance?.databasePath == null)
                return null;

            // Create: a new base switches to databaseNew.db / databaseNewTemp.db before they exist
            // (DCSincronizacao.connectDataBaseNew updates the schema of the file it opens).
            return new SQLiteAsyncConnection(MobileContext.Instance.databasePath,
                SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, false);
        }

    }
}
