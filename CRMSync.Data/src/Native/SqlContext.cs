/*
 * Wraps one lazily opened database connection and an optional current transaction, and runs raw
 * commands, mapped queries and embedded migration scripts through them. Every public entry point
 * first goes through Open, which creates the connection from the injected factory and turns SQLite
 * foreign key enforcement off whenever the connection is opened. Non-query commands take the write
 * side of a reader-writer lock and queries take the read side, so reads may overlap while a write
 * runs alone. Commands created while a transaction is held join it until CommitTransaction or
 * RollbackTransaction clears it. Migrate compares the history table with resources in a separately
 * loaded assembly and runs each missing script in its own transaction.
 */
using CRMSync.Common.Database.Native;
using CRMSync.Common.Reflections;
using CRMSync.Common.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace CRMSync.Data.Native
{
    public class SqlContext : ISqlContext, IDisposable
    {
        /// <summary>
        /// Only public instance properties of an entity are considered as parameter sources.
        /// </summary>
        private static readonly BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
        /// <summary>
        /// At most one transaction is held at a time; BeginTransaction reuses it and CreateCommand
        /// attaches it to every new command.
        /// </summary>
        protected IDbTransaction Transaction;
        protected IDbConnection Connection;
        protected readonly Func<IDbConnection> CreateConnection;

        private readonly ILogger<SqlContext> logger;

        /// <summary>
        /// ExecuteSqlCommand and ListExecutedMigrations take the write lock, and SqlQuery takes the
        /// read lock.
        /// </summary>
        private ReaderWriterLockSlim locker = new ReaderWriterLockSlim();

        public SqlContext(Func<IDbConnection> createConnection, ILogger<SqlContext> logger)
        {
            this.CreateConnection = createConnection;
            this.logger = logger;
        }

        private IDbConnection Open()
        {
            // abre conexões caso não exista e settar transação atual
            if (Connection == null)
            {
                Connection = CreateConnection();
                PrepareConnection(); //prepara a conexão
            }

            if (Connection.State == ConnectionState.Closed)
            {
                Connection.Open();
                PrepareConnection(); //prepara a conexão
            }

            return Connection;
        }

        private void PrepareConnection()
        {
            // Null mappings with a null entity bind no parameters; the mappings are only read when
            // an entity is given.
            ExecuteSqlCommand("PRAGMA foreign_keys=OFF;", null, null);
        }

        public virtual IDbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            this.Open();

            // An existing transaction is returned as is, and the isolation level passed in a later
            // call is then ignored.
            return Transaction ?? (Transaction = Connection.BeginTransaction(isolationLevel));
        }

        public virtual void CommitTransaction()
        {
            if (Transaction != null)
                Transaction.Commit();

            // The field is cleared even when there was nothing to commit, so the next
            // BeginTransaction always starts a fresh transaction.
            Transaction = null;
        }

        public virtual void RollbackTransaction()
        {
            if (Transaction != null)
                Transaction.Rollback();

            Transaction = null;
        }

        public virtual int ExecuteSqlCommand(string sql)
        {
            this.Open();

            try
            {
                locker.EnterWriteLock();
                using (var command = CreateCommand(sql))
                    return command.ExecuteNonQuery();
            }finally
            {
                locker.ExitWriteLock();
            }
        }

        public virtual int ExecuteSqlCommand(string sql, IDictionary<string, string> mappings, object entity = null)
        {

            IDictionary<string, object> parameters = null;

            if (entity != null)
            {
                // Only properties whose names appear among the mapping values are bound, so an
                // entity's unmapped properties never become parameters; each one is later named
                // "@" plus the property name.
                var objectTypeProperties = entity.GetType().GetProperties(flags);

                parameters = new Dictionary<string, object>(objectTypeProperties.Length);

                foreach (PropertyInfo propertyInfo in objectTypeProperties)
                {
                    if (mappings.Values.Any(v => v.Equals(propertyInfo.Name)))
                    {
                        var value = propertyInfo.GetValue(entity);
                        parameters.Add(propertyInfo.Name, value);
                    }
                }
            }
            else
            {
                parameters = new Dictionary<string, object>();
            }
            this.Open();

            try
            {
                 locker.EnterWriteLock();
                using (var command = CreateCommand(sql, parameters))
                    return command.ExecuteNonQuery();
               
            }finally
            {
                locker.ExitWriteLock();
            }

            
        }

        public virtual IEnumerable<T> SqlQuery<T>(string sql, IDictionary<string, string> mappings) where T : class, new()
        {
            return SqlQuery<T>(sql, mappings, null);
        }

        public IEnumerable<T> SqlQuery<T>(string sql, IDictionary<string, string> mappings, IDictionary<string, object> parameters) where T : class
        {
            // The whole result is gathered into this list before the read lock is released, so
            // callers enumerate it without holding the lock.
            var ret = new List<T>();
            this.Open();

            try
            {
                locker.EnterReadLock();
                using (var command = CreateCommand(sql, parameters))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader != null && reader.Read())
                        {
                            // Each row becomes a new T, filled through the given mappings.
                            T obj = reader.ReadToObject<T>(mappings);
                            ret.Add(obj);
                        }
                        return ret;
                    }
                }
               
            }finally
            {
                locker.ExitReadLock();
            }
        }

        protected virtual IDbCommand CreateCommand(string commandText, IDictionary<string, object> parameters = null)
        {
            // The connection field is used directly, so every caller must have called Open first.
            var command = Connection.CreateCommand();
            if (Transaction != null)
                command.Transaction = Transaction;

            if (string.IsNullOrEmpty(commandText))
                throw new ArgumentNullException("commandText");

            command.CommandText = commandText;

            if (parameters != null && parameters.Any())
            {
                foreach (var parameter in parameters)
                {

                    // Each value goes through SQLValueConverter, so enums are bound as integers
                    // and Guids as strings, which is the form GetValue reads back.
                    var sqlValue = SQLValueConverter.GetSQLValue(parameter.Value);
                    command.AddParameter("@" + parameter.Key, sqlValue);
                }
            }

            return command;
        }

        /// <summary>
        /// Verifica se existem migrações pendentes
        /// </summary>
        /// <returns></returns>
        public bool IsMigrationPending()
        {
            bool result = false;

            List<string> listExecutedMigrations = ListExecutedMigrations();

            // Migration scripts are embedded resources of the assembly loaded by this name.
            string[] resources = ReflectionUtils.GetResourcesInAssembly(ReflectionUtils.LoadAssembly("MigrationsScripts"));

            foreach (string resource in resources)
            {
                string[] splitedResource = resource.ToUpper().Split('.');
                // The migration name is the third dot-separated segment of the upper-cased
                // resource name; for example, "A.B.INIT.SQL" gives "INIT". Upper-casing matches
                // the upper-cased ids from the history table.
                string fileName = splitedResource[2];

                if (listExecutedMigrations.Contains(fileName) == false)
                {
                    result = true;
                    // The first script with no history entry is enough to answer true.
                    break;
                }
            }

            return result;
        }

        public List<string> ListExecutedMigrations()
        {
            List<string> result = new List<string>();
            this.Open();
            try
            {
                locker.EnterWriteLock(); 
            using (IDbCommand command = Connection.CreateCommand())
                {
                    // Applied migration ids come from the history table that Entity Framework Core
                    // migrations maintain.
                    command.CommandText = "select MigrationId from __EFMigrationsHistory";
                    using (IDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            string migrationId = (string)dr["MigrationId"];
                            result.Add(migrationId.ToUpper());
                        }
                    }
                }
            } catch (Exception ex)
            {
                // A missing history table means nothing has been applied yet, so the empty list is
                // returned; any other error is rethrown.
                if (!ex.Message.Contains("no such table"))
                    throw ex;

            }

            finally
            {
                locker.ExitWriteLock();
            }

            return result;
        }

        /// <summary>
        /// Lista migrações pendentes
        /// </summary>
        /// <param name="listExecutedMigrations"></param>
        /// <returns></returns>
        private static List<string> ListPendingMigrations(List<string> listExecutedMigrations)
        {
            //carrega migrações
            string[] resources = ReflectionUtils.GetResourcesInAssembly(ReflectionUtils.LoadAssembly("MigrationsScripts"));

            List<string> pendingMigrations = new List<string>();

            foreach (string resource in resources)
            {
                string[] splitedResource = resource.ToUpper().Split('.');
                // Resources with fewer than three segments are skipped here, and Migrate never
                // sees them.
                if (splitedResource.Length >= 3)
                {
                    string fileName = splitedResource[2];

                    if (listExecutedMigrations.Contains(fileName) == false)
                    {
                        // The full resource name is kept so that Migrate can load the script's
                        // content.
                        pendingMigrations.Add(resource);
                    }
                }
            }

            return pendingMigrations;
        }

        public void Migrate(Action<string, int> PassoExterno = null, Action<string> PassoInterno = null)
        {
            //lista de migrations rodadas
            List<string> listExecutedMigrations = ListExecutedMigrations();

            //lista de migrations a ser rodadas
            List<string> listPendingMigrations = ListPendingMigrations(listExecutedMigrations);

            if (listPendingMigrations.Count > 0)
            {
                // The first callback receives the pending count before any script runs, and the
                // second is invoked once after each script is applied.
                PassoExterno?.Invoke("Atualizando o banco de dados...", listPendingMigrations.Count);

                //carrega o assembly dos scrips de migração
                Assembly assembly = ReflectionUtils.LoadAssembly("MigrationsScripts");
                foreach (string resource in listPendingMigrations)
                {
                    string[] splitedResource = resource.ToUpper().Split('.');
                    if (splitedResource.Length >= 3)
                    {
                        //monta o nome para registro
                        string fileName = splitedResource[2];
                        string sqls = ReflectionUtils.GetEmbeddedResourceContent(assembly, resource);
                        // A failing script throws out of this loop, so the scripts after it are
                        // not run.
                        this.ExecuteSQLs(fileName, sqls);

                        PassoInterno?.Invoke(null);
                    }
                    else
                    {
                        logger.LogWarning("Arquivo de migration inválido " + resource);
                    }
                }
            }
        }

        private void ExecuteSQLs(string migrationName, string sqls)
        {
            // The command is created from the connection field before BeginTransaction; Migrate
            // has already opened it through ListExecutedMigrations.
            using (IDbCommand command = Connection.CreateCommand())
            {
                // The whole script runs as one command text inside one transaction, and both
                // commit and rollback clear the stored transaction.
                IDbTransaction trans = BeginTransaction(IsolationLevel.ReadCommitted);
                command.Transaction = trans;
                try
                {
                    command.CommandText = sqls;
                    command.ExecuteNonQuery();
                    this.CommitTransaction();
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Erro ao aplicar migration " + migrationName + ".");
                    try
                    {
                        this.RollbackTransaction();
                    }
                    catch (Exception rollEx)
                    {
                        string msg = "Não foi possível desfazer alterações da migration " + migrationName + ".";
                        logger.LogError(ex, msg);
                        // If the rollback itself fails, the original migration error is wrapped in
                        // a new exception that carries the rollback message.
                        throw new Exception(msg, ex);
                    }
                    throw ex;
                }
            }
        }

        public void Dispose()
        {
            try
            {
                logger.LogInformation("Finalizando contexto de banco de dados");

                // Errors while releasing the transaction or connection, or while forcing a
                // collection, are logged rather than thrown.
                this.Dispose(true);

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Erro ao finalizar contexto de banco de daodos.");
            }
        }

        /// <summary>
        /// Disposes and drops the references to the connection and the transaction. Dispose then forces a
        /// collection so the dropped objects get finalized.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            Transaction?.Dispose();
            Connection?.Dispose();
            Connection = null;
            Transaction = null;
        }
    }
}
