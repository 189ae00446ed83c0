/*
 * Reads rows of PVPEDIDOBLOQUEIOETAPAAPROVACAO. Two methods list every row of one
 * PVPEDIDOBLOQUEIOETAPA, in async and sync forms with the same SQL. A third walks from these rows
 * to their PVPEDIDOBLOQUEIOETAPA, PVPEDIDO and USUARIO to find the logged-in user's latest row for
 * one order and one IDREGRAETAPA. That user comes from Contexto.Instance, not from a parameter.
 */
using CRM.DAO.interfaces;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class PVPedidoBloqueioEtapaAprovacaoDAO : AbstractDAO<Entidades.entidades.PVPedidoBloqueioEtapaAprovacao>
    {
        public PVPedidoBloqueioEtapaAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// GetStringPersistableAttributes gets no alias here because the query reads one unaliased
        /// table.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Entidades.entidades.PVPedidoBloqueioEtapaAprovacao>> GetListByPVPedidoBloqueioEtapaAsync(long IDPVPedidoBloqueioEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT
                                    {GetStringPersistableAttributes()} 
                                FROM 
                                    PVPEDIDOBLOQUEIOETAPAAPROVACAO
                                WHERE
                                    IDPVPEDIDOBLOQUEIOETAPA = @IDPVPEDIDOBLOQUEIOETAPA";
                oSQL.ParamByName["IDPVPEDIDOBLOQUEIOETAPA"] = IDPVPedidoBloqueioEtapa;

                return await oSQL.OpenAsync<Entidades.entidades.PVPedidoBloqueioEtapaAprovacao>();
            }
        }
        /// <summary>
        /// Same SQL as the async version above; a change to one must be copied to the other.
        /// </summary>
        public List<Entidades.entidades.PVPedidoBloqueioEtapaAprovacao> GetListByPVPedidoBloqueioEtapa(long IDPVPedidoBloqueioEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT
                                    {GetStringPersistableAttributes()} 
                                FROM 
                                    PVPEDIDOBLOQUEIOETAPAAPROVACAO
                                WHERE
                                    IDPVPEDIDOBLOQUEIOETAPA = @IDPVPEDIDOBLOQUEIOETAPA";
                oSQL.ParamByName["IDPVPEDIDOBLOQUEIOETAPA"] = IDPVPedidoBloqueioEtapa;

                return oSQL.Open<Entidades.entidades.PVPedidoBloqueioEtapaAprovacao>();
            }
        }

        /// <summary>
        /// Joins each row to its PVPEDIDOBLOQUEIOETAPA, that to PVPEDIDO, and its IDUSUARIO to
        /// USUARIO, keeping rows for the given order, IDREGRAETAPA and current user. DATAHORA DESC
        /// puts the newest first, so OpenFirstOrDefault takes it: rows stamped 09:00 and 14:00 give
        /// the 14:00 row.
        /// </summary>
        public Entidades.entidades.PVPedidoBloqueioEtapaAprovacao GetAprovacaoByIDPVPedidoRegraEtapaUsuarioLogado(long IDPVPedido, long IDRegraEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PVBEA")} 
                            FROM PVPEDIDOBLOQUEIOETAPAAPROVACAO PVBEA
                      INNER JOIN PVPEDIDOBLOQUEIOETAPA PVBE ON PVBE.IDPVPEDIDOBLOQUEIOETAPA = PVBEA.IDPVPEDIDOBLOQUEIOETAPA
                      INNER JOIN PVPEDIDO PV ON PV.IDPVPEDIDO = PVBE.IDPVPEDIDO
                      INNER JOIN USUARIO U ON U.IDUSUARIO = PVBEA.IDUSUARIO
                           WHERE PV.IDPVPEDIDO = @IDPVPEDIDO 
                             AND PVBE.IDREGRAETAPA = @IDREGRAETAPA
                             AND U.IDUSUARIO = @IDUSUARIO ORDER BY PVBEA.DATAHORA DESC";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;
                // The user filter comes from the session context, so the same arguments give
                // different results for different logged-in users.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.OpenFirstOrDefault<Entidades.entidades.PVPedidoBloqueioEtapaAprovacao>();
            }
        }
    }
}
