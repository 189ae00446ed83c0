/*
 * Reads and writes activity-flow definitions. Most readers build their SQL through PreparaSQLGet,
 * which appends optional filters for ID, description, branch and current validity. A few helpers
 * run standalone queries. One counts a stage's activities for a follow-up, one checks whether any
 * follow-up uses a flow, and one lists the flows the logged-in user's web profile allows in the
 * current branch. Validity is judged by date only, with a null end date treated as open-ended.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FluxoDeAtividadeDAO : AbstractDAO<FluxoDeAtividade>
    {
        public FluxoDeAtividadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Builds the shared flow SELECT. The LEFT JOINs to branch and to mobile and web access
        /// profiles can repeat a flow once per linked row, and DISTINCT collapses those repeats.
        /// "WHERE 1 = 1" lets each filter be appended uniformly with " AND ...".
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IDFluxoDeAtividade = null, string Descricao = "", bool SomenteVigentes = true, Int64? IDFilial = null)
        {
            oSQL.SQL = "SELECT DISTINCT " + GetStringPersistableAttributes() + @"
                            FROM FLUXODEATIVIDADE 
                            LEFT JOIN FLUXODEATIVIDADEFILIAL ON FLUXODEATIVIDADE.IDFLUXODEATIVIDADE = FLUXODEATIVIDADEFILIAL.IDFLUXODEATIVIDADE
                            LEFT JOIN FLUXODEATIVIDADEPERFILACESSOMOVEL ON FLUXODEATIVIDADE.IDFLUXODEATIVIDADE = FLUXODEATIVIDADEPERFILACESSOMOVEL.IDFLUXODEATIVIDADE
                            LEFT JOIN FLUXODEATIVIDADEPERFILACESSO ON FLUXODEATIVIDADE.IDFLUXODEATIVIDADE = FLUXODEATIVIDADEPERFILACESSO.IDFLUXODEATIVIDADE 

                           WHERE 1 = 1";

            if (IDFluxoDeAtividade != null)
            {
                oSQL.SQL += " AND FLUXODEATIVIDADE.IDFLUXODEATIVIDADE = @IDFLUXODEATIVIDADE ";
                oSQL.ParamByName["IDFLUXODEATIVIDADE"] = IDFluxoDeAtividade;
            }

            if (!String.IsNullOrEmpty(Descricao))
            {
                // Matching is a case-insensitive "contains": both sides are upper-cased and the
                // term is wrapped in wildcards, so "vis" becomes "%VIS%".
                oSQL.SQL += " AND UPPER(FLUXODEATIVIDADE.DESCRICAO) LIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = "%" + Descricao.ToUpper() + "%";
            }

            if (IDFilial.HasValue)
            {
                // Filtering on the joined branch column turns the LEFT JOIN into a required match,
                // so flows with no branch link drop out.
                oSQL.SQL += " AND FLUXODEATIVIDADEFILIAL.IDFILIAL = @IDFILIAL ";
                oSQL.ParamByName["IDFILIAL"] = (Int64)IDFilial;
            }

            if (SomenteVigentes)
            {
                // Dates are compared with DATE(), so a flow whose end date is today still counts.
                // A null end date is replaced by CURRENT_DATE, which makes it open-ended. The
                // branch link must also be in force, and so must at least one of the mobile or web
                // profile links. A flow lacking a branch row fails the null comparison and is
                // excluded.
                oSQL.SQL += @" AND CURRENT_DATE BETWEEN DATE(FLUXODEATIVIDADE.DATAINICIOVIGENCIA) 
                                AND COALESCE(DATE(FLUXODEATIVIDADE.DATAFIMVIGENCIA), CURRENT_DATE)
                                AND CURRENT_DATE BETWEEN DATE(FLUXODEATIVIDADEFILIAL.DATAINICIOVIGENCIA) 
                                AND COALESCE(DATE(FLUXODEATIVIDADEFILIAL.DATAFIMVIGENCIA), CURRENT_DATE)
                                AND (CURRENT_DATE BETWEEN DATE(FLUXODEATIVIDADEPERFILACESSOMOVEL.DATAINICIOVIGENCIA)
                                AND COALESCE(DATE(FLUXODEATIVIDADEPERFILACESSOMOVEL.DATAFIMVIGENCIA), CURRENT_DATE)
                                OR CURRENT_DATE BETWEEN DATE(FLUXODEATIVIDADEPERFILACESSO.DATAINICIOVIGENCIA)
                                AND COALESCE(DATE(FLUXODEATIVIDADEPERFILACESSO.DATAFIMVIGENCIA), CURRENT_DATE))";
            }
        }


        /// <summary>
        /// Ignores validity, so expired flows are found too. With a null ID, no filter applies and
        /// the first row of the full list is returned.
        /// </summary>
        public FluxoDeAtividade Get(Int64? IDFluxoDeAtividade = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividade, SomenteVigentes: false);

                return oSQL.OpenFirstOrDefault<FluxoDeAtividade>();
            }
        }

        public async Task<FluxoDeAtividade> GetAsync(Int64 IDFluxoDeAtividade, bool somenteVigentes = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividade, SomenteVigentes: somenteVigentes);

                return await oSQL.OpenFirstOrDefaultAsync<FluxoDeAtividade>(false);
            }
        }

        /// <summary>
        /// Uses the PreparaSQLGet defaults, so only flows currently in force are listed, unlike
        /// GetListFluxoDeAtividade, whose default includes expired ones.
        /// </summary>
        public List<FluxoDeAtividade> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<FluxoDeAtividade>();
            }
        }

        public async Task<List<FluxoDeAtividade>> GetListFluxoDeAtividadeAsync(string q = "", bool SomenteVigentes = false, Int64? IDFilial = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL, Descricao: q, SomenteVigentes: SomenteVigentes, IDFilial: IDFilial);

                return await oSQL.OpenAsync<FluxoDeAtividade>(false);
            }
        }

        public List<FluxoDeAtividade> GetListFluxoDeAtividade(string q = "", bool SomenteVigentes = false, Int64? IDFilial = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL, Descricao: q, SomenteVigentes: SomenteVigentes, IDFilial: IDFilial);

                return oSQL.Open<FluxoDeAtividade>();
            }
        }

        public async Task<List<FluxoDeAtividade>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<FluxoDeAtividade>(false);
            }
        }

        public void Remover(Int64 IDFluxoDeAtividade)
        {
            Remove(IDFluxoDeAtividade);
        }

        public void Salvar(FluxoDeAtividade FluxoDeAtividade)
        {
            SaveChanges(FluxoDeAtividade);
        }

        public async Task SalvarAsync(FluxoDeAtividade FluxoDeAtividade)
        {
            await SaveChangesAsync(FluxoDeAtividade);
        }

        /// <summary>
        /// Counts the activities of stage IDEtapa in the flow used by follow-up IDAcompanhamento,
        /// leaving out ATIVIDADE values 2, 3 and 8. It returns 0 when nothing matches, including
        /// when the stage belongs to another flow.
        /// </summary>
        public int GetFluxoPorIDAcompanhamento(long IDAcompanhamento, long IDEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT COUNT(1) 
                                            FROM FLUXODEATIVIDADE FA
                                            INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTO FAA ON FA.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE
                                            INNER JOIN FLUXODEATIVIDADEETAPA FAE ON FA.IDFLUXODEATIVIDADE = FAE.IDFLUXODEATIVIDADE
                                            INNER JOIN FLUXODEATIVIDADEETAPAATIVIDADE FAEA ON FAE.IDFLUXODEATIVIDADEETAPA = FAEA.IDFLUXODEATIVIDADEETAPA
                                WHERE FAA.IDFLUXODEATIVIDADEACOMPANHAMENTO = {0} AND FAE.IDFLUXODEATIVIDADEETAPA = {1} AND FAEA.ATIVIDADE NOT IN (2,3,8)", IDAcompanhamento, IDEtapa);

                return oSQL.Open<int>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Reads only IDFLUXODEATIVIDADE from the follow-ups, so the result is non-null exactly
        /// when at least one follow-up uses the flow. Its other properties stay unset.
        /// </summary>
        public async Task<FluxoDeAtividade> GetVinculoAsync(long IDFluxoDeAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT IDFLUXODEATIVIDADE
                                            FROM FLUXODEATIVIDADEACOMPANHAMENTO 
                                            WHERE IDFLUXODEATIVIDADE = {0}", IDFluxoDeAtividade);

                return await oSQL.OpenFirstOrDefaultAsync<FluxoDeAtividade>(false);
            }
        }

        /// <summary>
        /// Takes the user and branch from Contexto, not from parameters. Only the flow's own dates
        /// are checked, not those of the profile link. Without DISTINCT, a flow linked to several
        /// of the user's profiles in that branch is returned once per profile.
        /// </summary>
        public async Task<List<FluxoDeAtividade>> GetFluxosByPerfilAcessoWEBEFilialDeContextoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT F.*
                                FROM FLUXODEATIVIDADE F
                                INNER JOIN FLUXODEATIVIDADEPERFILACESSO FP ON FP.IDFLUXODEATIVIDADE = F.IDFLUXODEATIVIDADE
                                INNER JOIN PERFILUSUARIOFILIALWEB PUFWEB ON PUFWEB.IDPERFILACESSOWEB = FP.IDPERFILACESSOWEB
                                WHERE PUFWEB.IDUSUARIO = {0}
                                AND PUFWEB.IDFILIAL = {1}
                                AND CURRENT_DATE BETWEEN DATE(F.DATAINICIOVIGENCIA) AND COALESCE(DATE(F.DATAFIMVIGENCIA), CURRENT_DATE)", Contexto.Instance.IDUsuario, Contexto.Instance.IDFilial);

                return await oSQL.OpenAsync<FluxoDeAtividade>(false);
            }
        }
    }
}
