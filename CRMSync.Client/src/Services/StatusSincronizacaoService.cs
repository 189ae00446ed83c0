/*
 * Reads and writes the ControleSincronizacao rows, one per table, which hold LastSync and
 * LastDelete times and a LocalSynced flag. UpdateLastDelete and
 * GetOrNewControlesSincronizacaoWithCommit lowercase table names, while MarkToSync uses them as
 * given. Only UpdateLastDelete calls Save, and GetOrNewControlesSincronizacaoWithCommit wraps its
 * insert in its own transaction. The other writes go straight to the repository without either.
 * Dispose releases only the GraphQL controle it was given.
 */
using GraphQL.Common.Request;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.entidades;
using Newtonsoft.Json;
using CRMSync.Client.GraphQL;
using CRMSync.Common.Repository;
using CRMSync.Common.Reflections;
using CRMSync.Common.Database;
using Microsoft.EntityFrameworkCore;

namespace CRMSync.Client.Services
{
    public class StatusSincronizacaoService : IDisposable
    {
        public StatusSincronizacaoService(
            ISimpleRepository<ControleSincronizacao> controleRepository,
            ISimpleRepository<DCDbId> dbIdRepository,
            IGraphQLControle graphQLControle,
            IDatabaseTransaction transaction,
            ILogger<StatusSincronizacaoService> logger
        )
        {
            this.controleRepository = controleRepository;
            this.dbIdRepository = dbIdRepository;
            this.graphQLControle = graphQLControle;
            this.logger = logger;
            this.transaction = transaction;
        }

        /// <summary>
        /// Maps each control row's TableName to its LastSync across every row in the repository;
        /// ToDictionary throws if two rows share a name.
        /// </summary>
        public Dictionary<string, DateTime?> GetLastSync(Type entityType)
        {
            var tableName = entityType.GetTableName();
            return controleRepository.GetAll().ToDictionary((x) => x.TableName, (x) => x.LastSync);
        }

        /// <summary>
        /// Same map as GetLastSync, but holding LastDelete values.
        /// </summary>
        public Dictionary<string, DateTime?> GetLastDelete(Type entityType)
        {
            var tableName = entityType.GetTableName();
            return controleRepository.GetAll().ToDictionary((x) => x.TableName, (x) => x.LastDelete);
        }

        /// <summary>
        /// Returns rows whose LocalSynced is false, which is the state MarkToSync leaves a table
        /// in.
        /// </summary>
        public IEnumerable<ControleSincronizacao> GetControlesEnviar()
        {
            return controleRepository.Get((c) => c.LocalSynced == false);
        }

        public void UpdateControle(ControleSincronizacao controle)
        {
            controleRepository.UpdateNoResult(controle);
        }

        public void InsertControle(ControleSincronizacao controle)
        {
            controleRepository.InsertNoResult(controle);
        }

        public void UpdateLastDelete(Type entityType, DateTime lastDelete)
        {
            var tableName = entityType.GetTableName();
            UpdateLastDelete(tableName, lastDelete);
        }

        public void UpdateLastDelete(string tableName, DateTime lastDelete)
        {
            // The lookup uses the lowercased name, so "Cliente" and "cliente" share one row.
            var controle = controleRepository.GetById(tableName.ToLower());
            if (controle != null)
            {
                controle.LastDelete = lastDelete;
                controleRepository.UpdateNoResult(controle);
            }
            else
            {
                // A new row starts with LastSync at DateTime.MinValue and LocalSynced true, so
                // GetControlesEnviar does not return it. Save then runs in both branches.
                controle = new ControleSincronizacao()
                {
                    LastSync = DateTime.MinValue,
                    LastDelete = lastDelete,
                    TableName = tableName.ToLower(),
                    LocalSynced = true
                };
                controleRepository.InsertNoResult(controle);
            }
            controleRepository.Save();
        }


        public ControleSincronizacao GetOrNewControlesSincronizacaoWithCommit(IEnumerable<ControleSincronizacao> controlesSincronizacao,
            DCTableName dcTableName)
        {
            string tableName = dcTableName.TableName.ToLower();
            // Matches without regard to case by lowercasing both sides; for example, a row named
            // "Pedido" matches a dcTableName of "PEDIDO". A row with a null TableName would throw
            // here.
            var c = controlesSincronizacao.FirstOrDefault((e) => e.TableName.ToLower().Equals(tableName)); ;

            if (c == null)
            {
                // The insert commits in its own transaction, and on failure it is rolled back and
                // the exception rethrown. The new row is returned but not added to
                // controlesSincronizacao, so a later search of that same collection will not find
                // it.
                try
                {
                    c = new ControleSincronizacao()
                    {
                        TableName = tableName,
                        LocalSynced = true,
                    };
                    transaction.Begin();
                    InsertControle(c);
                    transaction.Commit();

                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }
            }
            return c;
        }

        /// <summary>
        /// Marca uma tabela como pendente para sincronização
        /// </summary>
        /// <param name="tableName"></param>
        public void MarkToSync(string tableName)
        {
            // The name is used exactly as given, and no Save is called here. LocalTimestamp takes
            // local time from DateTime.Now.
            var table = controleRepository.GetById(tableName);
            if (table == null)
            {
                table = new ControleSincronizacao() { TableName = tableName, LocalSynced = false, LocalTimestamp = DateTime.Now };
                controleRepository.InsertNoResult(table);
            }
            else
            {
                table.LocalSynced = false;
                table.LocalTimestamp = DateTime.Now;
                controleRepository.UpdateNoResult(table);
            }
        }

        public void Dispose()
        {
            // Only graphQLControle is disposed; the repositories and the transaction are not
            // touched here.
            if (graphQLControle != null)
                graphQLControle.Dispose();
        }

        private readonly IGraphQLControle graphQLControle;
        private readonly IDatabaseTransaction transaction;
        private readonly ILogger<StatusSincronizacaoService> logger;
        private readonly ISimpleRepository<ControleSincronizacao> controleRepository;
        private readonly ISimpleRepository<DCDbId> dbIdRepository;
    }
}
