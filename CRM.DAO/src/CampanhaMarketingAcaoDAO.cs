/*
 * Reads and writes the actions of marketing campaigns stored in CAMPANHAMARKETINGACAO, with sync
 * and async versions of most reads and of saving. A non-positive campaign id in the list reads, or
 * a null one in the manager listing, drops the campaign filter, so actions of every campaign are
 * returned. The manager listing joins each action to its campaign's description and turns the
 * numeric SITUACAO into one of two labels. The two Verifica methods count other rows so a caller
 * can check a value before saving an action.
 */
using Drarator.Commom;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampanhaMarketingAcaoDAO : AbstractDAO<CampanhaMarketingAcao>
    {
        #region Construtor

        public CampanhaMarketingAcaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        #endregion

        #region Métodos

        /// <summary>
        /// An IDCampanhaMarketing of zero or less skips the WHERE clause, so every action is
        /// returned. The parameter is bound only together with the clause that uses it.
        /// </summary>
        public List<CampanhaMarketingAcao> GetList(long IDCampanhaMarketing)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CAMPANHAMARKETINGACAO C";

                if (IDCampanhaMarketing > 0)
                {
                    oSQL.SQL += " WHERE C.IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";
                    oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;
                }

                return oSQL.Open<CampanhaMarketingAcao>();
            }
        }

        /// <summary>
        /// Async twin of GetList; keep both queries in step.
        /// </summary>
        public async Task<List<CampanhaMarketingAcao>> GetListAsync(long IDCampanhaMarketing)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CAMPANHAMARKETINGACAO C";

                if (IDCampanhaMarketing > 0)
                {
                    oSQL.SQL += " WHERE C.IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";
                    oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;
                }

                return await oSQL.OpenAsync<CampanhaMarketingAcao>(false);
            }
        }

        public async Task<List<ContainerListagemGerenciadorAcoesMarketing>> GetListGerenciadorAcoesMarketingAsync(long? IDCampanhaMarketing)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // SITUACAO null, 0 or 2 yields the @ENVIOPENDENTE text, and any other value yields
                // @PUBLICADO; for example, 1 shows the published label. The inner join leaves out
                // actions whose campaign row is missing.
                oSQL.SQL = @"SELECT
			                    C.CODIGO,
                                C.IDCAMPANHAMARKETING,
			                    C.IDCAMPANHAMARKETINGACAO,
			                    AC.DESCRICAO DESCRICAOCAMPANHA,
			                    C.TIPOACAOCAMPANHA TIPOACAO,
			                    C.DESCRICAO DESCRICAOACAO,
			                    CASE WHEN C.SITUACAO IS NULL OR C.SITUACAO = 0 OR C.SITUACAO = 2 THEN @ENVIOPENDENTE ELSE @PUBLICADO END SITUACAO
		                    FROM
			                    CAMPANHAMARKETINGACAO C 
                                INNER JOIN campanhamarketing AC ON
			                    C.IDCAMPANHAMARKETING = AC.IDCAMPANHAMARKETING";

                // A null or non-positive id lists the actions of every campaign.
                if (IDCampanhaMarketing != null && IDCampanhaMarketing > 0)
                {
                    oSQL.SQL += " WHERE C.IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";
                    oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;
                }

                // Appended after the optional WHERE so that ORDER BY stays last; the highest
                // action ids come first.
                oSQL.SQL += " ORDER BY C.IDCAMPANHAMARKETINGACAO DESC";

                // The labels are passed as parameters, so the CASE returns their text without that
                // text being written into the SQL.
                oSQL.ParamByName["@ENVIOPENDENTE"] = TZ.TXT_ENVIOPENDENTE();
                oSQL.ParamByName["@PUBLICADO"] = TZ.TXT_PUBLICADO();

                return await oSQL.OpenAsync< ContainerListagemGerenciadorAcoesMarketing>(false);
            }
        }

        /// <summary>
        /// Both ids must match, so an action id paired with another campaign's id finds nothing.
        /// </summary>
        public CampanhaMarketingAcao Get(long IDCampanhaMarketingAcao, long IDCampanhaMarketing)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAMARKETINGACAO 
                               WHERE IDCAMPANHAMARKETINGACAO = @IDCAMPANHAMARKETINGACAO AND IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";

                oSQL.ParamByName["IDCAMPANHAMARKETINGACAO"] = IDCampanhaMarketingAcao;
                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                return oSQL.OpenFirstOrDefault<CampanhaMarketingAcao>();
            }
        }

        public async Task<CampanhaMarketingAcao> GetAsync(long IDCampanhaMarketingAcao, long IDCampanhaMarketing)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAMARKETINGACAO 
                               WHERE IDCAMPANHAMARKETINGACAO = @IDCAMPANHAMARKETINGACAO AND IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";

                oSQL.ParamByName["IDCAMPANHAMARKETINGACAO"] = IDCampanhaMarketingAcao;
                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                return await oSQL.OpenFirstOrDefaultAsync<CampanhaMarketingAcao>(false);
            }
        }

        /// <summary>
        /// Counts every action whose id differs from the given one, across all campaigns, and
        /// returns true when at least one exists.
        /// </summary>
        public bool VerificaOrdemJaCadastrada(long IDCampanhaMarketingAcao)
        {
            long IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT COUNT(IDCAMPANHAMARKETINGACAO)
                                FROM CAMPANHAMARKETINGACAO
                                WHERE IDCAMPANHAMARKETINGACAO <> @IDCAMPANHAMARKETINGACAO";

                oSQL.ParamByName["IDCAMPANHAMARKETINGACAO"] = IDCampanhaMarketingAcao;

                return oSQL.OpenFirstOrDefault<int>() > 0 ? true : false;
            }
        }
        /// <summary>
        /// Returns true when another action already has exactly this description. Excluding the
        /// given id lets an existing action be saved again with its own description. Actions of
        /// every campaign are checked, not only those of the action's own campaign.
        /// </summary>
        public bool VerificaDescricaoJaCadastrada(long IDCampanhaMarketingAcao, string Descricao)
        {
            long IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT COUNT(IDCAMPANHAMARKETINGACAO)
                                FROM CAMPANHAMARKETINGACAO
                                WHERE IDCAMPANHAMARKETINGACAO <> @IDCAMPANHAMARKETINGACAO AND DESCRICAO = @DESCRICAO";

                oSQL.ParamByName["IDCAMPANHAMARKETINGACAO"] = IDCampanhaMarketingAcao;
                oSQL.ParamByName["DESCRICAO"] = Descricao;

                return oSQL.OpenFirstOrDefault<int>() > 0 ? true : false;
            }
        }


        public void Salvar(CampanhaMarketingAcao CampanhaMarketingAcao)
        {
            this.SaveChanges(CampanhaMarketingAcao);
        }

        /// <summary>
        /// Awaits the base SaveChangesAsync, so an exception from saving reaches the awaiting
        /// caller.
        /// </summary>
        public async Task SalvarAsync(CampanhaMarketingAcao CampanhaMarketingAcao)
        {
            await this.SaveChangesAsync(CampanhaMarketingAcao);
        }

        public void Remover(long IDCampanhaMarketingAcao)
        {
            this.Remove(IDCampanhaMarketingAcao);
        }

        #endregion
    }
}
