/*
 * Reads the change history of one activity-flow follow-up and stores new history rows. It offers
 * three views of that history. The first query returns every persisted column plus the author's
 * name, oldest first. The second returns the persisted columns only, newest first. The third
 * returns just the moment and the author's name, newest first. Each query opens its own query
 * object on the DAO's transaction and disposes it before returning.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FluxoDeAtividadeAcompanhamentoHistoricoDAO : AbstractDAO<FluxoDeAtividadeAcompanhamentoHistorico>
    {
        #region Construtores

        public FluxoDeAtividadeAcompanhamentoHistoricoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        #endregion
        /// <summary>
        /// Hands the entry straight to the base class SaveChanges with no defaults filled in, so
        /// the caller must set every field, including the user and the moment.
        /// </summary>
        public void Inserir(FluxoDeAtividadeAcompanhamentoHistorico FluxoDeAtividadeAcompanhamentoHistorico)
        {
            SaveChanges(FluxoDeAtividadeAcompanhamentoHistorico);
        }

        /// <summary>
        /// Entries are sorted by DATAHORA ascending, so the earliest change comes first; this is
        /// the reverse of the other two readers.
        /// </summary>
        public async Task<List<FluxoDeAtividadeAcompanhamentoHistorico>> GetHistoricoPorFluxoDeAcompanhamentoAsync(Int64 IDFluxoDeAtividadeAcompanhamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The INNER JOIN drops any history row whose IDUSUARIO has no USUARIO match, so
                // such rows never reach the caller. The "H" alias prefixes the persisted columns
                // so they cannot collide with the joined user columns.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("H") + ",\r\n" +
                                              @"U.NOME AS USUARIO 
                                FROM FLUXODEATIVIDADEACOMPANHAMENTOHISTORICO H 
	                           INNER JOIN USUARIO U ON U.IDUSUARIO = H.IDUSUARIO
                               WHERE H.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                               ORDER BY H.DATAHORA ASC";

                oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;

                return await oSQL.OpenAsync<FluxoDeAtividadeAcompanhamentoHistorico>(false);
            }
        }

        /// <summary>
        /// Reads the same rows as the async reader, but without the user join and ordered newest
        /// first; rows are returned even when their user is missing.
        /// </summary>
        public List<FluxoDeAtividadeAcompanhamentoHistorico> GetListByFluxoDeAtividadeAcomapanhamento(Int64 IDFluxoDeAtividadeAcompanhamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("H") + "\r\n" +
                                           @"FROM FLUXODEATIVIDADEACOMPANHAMENTOHISTORICO H 
                               WHERE H.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                               ORDER BY H.DATAHORA DESC";

                oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;

                return oSQL.Open<FluxoDeAtividadeAcompanhamentoHistorico>();
            }
        }
    
        /// <summary>
        /// The follow-up's history for its history screen, newest first: the moment and the name
        /// of the user who made each change.
        /// </summary>
        public async Task<List<CRM.Entidades.container.ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico>> GetListHistoricoAsync(Int64 IDFluxoDeAtividadeAcompanhamento)
        {
            // The LEFT JOIN keeps rows without a matching user, leaving USUARIO null instead of
            // dropping the entry. This differs from GetHistoricoPorFluxoDeAcompanhamentoAsync.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT H.DATAHORA AS DATAHORA,
                                    U.NOME AS USUARIO
                               FROM FLUXODEATIVIDADEACOMPANHAMENTOHISTORICO H
                               LEFT JOIN USUARIO U ON U.IDUSUARIO = H.IDUSUARIO
                              WHERE H.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO
                              ORDER BY H.DATAHORA DESC";

                oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;

                return await oSQL.OpenAsync<CRM.Entidades.container.ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico>(false);
            }
        }
    }
}
