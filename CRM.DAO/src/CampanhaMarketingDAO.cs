using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de acesso ao banco de dados de CampanhaMarketing
    /// </summary>
    public class CampanhaMarketingDAO : AbstractDAO<CampanhaMarketing>
    {
        /// <summary>
        /// Construtor da classe de acesso ao banco de dados de CampanhaMarketing
        /// </summary>
        /// <param name="TransactionDB">Construtor da classe que conecta o banco de dado, preenchendo a propriedade this.TransactionDB</param>
        /// <param name="Controller">Controle de sequencial da tabela</param>
        public CampanhaMarketingDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Obtém a listagem de CampanhaMarketing
        /// </summary>
        /// <returns>Listagem de CampanhaMarketing</returns>
        public List<CampanhaMarketing> GetList()
        {
            // Lists only the campaigns of the business group in the current context. The caller
            // cannot choose another group here.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // VIGENTE is true when now lies between the start and end of validity. A null end
                // date is replaced by now, so a campaign with no end stays current from its start
                // onward. Full timestamps are compared, so a campaign ending today at 10:00 is no
                // longer current at 15:00.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @",
                                     CURRENT_TIMESTAMP BETWEEN C.DATAINICIOVIGENCIA AND COALESCE(C.DATAFIMVIGENCIA, CURRENT_TIMESTAMP) VIGENTE
                                FROM CAMPANHAMARKETING C 
                               WHERE C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<CampanhaMarketing>();
            }
        }

        /// <summary>
        /// Obtém a listagem de CampanhaMarketing
        /// </summary>
        /// <returns>Listagem de CampanhaMarketing</returns>
        public async Task<List<CampanhaMarketing>> GetListAsync()
        {
            // Same query and VIGENTE rule as GetList. Change both together.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @",
                                     CURRENT_TIMESTAMP BETWEEN C.DATAINICIOVIGENCIA AND COALESCE(C.DATAFIMVIGENCIA, CURRENT_TIMESTAMP) VIGENTE
                                FROM CAMPANHAMARKETING C 
                               WHERE C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return await oSQL.OpenAsync<CampanhaMarketing>();
            }
        }


        /// <summary>
        /// Obtém a listagem do gerenciamento de ações de campanhas de marketing
        /// </summary>
        /// <returns>Listagem de ContainerListagemGerenciadorAcoesMarketing</returns>
        public List<ContainerListagemGerenciadorAcoesMarketing> GetListGerenciadorAcoesMarketing()
        {
            // The LEFT JOIN gives one row per action. A campaign with no actions still appears
            // once, with the action columns null. SITUACAO is a constant empty string and is not
            // read from any table.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT
			                    C.IDCAMPANHAMARKETING CODIGO,
			                    C.DESCRICAO DESCRICAOCAMPANHA,
			                    AC.TIPOACAOCAMPANHA TIPOACAO,
			                    AC.DESCRICAO DESCRICAOACAO,
			                    '' SITUACAO
		                    FROM
			                    CAMPANHAMARKETING C 
                                LEFT JOIN CAMPANHAMARKETINGACAO AC ON
			                    AC.IDCAMPANHAMARKETING = C.IDCAMPANHAMARKETING 
                               WHERE C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<ContainerListagemGerenciadorAcoesMarketing>();
            }
        }




        /// <summary>
        /// Obtém a CampanhaMarketing
        /// </summary>
        /// <param name="IDCampanhaMarketing">ID de CampanhaMarketing a ser retornado</param>
        /// <returns>CampanhaMarketing com o ID informado como parâmetro</returns>
        public CampanhaMarketing Get(long IDCampanhaMarketing)
        {
            // Reads the campaign by ID alone, with no business group filter. Returns null when the
            // ID does not exist. VIGENTE follows the same rule as GetList.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @",
                                     CURRENT_TIMESTAMP BETWEEN C.DATAINICIOVIGENCIA AND COALESCE(C.DATAFIMVIGENCIA, CURRENT_TIMESTAMP) VIGENTE
                                FROM CAMPANHAMARKETING C 
                               WHERE IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";
                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                return oSQL.OpenFirstOrDefault<CampanhaMarketing>();
            }
        }

        /// <summary>
        /// Obtém a CampanhaMarketing (Assíncrono)
        /// </summary>
        /// <param name="IDCampanhaMarketing">ID de CampanhaMarketing a ser retornado</param>
        /// <returns>CampanhaMarketing com o ID informado como parâmetro</returns>
        public async Task<CampanhaMarketing> GetAsync(long IDCampanhaMarketing)
        {
            // Same query and rules as Get.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @",
                                     CURRENT_TIMESTAMP BETWEEN C.DATAINICIOVIGENCIA AND COALESCE(C.DATAFIMVIGENCIA, CURRENT_TIMESTAMP) VIGENTE
                                FROM CAMPANHAMARKETING C 
                               WHERE IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";
                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                return await oSQL.OpenFirstOrDefaultAsync<CampanhaMarketing>();
            }
        }

        /// <summary>
        /// Obtém a listagem de CampanhaMarketing pelo ID do grupo empresarial
        /// </summary>
        /// <param name="IDGrupoEmpresarial">ID de Grupo Empresarial a ser pesquisado</param>
        /// <param name="ObjetivoCampanhaMarketing">Objetivo de Campanha a ser pesquisado</param>
        /// <returns>Listagem de CampanhaMarketing</returns>
        public List<CampanhaMarketing> GetListByIDGrupoEmpresarial(long IDGrupoEmpresarial, long? ObjetivoCampanhaMarketing)
        {
            // Filters by the group passed in, not by the group in the current context.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // VIGENTE here compares dates without time, so it stays 1 for the whole last day.
                // A campaign ending today at 10:00 still counts as current at 15:00. The goal join
                // is added only when a goal filter applies. DISTINCT stops a campaign from
                // repeating when several of its goal rows match.
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("EC") + @",
                                CASE WHEN DATE(CURRENT_DATE) BETWEEN DATE(EC.DATAINICIOVIGENCIA) AND DATE(COALESCE(EC.DATAFIMVIGENCIA, CURRENT_DATE)) THEN 1 ELSE 0 END AS VIGENTE
                                FROM CAMPANHAMARKETING EC
                                " + (ObjetivoCampanhaMarketing > 0 ? "INNER JOIN CAMPANHAMARKETINGOBJETIVO E ON EC.IDCAMPANHAMARKETING = E.IDCAMPANHAMARKETING" : "")
                                + @"
                                WHERE EC.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                // A null, zero or negative goal skips both the join and the filter, because a
                // lifted comparison with null is false. This condition must match the one that
                // adds the join, since alias E exists only when the join is present.
                if (ObjetivoCampanhaMarketing > 0)
                {
                    oSQL.SQL += " AND E.OBJETIVOSCAMPANHA = @OBJETIVOSCAMPANHA";
                    oSQL.ParamByName["OBJETIVOSCAMPANHA"] = ObjetivoCampanhaMarketing;
                }

                // Higher campaign IDs come first.
                oSQL.SQL += " ORDER BY EC.IDCAMPANHAMARKETING DESC";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;

                return oSQL.Open<CampanhaMarketing>();
            }
        }

        /// <summary>
        /// Obtém a listagem de CampanhaMarketing pelo ID do grupo empresarial
        /// </summary>
        /// <param name="IDGrupoEmpresarial">ID de Grupo Empresarial a ser pesquisado</param>
        /// <param name="IDCampanhaMarketingObjetivo">ID de Objetivo de Campanha a ser pesquisado</param>
        /// <returns>Listagem de CampanhaMarketing</returns>
        public async Task<List<CampanhaMarketing>> GetListByIDGrupoEmpresarialAsync(long IDGrupoEmpresarial, long? IDCampanhaMarketingObjetivo)
        {
            // Unlike the synchronous version, this one always joins goals. Campaigns without any
            // goal row are never returned, and VIGENTE is not computed.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("EC") + @"
                                FROM CAMPANHAMARKETING EC
                                INNER JOIN CAMPANHAMARKETINGOBJETIVO E ON EC.IDCAMPANHAMARKETING = E.IDCAMPANHAMARKETING
                                WHERE E.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                // Only null skips the goal filter. A zero value still produces the filter.
                if (IDCampanhaMarketingObjetivo.HasValue)
                {
                    oSQL.SQL += " AND E.IDCAMPANHAMARKETINGOBJETIVO = @IDCAMPANHAMARKETINGOBJETIVO";
                    oSQL.ParamByName["IDCAMPANHAMARKETINGOBJETIVO"] = IDCampanhaMarketingObjetivo;
                }
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;

                return await oSQL.OpenAsync<CampanhaMarketing>();
            }
        }

        /// <summary>
        /// Verifica a descrição no cadastrada passada como parametro ja existe atraves do grupo empresarial logado no momento e o ID do CampanhaMarketing
        /// </summary>
        /// <param name="IDCampanhaMarketing">ID da CampanhaMarketing a ser desconsiderada</param>
        /// <param name="Descricao">Descrição a ser verificada</param>
        /// <returns>True se existe Campanha de marketing, false se não existe</returns>
        public bool VerificaDescricaoJaCadastrada(long IDCampanhaMarketing, string Descricao)
        {
            // The group comes from the current context, so the check only sees campaigns of that
            // group.
            long IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The campaign's own ID is excluded, so saving it again with an unchanged
                // description is not a duplicate. For a campaign not yet saved, an ID that matches
                // no row makes the check cover the whole group. A null description matches nothing
                // under SQL comparison, so the result is false.
                oSQL.SQL = @"SELECT COUNT(IDCAMPANHAMARKETING)
                                FROM CAMPANHAMARKETING
                                WHERE IDCAMPANHAMARKETING <> @IDCAMPANHAMARKETING AND DESCRICAO = @DESCRICAO AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;

                return oSQL.OpenFirstOrDefault<int>() > 0;
            }
        }

        /// <summary>
        /// Verifica se a Campanha de Marketing possui cadastrado objetivos
        /// </summary>
        /// <param name="IDCampanhaMarketing">ID da CampanhaMarketing</param>
        /// <returns>True when exist any CampanhaMarketingObjetivo and False when CampanhaMarketingObjetivo not exists</returns>
        public bool PossuiCadastroCampanhaMarketingObjetivo(long IDCampanhaMarketing)
        {
            // Only the presence of rows matters. No column value is used.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                          IDCAMPANHAMARKETINGOBJETIVO
                             FROM CAMPANHAMARKETINGOBJETIVO 
                             WHERE IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING
                                   ";

                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                return oSQL.Open<Lead>().Any();
            }
        }


        /// <summary>
        /// Verifica se a Campanha de Marketing possui cadastrado parceiros
        /// </summary>
        /// <param name="IDCampanhaMarketing">ID da CampanhaMarketing</param>
        /// <returns>True when exist any CampanhaMarketingParceiros and False when CampanhaMarketingParceiros not exists</returns>
        public bool PossuiCadastroCampanhaMarketingParceiros(long IDCampanhaMarketing)
        {
            // Only the presence of rows matters. No column value is used.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                          IDCAMPANHAMARKETINGPARCEIROS
                             FROM CAMPANHAMARKETINGPARCEIROS 
                             WHERE IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING
                                   ";

                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                return oSQL.Open<Lead>().Any();
            }
        }

        /// <summary>
        /// Verifica se a Campanha de Marketing possui cadastrado em ação
        /// </summary>
        /// <param name="IDCampanhaMarketing">ID da CampanhaMarketing</param>
        /// <returns>True when exist any CampanhaMarketingAcao and False when CampanhaMarketingAcao not exists</returns>
        public bool PossuiCadastroCampanhaMarketingAcao(long IDCampanhaMarketing)
        {
            // Only the presence of rows matters. No column value is used.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                          IDCAMPANHAMARKETINGACAO
                             FROM CAMPANHAMARKETINGACAO 
                             WHERE IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING
                                   ";

                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                return oSQL.Open<Lead>().Any();
            }
        }


        /// <summary>
        /// Verifica se a Campanha de Marketing possui algum cadastrado com situação publicado
        /// </summary>
        /// <param name="IDCampanhaMarketing">ID da CampanhaMarketing</param>
        /// <returns>True quando possui uma campanha publicada ou false quando não possui</returns>
        public bool PossuiAcaoPublicada(long IDCampanhaMarketing)
        {
            // Selecting the constant 1 separates a match (1) from no match (the null default of
            // int?). The method is false when the campaign has no action with SITUACAO 1.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                          1
                             FROM CAMPANHAMARKETINGACAO 
                             WHERE IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING
                             AND SITUACAO = 1";

                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                return oSQL.OpenFirstOrDefault<int?>() == 1;
            }
        }

        /// <summary>
        /// Obtém o container de Campanha de Marketing de acordo com o ID de envio
        /// </summary>
        /// <param name="IDServiceEmail">ID de envio iniciado pelo serviço</param>
        /// <returns>ContainerCampanhaMarketingEmail</returns>
        public ContainerCampanhaMarketingEmail GetContainerEmail(long IDServiceEmail)
        {
            // Finds the partner and the registering user behind a sent e-mail. Because of the
            // inner join, nothing is returned when the e-mail row has no matching partner row. If
            // the send ID appears in several rows, only the first is used.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                             CP.IDPARCEIRO,
                                 C.IDUSUARIOCADASTRO AS IDUSUARIO
                             FROM CAMPANHAMARKETINGACAOPARCEIROEMAIL C
                             INNER JOIN CAMPANHAMARKETINGPARCEIROS CP ON CP.IDCAMPANHAMARKETINGPARCEIROS = C.IDCAMPANHAMARKETINGPARCEIRO
                             WHERE C.IDSERVICEEMAIL = @IDSERVICEEMAIL";

                oSQL.ParamByName["IDSERVICEEMAIL"] = IDServiceEmail;

                return oSQL.OpenFirstOrDefault<ContainerCampanhaMarketingEmail>();
            }
        }

        /// <summary>
        /// Salva o CampanhaMarketing
        /// </summary>
        /// <param name="CampanhaMarketing">CampanhaMarketing a ser persistido</param>
        public void Salvar(CampanhaMarketing CampanhaMarketing)
        {
            base.SaveChanges(CampanhaMarketing);
        }

        /// <summary>
        /// Salva o CampanhaMarketing (Assíncrono)
        /// </summary>
        /// <param name="CampanhaMarketing">CampanhaMarketing a ser persistido</param>
        public async Task SalvarAsync(CampanhaMarketing CampanhaMarketing)
        {
            await base.SaveChangesAsync(CampanhaMarketing);
        }

        /// <summary>
        /// Remove a CampanhaMarketing
        /// </summary>
        /// <param name="IDCampanhaMarketing">CampanhaMarketing a ser removido</param>
        public void Remover(long IDCampanhaMarketing)
        {
            base.Remove(IDCampanhaMarketing);
        }

        /// <summary>
        /// Totals VALOR over the invoice view for the branch in the current context. Without an end
        /// date, only rows on exactly the start date are counted. With an end date, the range
        /// includes both ends. The product and product class filters can be combined and are joined
        /// with AND.
        /// </summary>
        public async Task<decimal> GetValorVendasAnoAnterior(DateTime dataInicio, DateTime? dateFim = default, long? IDProduto = default, long? IDClasseDeProduto = default)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                
                string strDatas = "AND VIEW_LOCALNOTAFISCAL.DATA = @DATAINICIO";
                if (dateFim != null)
                {
                    strDatas = "AND VIEW_LOCALNOTAFISCAL.DATA BETWEEN @DATAINICIO AND @DATAFIM";
                }

                string strIDProduto = string.Empty;
                if (IDProduto != null)
                {
                    strIDProduto = "AND VIEW_LOCALNOTAFISCAL.IDPRODUTO = @IDPRODUTO";
                }


                string strIDClasseDeProduto = string.Empty;
                if (IDClasseDeProduto != null)
                {
                    strIDClasseDeProduto = "AND VIEW_LOCALNOTAFISCAL.IDPRODUTO IN (SELECT IDPRODUTO FROM PRODUTOCLASSE WHERE IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO)";
                }

                // Each optional clause and its parameter are added under the same null check.
                // Adding one without the other would leave the query with an unbound or unused
                // parameter.
                oSQL.SQL = $@"SELECT SUM(VALOR) TOTAL FROM VIEW_LOCALNOTAFISCAL
                 WHERE VIEW_LOCALNOTAFISCAL.IDFILIAL = @IDFILIAL
                {strDatas}
                {strIDProduto}
                {strIDClasseDeProduto}";

                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                // Only the date part is passed, so any time on either bound is dropped.
                oSQL.ParamByName["DATAINICIO"] = dataInicio.Date;
                if (dateFim != null)
                {
                    oSQL.ParamByName["DATAFIM"] = dateFim.Value.Date;
                }
                if (IDProduto != null)
                {
                    oSQL.ParamByName["IDPRODUTO"] = IDProduto.Value;
                }
                if (IDClasseDeProduto != null)
                {
                    oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto.Value;
                }

                return await oSQL.OpenFirstOrDefaultAsync<decimal>();
            }
        }
        /// <summary>
        /// The marketing campaigns in force now in which the partner takes part, by description;
        /// none for a partner who unsubscribed from campaigns.
        /// </summary>
        public async Task<List<CampanhaMarketing>> GetListVigentesPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("C") + @"
                                FROM CAMPANHAMARKETING C
                               INNER JOIN CAMPANHAMARKETINGPARCEIROS CP ON CP.IDCAMPANHAMARKETING = C.IDCAMPANHAMARKETING
                               WHERE CP.IDPARCEIRO = @IDPARCEIRO
                                 AND CURRENT_TIMESTAMP BETWEEN C.DATAINICIOVIGENCIA AND COALESCE(C.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                 AND NOT EXISTS (SELECT 1 FROM CAMPANHAMARKETINGPARCEIRODESCADASTRADO D WHERE D.IDPARCEIRO = CP.IDPARCEIRO)
                               ORDER BY C.DESCRICAO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<CampanhaMarketing>();
            }
        }
    }
}
