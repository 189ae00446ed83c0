/*
 * Reads and writes workflow stage rows in FLUXODEATIVIDADEETAPA. The list readers go through
 * PreparaSQLGet, which builds one SELECT with optional filters and a fixed ORDER BY ORDEM. The
 * stage-by-activity readers write their own SQL that joins FLUXODEATIVIDADEETAPAATIVIDADE. Each
 * reader opens a fresh ISQLQuery on the DAO's TransactionDB, sets its SQL, reads it into a list
 * and disposes it through using. Saving and deleting go straight to the AbstractDAO base, and most
 * readers come in sync and async pairs that run the same SQL.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Drarator.Commom;

namespace CRM.DAO.dao
{
    public class FluxoDeAtividadeEtapaDAO : AbstractDAO<FluxoDeAtividadeEtapa>
    {
        /// <summary>
        /// Both arguments default to null and go unchanged to the AbstractDAO base. Every query
        /// below is created with the TransactionDB this DAO was given.
        /// </summary>
        public FluxoDeAtividadeEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDFluxoDeAtividadeEtapa = null, long? IDFluxoDeAtividade = null, bool SomenteVigentes = false, string Descricao = "")
        {
            // WHERE 1 = 1 is always true, so each optional filter below can start with AND
            // whatever combination is set.
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM FLUXODEATIVIDADEETAPA
                           WHERE 1 = 1";

            if (IDFluxoDeAtividadeEtapa.HasValue)
            {
                oSQL.SQL += string.Format(" AND IDFLUXODEATIVIDADEETAPA = {0}", IDFluxoDeAtividadeEtapa);
            }

            if (IDFluxoDeAtividade.HasValue)
            {
                oSQL.SQL += string.Format(" AND IDFLUXODEATIVIDADE = {0} ", IDFluxoDeAtividade);
            }

            if (SomenteVigentes)
            {
                // Keeps stages whose validity covers today, comparing dates only so the time of
                // day is ignored. A null DATAFIMVIGENCIA becomes CURRENT_DATE, so a stage with no
                // end date stays current from its start onward.
                oSQL.SQL += " AND CURRENT_DATE BETWEEN DATE(FLUXODEATIVIDADEETAPA.DATAINICIOVIGENCIA) AND COALESCE(DATE(FLUXODEATIVIDADEETAPA.DATAFIMVIGENCIA), CURRENT_DATE)";
            }

            // An empty Descricao skips the filter. A null one is not equal to "", so it passes;
            // "%" + null + "%" becomes "%%", which matches every non-null description.
            if (Descricao != "")
            {
                // ILIKE matches without regard to case, and the surrounding % let the text sit
                // anywhere, so "vis" also finds "Revisar".
                oSQL.SQL += @" AND FLUXODEATIVIDADEETAPA.DESCRICAO ILIKE @DESCRICAO";
                oSQL.ParamByName["DESCRICAO"] = "%" + Descricao + "%";
            }
            // Appended last so it follows every filter, which gives each caller of this helper the
            // stages in ORDEM order.
            oSQL.SQL += @" ORDER BY ORDEM ";

        }

        /// <summary>
        /// No filter is passed, so this returns the stages of every flow.
        /// </summary>
        public async Task<List<FluxoDeAtividadeEtapa>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<FluxoDeAtividadeEtapa>();
            }

        }

        public void Salvar(FluxoDeAtividadeEtapa FluxoDeAtividadeEtapa)
        {
            this.SaveChanges(FluxoDeAtividadeEtapa);
        }

        public async Task SalvarAsync(FluxoDeAtividadeEtapa FluxoDeAtividadeEtapa)
        {
            await this.SaveChangesAsync(FluxoDeAtividadeEtapa);
        }

        public void Excluir(long IDFluxoDeAtividadeEtapa)
        {
            this.Remove(IDFluxoDeAtividadeEtapa);
        }

        /// <summary>
        /// Returns the stages of one flow in ORDEM order, optionally only those current today or
        /// whose description contains Descricao. The async twin below runs the same SQL.
        /// </summary>
        public List<FluxoDeAtividadeEtapa> GetListPorFluxoDeAtividade(long IDFluxoDeAtividade, bool SomenteVigentes = false, string Descricao = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividade: IDFluxoDeAtividade, SomenteVigentes: SomenteVigentes, Descricao: Descricao);
                return oSQL.Open<FluxoDeAtividadeEtapa>();
            }

        }

        public async Task<List<FluxoDeAtividadeEtapa>> GetListPorFluxoDeAtividadeAsync(long IDFluxoDeAtividade, bool SomenteVigentes = false, string Descricao = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividade: IDFluxoDeAtividade, SomenteVigentes: SomenteVigentes, Descricao: Descricao);
                return await oSQL.OpenAsync<FluxoDeAtividadeEtapa>();
            }
        }

        public async Task<List<FluxoDeAtividadeEtapa>> GetEtapasPorFluxoPorAtividadeAsync(long IDFluxoAtividade, int Atividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // DISTINCT is needed because the inner join yields one row per stage-activity
                // link, so a stage with several links would otherwise repeat. Stages with no link
                // row are left out. No ORDER BY is set here, so row order is up to the database.
                oSQL.SQL = string.Format(@"SELECT DISTINCT {0} 
                                                FROM FLUXODEATIVIDADEETAPA 
                                                INNER JOIN FLUXODEATIVIDADEETAPAATIVIDADE FAEA ON FLUXODEATIVIDADEETAPA.IDFLUXODEATIVIDADEETAPA = FAEA.IDFLUXODEATIVIDADEETAPA
                                                WHERE FLUXODEATIVIDADEETAPA.IDFLUXODEATIVIDADE = {1} AND ATIVIDADE = {2}", this.GetStringPersistableAttributes(), IDFluxoAtividade, Atividade);
                return await oSQL.OpenAsync<FluxoDeAtividadeEtapa>();
            }
        }

        public async Task<List<FluxoDeAtividadeEtapa>> GetEtapasPorFluxoAsync(long IDFluxoAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Same join without the activity filter: the flow's stages that have at least one
                // link row, each returned once.
                oSQL.SQL = string.Format(@"SELECT DISTINCT {0} 
                                                FROM FLUXODEATIVIDADEETAPA 
                                                INNER JOIN FLUXODEATIVIDADEETAPAATIVIDADE FAEA ON FLUXODEATIVIDADEETAPA.IDFLUXODEATIVIDADEETAPA = FAEA.IDFLUXODEATIVIDADEETAPA
                                                WHERE FLUXODEATIVIDADEETAPA.IDFLUXODEATIVIDADE = {1} ", this.GetStringPersistableAttributes(), IDFluxoAtividade);
                return await oSQL.OpenAsync<FluxoDeAtividadeEtapa>();
            }
        }


        public List<FluxoDeAtividadeEtapa> GetEtapasPorFluxo(long IDFluxoAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Same SQL as GetEtapasPorFluxoAsync, opened synchronously.
                oSQL.SQL = string.Format(@"SELECT DISTINCT {0} 
                                                FROM FLUXODEATIVIDADEETAPA 
                                                INNER JOIN FLUXODEATIVIDADEETAPAATIVIDADE FAEA ON FLUXODEATIVIDADEETAPA.IDFLUXODEATIVIDADEETAPA = FAEA.IDFLUXODEATIVIDADEETAPA
                                                WHERE FLUXODEATIVIDADEETAPA.IDFLUXODEATIVIDADE = {1} ", GetStringPersistableAttributes(), IDFluxoAtividade);
                return oSQL.Open<FluxoDeAtividadeEtapa>();
            }
        }

        public List<FluxoDeAtividadeEtapa> GetEtapasPorFluxoPorAtividade(long IDFluxoAtividade, int Atividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The FROM table is aliased FAE, so the column list is requested with that alias.
                // Unlike its async counterpart, this variant sorts the stages by FAE.ORDEM.
                oSQL.SQL = string.Format(@"SELECT DISTINCT {0} 
                                                FROM FLUXODEATIVIDADEETAPA FAE
                                                INNER JOIN FLUXODEATIVIDADEETAPAATIVIDADE FAEA ON FAE.IDFLUXODEATIVIDADEETAPA = FAEA.IDFLUXODEATIVIDADEETAPA
                                                WHERE FAE.IDFLUXODEATIVIDADE = {1} AND FAEA.ATIVIDADE = {2}
                            ORDER BY FAE.ORDEM", GetStringPersistableAttributes("FAE"), IDFluxoAtividade, Atividade);
                return oSQL.Open<FluxoDeAtividadeEtapa>();
            }
        }
        public List<FluxoDeAtividadeEtapa> GetEtapasFluxoDeAtividadeSemEtapa(long IDFluxoAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Matches the flow's linked stages whose description contains the text placed in
                // the third placeholder. UPPER on both sides makes the LIKE case-insensitive, and
                // the % on each side let the text appear anywhere.
                oSQL.SQL = string.Format(@"SELECT DISTINCT {0} 
                                FROM FLUXODEATIVIDADEETAPA 
                               INNER JOIN FLUXODEATIVIDADEETAPAATIVIDADE FAEA ON FLUXODEATIVIDADEETAPA.IDFLUXODEATIVIDADEETAPA = FAEA.IDFLUXODEATIVIDADEETAPA
                               WHERE FLUXODEATIVIDADEETAPA.IDFLUXODEATIVIDADE = {1} 
                                 AND UPPER(FLUXODEATIVIDADEETAPA.DESCRICAO) LIKE UPPER('%{2}%')", GetStringPersistableAttributes(), IDFluxoAtividade, TZ.TXT_ATIVIDADE_SEM_ETAPA());
                return oSQL.Open<FluxoDeAtividadeEtapa>();
            }
        }
        public async Task<List<FluxoDeAtividadeEtapa>> GetEtapasFluxoDeAtividadeSemEtapaAsync(long IDFluxoAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Same SQL as GetEtapasFluxoDeAtividadeSemEtapa, opened asynchronously.
                oSQL.SQL = string.Format(@"SELECT DISTINCT {0} 
                                FROM FLUXODEATIVIDADEETAPA 
                               INNER JOIN FLUXODEATIVIDADEETAPAATIVIDADE FAEA ON FLUXODEATIVIDADEETAPA.IDFLUXODEATIVIDADEETAPA = FAEA.IDFLUXODEATIVIDADEETAPA
                               WHERE FLUXODEATIVIDADEETAPA.IDFLUXODEATIVIDADE = {1} 
                                 AND UPPER(FLUXODEATIVIDADEETAPA.DESCRICAO) LIKE UPPER('%{2}%')", GetStringPersistableAttributes(), IDFluxoAtividade, TZ.TXT_ATIVIDADE_SEM_ETAPA());
                return await oSQL.OpenAsync<FluxoDeAtividadeEtapa>();
            }
        }

        public async Task<List<FluxoDeAtividadeEtapa>> GetListFiltroAsync(ContainerBuscaFluxoDeAtividadeAcompanhamentoFiltroParam Parametros)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

                return await oSQL.OpenAsync<FluxoDeAtividadeEtapa>();
            }
        }
    }
}
