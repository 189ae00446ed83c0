/*
 * Keeps local sync-control records in step with a remote GraphQL service. It mirrors the
 * table-name list, tracks an id range, and marks the database-id row and session log state around
 * each sync session. IniciarSessao first ensures a DCDbId row through GetDbId, then asks the
 * server for a session id and stores it in the shared SessionInfoHolder. FinalizarSessao and
 * MarcarSincronizacaoComErro later read that same SyncId. Only SincTableNames runs inside the
 * injected transaction; the other methods call their repository's Save directly.
 */
using CRM.Entidades.entidades;
using CRMSync.Client.GraphQL;
using CRMSync.Client.Models;
using CRMSync.Common.Database;
using CRMSync.Common.Models;
using CRMSync.Common.Repository;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using System.Linq;

namespace CRMSync.Client.Services
{
    public class SincronizadorControles : IDisposable
    {
        private readonly IGraphQLControle graphQLControle;
        private readonly ILogger<SincronizadorControles> logger;
        private readonly IDatabaseTransaction transaction;
        private readonly ISimpleRepository<DCDbId> repositoryDCDBId;
        private readonly ISimpleRepository<DralaTra> repositoryDralaTra;
        private readonly ISimpleRepository<DCTableName> repositoryDCTablename;
        private readonly ISimpleRepository<DCLogstate> repositoryDCLogstate;
        /// <summary>
        /// Shared holder for the current SyncId: IniciarSessao sets it, and both finishing methods
        /// read it back.
        /// </summary>
        public readonly SessionInfoHolder sessionInfoHolder;
        /// <summary>
        /// May be null because the constructor defaults it; the log line uses null-conditional
        /// access, and the value goes to the server unchanged.
        /// </summary>
        private readonly HostInfo hostInfo;

        public SincronizadorControles(IGraphQLControle graphQLControle,
                                      ILogger<SincronizadorControles> logger,
                                      IDatabaseTransaction transaction,
                                      ISimpleRepository<DCDbId> repositoryDCDBId,
                                      ISimpleRepository<DralaTra> repositoryDralaTra,
                                      ISimpleRepository<DCTableName> repositoryDCTablename,
                                      ISimpleRepository<DCLogstate> repositoryDCLogstate,
                                      SessionInfoHolder sessionInfoHolder,
                                      HostInfo hostInfo = null)
        {
            this.graphQLControle = graphQLControle;
            this.logger = logger;
            this.transaction = transaction;
            this.repositoryDCDBId = repositoryDCDBId;
            this.repositoryDralaTra = repositoryDralaTra;
            this.repositoryDCTablename = repositoryDCTablename;
            this.repositoryDCLogstate = repositoryDCLogstate;
            this.sessionInfoHolder = sessionInfoHolder;
            this.hostInfo = hostInfo;
        }

        /// <summary>
        /// Mirrors the remote list by IdTable, all inside one transaction. For example, local {1,2}
        /// and remote {2,3} gives an insert of 3, an update of 2 and a delete of 1. Both loops use
        /// Any, so the work grows with local count times remote count.
        /// </summary>
        public async Task SincTableNames()
        {
            try
            {
                transaction.Begin();
                // Locais
                var existents = repositoryDCTablename.GetAll();

                // Remotos
                var data = await graphQLControle.GetTableNames();

                // Save
                foreach (var entity in data)
                {
                    // Rows match on IdTable alone; on a match, UpdateNoResult writes the remote
                    // entity over the local one.
                    var existent = existents.Any(e => e.IdTable == entity.IdTable);
                    if (!existent)
                    {
                        repositoryDCTablename.InsertNoResult(entity);
                    }
                    else
                    {
                        repositoryDCTablename.UpdateNoResult(entity);
                    }
                }

                // Delete
                foreach (var existent in existents)
                {
                    // Only rows read before the inserts are checked here, so rows just inserted
                    // are never candidates for deletion.
                    var existe = data.Any(e => e.IdTable == existent.IdTable);
                    if (!existe)
                    {
                        repositoryDCTablename.Delete(existent.IdTable);
                    }
                }

                // Pending repository changes are saved before the commit, so they fall inside the
                // transaction.
                repositoryDCTablename.Save();
                transaction.Commit();
            }
            catch
            {
                // Any failure, remote or local, undoes the whole mirror; the bare throw keeps the
                // original exception and stack for the caller.
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Both bounds are inclusive: with a range of 100–200, ids 100 and 200 pass and 201 fails.
        /// </summary>
        private bool ValidaFaixaSequencia(long nextId, long faixaInicio, long faixaFim)
        {
            if (nextId >= faixaInicio && nextId <= faixaFim)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reads the DralaTra row with id 1 and takes the first branch that fits. With no row, it
        /// inserts one from a fresh server range. If the current range is missing, it replaces it
        /// and clears the next range. If the next range is missing, it fetches one. Otherwise it
        /// fetches a new next range only when Sequencia has left the current range. Server values
        /// pass through Convert.ToInt32, which throws OverflowException outside the int range.
        /// </summary>
        public async Task SincFaixaId()
        {
            // Local
            DralaTra sequence = repositoryDralaTra.GetById(1L);

            if (sequence == null)
            {
                logger.LogInformation("Obtendo nova faixa de ids...");
                FaixaId faixaId = await graphQLControle.GetFaixaId();

                // Sequencia and Ultimasequencia both start at the range start; only this branch
                // sets Ultimasequencia.
                sequence = new DralaTra()
                {
                    Sequencia = Convert.ToInt32(faixaId.Inicio),
                    InicioAtual = Convert.ToInt32(faixaId.Inicio),
                    FinalAtual = Convert.ToInt32(faixaId.Fim),
                    Ultimasequencia = Convert.ToInt32(faixaId.Inicio),
                    SolicitaFaixa = false
                };
                repositoryDralaTra.InsertNoResult(sequence);
            }
            else if (sequence.InicioAtual == null || sequence.InicioAtual == 0)
            {
                logger.LogInformation("Obtendo nova faixa de ids...");
                FaixaId faixaId = await graphQLControle.GetFaixaId();

                sequence.Sequencia = Convert.ToInt32(faixaId.Inicio);
                sequence.InicioAtual = Convert.ToInt32(faixaId.Inicio);
                sequence.FinalAtual = Convert.ToInt32(faixaId.Fim);
                // Clearing the next range means the following call falls into the
                // missing-next-range branch and requests a fresh one.
                sequence.InicioProx = null;
                sequence.FinalProx = null;
                sequence.SolicitaFaixa = false;

                repositoryDralaTra.UpdateNoResult(sequence);
            }
            else if (sequence.InicioProx == null || sequence.FinalProx == null)
            {
                logger.LogInformation("Obtendo nova faixa de ids...");
                FaixaId faixaId = await graphQLControle.GetFaixaId();

                sequence.InicioProx = Convert.ToInt32(faixaId.Inicio);
                sequence.FinalProx = Convert.ToInt32(faixaId.Fim);
                sequence.SolicitaFaixa = false;
                repositoryDralaTra.UpdateNoResult(sequence);
            }
            else if (sequence.InicioProx == 0 || sequence.FinalProx == 0)
            {
                logger.LogInformation("Obtendo nova faixa de ids...");
                FaixaId faixaId = await graphQLControle.GetFaixaId();

                sequence.InicioProx = Convert.ToInt32(faixaId.Inicio);
                sequence.FinalProx = Convert.ToInt32(faixaId.Fim);
                sequence.SolicitaFaixa = false;
                repositoryDralaTra.UpdateNoResult(sequence);
            }
            else
            {
                long sequenciaAtual;
                long inicioAtual;
                long fimAtual;

                sequenciaAtual = Convert.ToInt64(sequence.Sequencia);
                inicioAtual = Convert.ToInt64(sequence.InicioAtual);
                fimAtual = Convert.ToInt64(sequence.FinalAtual);

                //Verificar se a sequencia Atual está dentro da faixa.
                if (ValidaFaixaSequencia(sequenciaAtual, inicioAtual, fimAtual))
                {
                    logger.LogInformation("Não é necessário obter nova faixa de ids...");
                }
                else
                {
                    logger.LogInformation("Obtendo nova faixa de ids...");
                    FaixaId faixaId = await graphQLControle.GetFaixaId();
                    sequence.InicioProx = Convert.ToInt32(faixaId.Inicio);
                    sequence.FinalProx = Convert.ToInt32(faixaId.Fim);
                    sequence.SolicitaFaixa = false;
                    repositoryDralaTra.UpdateNoResult(sequence);
                }
            }

            // Runs on every path, including the one where nothing changed.
            repositoryDralaTra.Save();
        }


        /// <summary>
        /// Order matters. The DbId row must exist and be marked started before the server session
        /// is requested. SyncId must be stored before the log state is fetched and inserted. The
        /// method returns the local DbId, not the session id.
        /// </summary>
        public async Task<long> IniciarSessao(int tipoSincronizacao)
        {
            DCDbId dbId = await GetDbId();

            logger.LogInformation($"Iniciando sessão para DBId: {dbId.DbId}...");
            logger.LogInformation("Dispositivo:  " + this.hostInfo?.Device?.Brand + " - " + this.hostInfo?.Device?.Model + " - VersionSdk " + this.hostInfo?.Device?.VersionSdk);
            var syncId = await graphQLControle.IniciarSessao(dbId.DbId, dbId.IdUsuario, this.hostInfo, tipoSincronizacao);

            sessionInfoHolder.SyncId = syncId;
            logger.LogInformation($"Sessão {syncId} iniciada com sucesso.");

            // local
            DCLogstate localLogState = await graphQLControle.GetLogState(syncId);
            // Inserts the server's log state as a new local row; FinalizarSessao later updates the
            // same session's row.
            repositoryDCLogstate.InsertNoResult(localLogState);
            return dbId.DbId;
        }

        /// <summary>
        /// SyncId is read first, then the local row is marked successful before the server is
        /// called. If the server call throws, the local row is still flagged finished.
        /// </summary>
        public async Task FinalizarSessao()
        {
            var sessionId = sessionInfoHolder.SyncId;
            MarcarSincronizacaoFinalizada(true);
            await graphQLControle.FinalizarSessao(new FinalizaSessaoInfo
            {
                SessionId = sessionId,
                Status = StatusSincronizacao.finalizado
            });
            // local
            var localLogState = await graphQLControle.GetLogState(sessionId);
            repositoryDCLogstate.UpdateNoResult(localLogState);
        }

        /// <summary>
        /// Marks the local row finished without an end time, then tells the server only when SyncId
        /// is positive, that is, once a session id has been set.
        /// </summary>
        public async Task MarcarSincronizacaoComErro()
        {
            MarcarSincronizacaoFinalizada(false);

            if (sessionInfoHolder.SyncId > 0)
            {
                // Marca a sessão no servidor como erro também
                await graphQLControle.FinalizarSessao(new FinalizaSessaoInfo
                {
                    SessionId = sessionInfoHolder.SyncId,
                    Status = StatusSincronizacao.erro
                });
            }
        }

        /// <summary>
        /// Returns the single DCDbId row, creating it from the server's DbId on first use. Either
        /// way, it marks a transmission as started: TransmisaoFinalizada is false and
        /// InicioUltimaTransmissao is now. It saves immediately, outside any transaction.
        /// </summary>
        private async Task<DCDbId> GetDbId()
        {
            DCDbId dcdbId = repositoryDCDBId.GetFirst();

            if (dcdbId == null)
            {
                logger.LogInformation("Obtendo novo DBId...");

                DbId dbId = await graphQLControle.GetDbId();
                dcdbId = new DCDbId()
                {
                    DbId = dbId.IdDatabase,
                    IdUsuario = dbId.IdUsuario,
                    InicioUltimaTransmissao = DateTime.Now,
                    TransmisaoFinalizada = false
                };
                repositoryDCDBId.InsertNoResult(dcdbId);
            }
            else
            {
                logger.LogInformation("Marcando sincronização iniciada...");
                dcdbId.TransmisaoFinalizada = false;
                dcdbId.InicioUltimaTransmissao = DateTime.Now;
                repositoryDCDBId.UpdateNoResult(dcdbId);
            }

            repositoryDCDBId.Save();

            return dcdbId;
        }

        /// <summary>
        /// Both outcomes set TransmisaoFinalizada; only success writes FimUltimaTransmissao.
        /// </summary>
        public void MarcarSincronizacaoFinalizada(bool sucesso)
        {
            var resultado = sucesso ? "sucesso" : "erro";
            logger.LogInformation("Marcando sincronização finalizada: " + resultado + "...");
            // This assumes GetDbId has already created the row. With no row, GetFirst gives null
            // and there is nothing to mark.
            var dcdbId = repositoryDCDBId.GetFirst();
            if (dcdbId == null)
            {
                return;
            }
            dcdbId.TransmisaoFinalizada = true;
            // On error, the previous FimUltimaTransmissao is kept, so it still holds the end of
            // the last successful run.
            if (sucesso)
            {
                dcdbId.FimUltimaTransmissao = DateTime.Now;
            }
            repositoryDCDBId.UpdateNoResult(dcdbId);
            repositoryDCDBId.Save();
        }

        /// <summary>
        /// Releases nothing; the injected repositories, transaction and client are not disposed
        /// here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
