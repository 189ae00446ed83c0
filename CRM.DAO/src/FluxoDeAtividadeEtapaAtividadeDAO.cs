/*
 * Reads and maintains the activities that make up each stage of an activity flow. List readers go
 * through PreparaSQLGet, which filters by activity or stage and always sorts by ORDEM. Other
 * helpers answer specific questions: whether a stage has mandatory activities, whether any row
 * still has ORDEM -1, and the highest ORDEM in a stage. Each query opens and disposes its own
 * query object on the DAO's transaction.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FluxoDeAtividadeEtapaAtividadeDAO : AbstractDAO<FluxoDeAtividadeEtapaAtividade>
    {
        public FluxoDeAtividadeEtapaAtividadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null): base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Either filter may be combined with the other or omitted. ORDER BY is appended last, so
        /// filters must be added before it.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IDFluxoDeAtividadeEtapaAtividade = null, Int64? IDFluxoDeAtividadeEtapa = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM FLUXODEATIVIDADEETAPAATIVIDADE
                           WHERE 1 = 1 ";

            if (IDFluxoDeAtividadeEtapaAtividade != null)
            {
                oSQL.SQL += string.Format(" AND IDFLUXODEATIVIDADEETAPAATIVIDADE = {0} ", IDFluxoDeAtividadeEtapaAtividade);
            }

            if (IDFluxoDeAtividadeEtapa != null)
            {
                oSQL.SQL += string.Format(" AND IDFLUXODEATIVIDADEETAPA = {0} ", IDFluxoDeAtividadeEtapa);
            }

            oSQL.SQL += " ORDER BY ORDEM ";
        }


        /// <summary>
        /// No filter is applied, so this returns every activity of every stage, ordered only by
        /// ORDEM and therefore interleaving stages.
        /// </summary>
        public async Task<List<FluxoDeAtividadeEtapaAtividade>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<FluxoDeAtividadeEtapaAtividade>(false);
            }
        }

        public void Salvar(FluxoDeAtividadeEtapaAtividade FluxoDeAtividadeEtapaAtividade)
        {
            SaveChanges(FluxoDeAtividadeEtapaAtividade);
        }

        public void Excluir(Int64 IDFluxoDeAtividadeEtapaAtividade)
        {
            Remove(IDFluxoDeAtividadeEtapaAtividade);
        }

        public List<FluxoDeAtividadeEtapaAtividade> GetListPorFluxoDeAtividadeEtapa(Int64 IDFluxoDeAtividadeEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividadeEtapa: IDFluxoDeAtividadeEtapa);

                return oSQL.Open<FluxoDeAtividadeEtapaAtividade>();
            }
        }

        public async Task<List<FluxoDeAtividadeEtapaAtividade>> GetListPorFluxoDeAtividadeEtapaAsync(Int64 IDFluxoDeAtividadeEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividadeEtapa: IDFluxoDeAtividadeEtapa);

                return await oSQL.OpenAsync<FluxoDeAtividadeEtapaAtividade>(false);
            }
        }

        /// <summary>
        /// Selects only the stage ID and ATIVIDADE columns for every stage of the flow. The
        /// remaining properties of each returned object are left unset, and no order is guaranteed.
        /// </summary>
        public List<FluxoDeAtividadeEtapaAtividade> GetListaAtividadesPorFluxoDeAtividade(Int64 IDFluxoDeAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT EA.IDFLUXODEATIVIDADEETAPA, EA.ATIVIDADE 
                                FROM FLUXODEATIVIDADE FA
                                INNER JOIN FLUXODEATIVIDADEETAPA FAE ON FAE.IDFLUXODEATIVIDADE = FA.IDFLUXODEATIVIDADE
                                INNER JOIN FLUXODEATIVIDADEETAPAATIVIDADE EA ON EA.IDFLUXODEATIVIDADEETAPA = FAE.IDFLUXODEATIVIDADEETAPA
                                WHERE FA.IDFLUXODEATIVIDADE = {0}", IDFluxoDeAtividade);

                return oSQL.Open<FluxoDeAtividadeEtapaAtividade>();
            }
        }

        /// <summary>
        /// Looks up the activity of the given type within one stage and returns the first match or
        /// the default.
        /// </summary>
        public FluxoDeAtividadeEtapaAtividade GetAtividadeSemEtapa(long IDFluxoDeAtividadeEtapa, int Atividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT {0} FROM FLUXODEATIVIDADEETAPAATIVIDADE 
                                     WHERE IDFLUXODEATIVIDADEETAPA = {1} AND ATIVIDADE = {2}", GetStringPersistableAttributes(), IDFluxoDeAtividadeEtapa, Atividade);

                return oSQL.OpenFirstOrDefault<FluxoDeAtividadeEtapaAtividade>();
            }
        }

        /// <summary>
        /// True when the stage has at least one row with OBRIGATORIA = 1; an empty stage yields
        /// false.
        /// </summary>
        public bool PossuiAtividadesObrigatorias(Int64 IDFluxoDeAtividadeEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT {0} 
                                FROM FLUXODEATIVIDADEETAPAATIVIDADE 
                                WHERE IDFLUXODEATIVIDADEETAPA = {1} 
                                AND OBRIGATORIA = 1", GetStringPersistableAttributes(), IDFluxoDeAtividadeEtapa);

                return oSQL.Open<FluxoDeAtividadeEtapa>().Count > 0;
            }

        }

        /// <summary>
        /// Scans the whole table, not one stage or flow, and returns true if any activity has ORDEM
        /// -1.
        /// </summary>
        public bool PrecisaOrdenarAtividadesDoFluxo()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = "SELECT ORDEM FROM FLUXODEATIVIDADEETAPAATIVIDADE WHERE ORDEM = -1";

                return oSQL.Open<FluxoDeAtividadeEtapaAtividade>().Count > 0;
            }
        }

        /// <summary>
        /// Returns the current highest ORDEM, not that value plus one. For orders 1, 2 and 5 it
        /// returns 5. For a stage with no activities, COALESCE turns the null MAX into 0.
        /// </summary>
        public int GetProxOrdem(Int64 IDFluxoDeAtividadeEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = "SELECT COALESCE(MAX(ORDEM), 0) FROM FLUXODEATIVIDADEETAPAATIVIDADE WHERE IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA";
                oSQL.ParamByName["IDFLUXODEATIVIDADEETAPA"] = IDFluxoDeAtividadeEtapa;

                return oSQL.OpenFirstOrDefault<int>();
            }
        }
    }
}
