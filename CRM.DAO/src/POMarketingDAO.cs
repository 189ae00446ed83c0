/*
 * Reads and writes POMarketing plans and assembles the listing, approval and version-history views
 * that join plans to their versions and budget data. Save and remove delegate to the AbstractDAO
 * base, and reads build SQL on a per-call ISQLQuery that is disposed at the end of each using
 * block. PreparaSQLGet is the shared builder for the simple reads. The listing, approval and
 * history queries take the group, user and branch from Contexto.Instance rather than from
 * arguments. Budget totals are computed in SQL from twelve monthly columns.
 */
using CRM.Entidades.container.POMarketing;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using System;

namespace CRM.DAO.dao
{
    public class POMarketingDAO : AbstractDAO<POMarketing>
    {
        /// <summary>
        /// Both arguments are optional and go to the base constructor unchanged.
        /// </summary>
        public POMarketingDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Joins the plan to the row of its highest NUMEROVERSAO. When a version id is given, the
        /// subquery only sees that version, so MAX picks it. For example, with versions 1, 2 and 3,
        /// no argument yields 3, and the id of version 2 yields 2. ULTIMAVERSAO joins the version
        /// number with itself around ' - ', so 3 gives "3 - 3". Returns the first row or the
        /// default.
        /// </summary>
        public POMarketing Get(long IDPOMarketing, long? IDPOMarketingVersao = null)
        {
            var where = "";
            if (IDPOMarketingVersao != null)
            {
                where = $@" WHERE IDPOMARKETINGVERSAO = {IDPOMarketingVersao} ";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
                    $@"SELECT {GetStringPersistableAttributes("F")},V.NUMEROVERSAO AS NUMEROULTIMAVERSAO, V.NUMEROVERSAO||' - '||V.NUMEROVERSAO AS ULTIMAVERSAO, V.IDPOMARKETINGVERSAO AS IDPOMARKETINGVERSAO
                                FROM POMARKETING F
                                INNER JOIN (SELECT IDPOMARKETING, MAX(NUMEROVERSAO) AS NUMEROVERSAO FROM POMARKETINGVERSAO {where} GROUP BY IDPOMARKETING) NV ON F.IDPOMARKETING = NV.IDPOMARKETING
                                INNER JOIN POMARKETINGVERSAO V ON V.IDPOMARKETING = NV.IDPOMARKETING AND V.NUMEROVERSAO = NV.NUMEROVERSAO
                                WHERE F.IDPOMARKETING = @IDPOMARKETING";
                oSQL.ParamByName["IDPOMARKETING"] = IDPOMarketing;
                // The inner joins mean a plan with no version row, or a version id belonging to
                // another plan, gives no row at all.
                return oSQL.OpenFirstOrDefault<POMarketing>();
            }
        }


        /// <summary>
        /// Runs PreparaSQLGet with no filters, returning every POMARKETING row.
        /// </summary>
        public List<POMarketing> GetListPOMarketing()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<POMarketing>();
            }
        }

        /// <summary>
        /// When apenasAtivos is true, rows with SITUACAO 3 are left out. A null SITUACAO is still
        /// returned.
        /// </summary>
        public async Task<List<POMarketing>> GetListPOMarketingAsync(bool apenasAtivos = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, null, null, apenasAtivos);
                return await oSQL.OpenAsync<POMarketing>(false);
            }
        }

        /// <summary>
        /// The id is placed in the statement text. FirstOrDefault yields null when no row matches.
        /// </summary>
        public POMarketing GetPOMarketingPorId(long IDPOMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("M")} FROM POMARKETING M WHERE IDPOMARKETING = { IDPOMarketing }";
                return oSQL.Open<POMarketing>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Uses the shared builder, so here the id is bound as a parameter. The result is reduced
        /// to its first element, or the default when empty.
        /// </summary>
        public async Task<POMarketing> GetPOMarketingPorIdAsync(long IDPOMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDPOMarketing);
                return (await oSQL.OpenAsync<POMarketing>(false)).ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// The ids are joined with commas into the IN list, so [1, 2] gives IN(1,2).
        /// </summary>
        public List<POMarketing> GetPOMarketinListIDPOMarketingPorId(List<long> ListIDPOMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + " FROM POMARKETING WHERE IDPOMARKETING IN(" + string.Join(",", ListIDPOMarketing) + ")";
                return oSQL.Open<POMarketing>();
            }
        }

        /// <summary>
        /// Returns true when the shared builder's query, filtered by the given id, returns at least
        /// one row.
        /// </summary>
        public bool PossuiPOMarketingDescricao(long IDPOMarketing, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDPOMarketing, Descricao);
                return oSQL.Open<POMarketing>().Count() > 0;
            }
        }

        /// <summary>
        /// The inner joins keep only plans that have a version with a POMARKETINGGERAL row.
        /// CONFIGURADORMARKETING is matched only on the group, so each plan row repeats once per
        /// configuration of that group. DISTINCT collapses those repeats back to one row per plan.
        /// </summary>
        public List<ContainerPOMarketingListagem> GetContainerListagem()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
                     $@"SELECT DISTINCT POM.IDPOMARKETING AS IDPOMARKETING,
		                                    POM.CODIGO AS CODIGO,
		                                    POM.IDUSUARIO AS IDUSUARIO,
		                                    POM.IDREGIAO AS IDREGIAO,
		                                    POM.ANO AS ANO,
		                                    POM.SITUACAO AS SITUACAO
		                                    FROM POMARKETING POM
		                                    INNER JOIN POMARKETINGVERSAO POMV ON POMV.IDPOMARKETING = POM.IDPOMARKETING
		                                    INNER JOIN POMARKETINGGERAL POMG ON POMG.IDPOMARKETINGVERSAO = POMV.IDPOMARKETINGVERSAO
		                                    INNER JOIN CONFIGURADORMARKETING CPOM ON CPOM.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                            ";
                // Web context: lists plans of every user returned by SP_USUARIOHIERARQUIA for the
                // current user. Smart context: lists only the current user's own plans. Any other
                // context type adds no WHERE, so plans of all users come back.
                switch (Contexto.Instance.Tipo)
                {
                    case contexto.TipoContexto.Web:
                        oSQL.SQL += $@" WHERE POM.IDUSUARIO IN(SELECT* FROM SP_USUARIOHIERARQUIA(@IDUSUARIO))";
                        break;
                    case contexto.TipoContexto.Smart:
                        oSQL.SQL += $@" WHERE POM.IDUSUARIO = @IDUSUARIO";
                        break;
                }

                // Both parameters are bound on every path, including when the appended filter does
                // not use IDUSUARIO.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.Open<ContainerPOMarketingListagem>().ToList();
            }
        }

        public void Salvar(POMarketing POMarketing)
        {
            SaveChanges(POMarketing);
        }

        public async Task SalvarAsync(POMarketing POMarketing)
        {
            await SaveChangesAsync(POMarketing);
        }

        public void Excluir(long IDPOMarketing)
        {
            Remove(IDPOMarketing);
        }

        /// <summary>
        /// The WHERE 1 = 1 base lets each optional filter be appended with a leading AND. The id
        /// parameter is bound only when the id filter is added.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPOMarketing = null, string Descricao = null, bool apenasAtivos = false)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + " FROM POMARKETING\r\n                           WHERE 1 = 1 ";

            if (IDPOMarketing.HasValue)
            {
                oSQL.SQL += " AND IDPOMARKETING = @IDPOMARKETING ";
                oSQL.ParamByName["IDPOMARKETING"] = IDPOMarketing;
            }

            if (apenasAtivos)
            {
                // COALESCE turns a null SITUACAO into 0, so such rows pass the filter.
                oSQL.SQL += " AND COALESCE(SITUACAO, 0) <> 3 ";
            }
        }

        /// <summary>
        /// Lists the latest version of each plan in the current branch and group, excluding
        /// SITUACAO 0 and 3. A plan appears only when the current user holds an active process role
        /// on a stage of the approval rule configured for that plan's year and group. ORCAMENTO
        /// sums price times each month's distributed quantity, with missing quantities counted as
        /// 0. For example, price 10 with quantity 2 in month 1 and 3 in month 5 gives 50. PROJETADO
        /// is the twelve-month VALORMES total from activity planning per POMARKETINGGERAL. GROUP BY
        /// 1 through 11 covers every selected column up to PROJETADO.
        /// </summary>
        public List<ContainerPOMarketingAprovacao> GetListPOMarketingAprovacao()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
                    $@"SELECT
                                MV.IDPOMARKETING,
                                MV.IDPOMARKETINGVERSAO,
                                M.CODIGO,
	                            M.IDUSUARIOCADASTRO AS IDUSUARIO,
	                            U.NOME AS DESCRICAOUSUARIO,
	                            R.IDREGIAO,
	                            R.NOME AS DESCRICAOREGIAO,
	                            MV.NUMEROVERSAO AS NUMEROVERSAO,
	                            M.ANO,
                                M.SITUACAO,
	                            PA.PROJETADO,
	                            SUM(MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES1, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES2, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES3, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES4, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES5, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES6, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES7, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES8, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES9, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES10, 0)+
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES11, 0)+
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES12, 0)) AS ORCAMENTO
	                            FROM POMARKETING M
	                            INNER JOIN USUARIO U ON M.IDUSUARIOCADASTRO = U.IDUSUARIO
	                            INNER JOIN REGIAO R ON M.IDREGIAO = R.IDREGIAO
	                            INNER JOIN (SELECT IDPOMARKETING, MAX(NUMEROVERSAO) AS NUMEROVERSAO FROM POMARKETINGVERSAO GROUP BY IDPOMARKETING) AS NV ON M.IDPOMARKETING = NV.IDPOMARKETING
	                            INNER JOIN POMARKETINGVERSAO MV ON M.IDPOMARKETING = MV.IDPOMARKETING AND MV.NUMEROVERSAO = NV.NUMEROVERSAO
	                            INNER JOIN POMARKETINGGERAL MG ON MV.IDPOMARKETINGVERSAO = MG.IDPOMARKETINGVERSAO 
			                INNER JOIN CONFIGURADORMARKETING CONFIG ON CONFIG.ANO = M.ANO AND M.IDGRUPOEMPRESARIAL = CONFIG.IDGRUPOEMPRESARIAL
		                    INNER JOIN REGRAAPROVACAOMARKETINGETAPA ETAPA ON ETAPA.IDREGRAAPROVACAOMARKETING = CONFIG.IDREGRAAPROVACAOMARKETING
                                INNER JOIN REGRAAPROVACAOMARKETINGETAPAPAPELPROCESSO RAMEPP ON RAMEPP.IDREGRAAPROVACAOMARKETINGETAPA = ETAPA.IDREGRAAPROVACAOMARKETINGETAPA
			                    INNER JOIN PAPELPROCESSOUSUARIO PPU ON PPU.ATIVO = 1 AND PPU.IDPAPELPROCESSO = RAMEPP.IDPAPELPROCESSO AND PPU.IDFILIAL = M.IDFILIAL AND PPU.IDUSUARIO = @IDUSUARIO
	                            LEFT JOIN POMARKETINGPOTENCIALORCAMENTO MPO ON MG.IDPOMARKETINGGERAL = MPO.IDPOMARKETINGGERAL 
	                            LEFT JOIN POMARKETINGDISTRIBUICAOORCAMENTO MDO ON MPO.IDPOMARKETINGPOTENCIALORCAMENTO = MDO.IDPOMARKETINGPOTENCIALORCAMENTO
                                LEFT JOIN POMARKETINGPRODUTO MPROD ON MG.IDPOMARKETINGGERAL = MPROD.IDPOMARKETINGGERAL AND MDO.IDPRODUTO = MPROD.IDPRODUTO
	                            LEFT JOIN (select IDPOMARKETINGGERAL, Sum(COALESCE(VALORMES1, 0) +
		                            COALESCE(VALORMES2, 0) +
		                            COALESCE(VALORMES3, 0) +
		                            COALESCE(VALORMES4, 0) +
		                            COALESCE(VALORMES5, 0) +
		                            COALESCE(VALORMES6, 0) +
		                            COALESCE(VALORMES7, 0) +
		                            COALESCE(VALORMES8, 0) +
		                            COALESCE(VALORMES9, 0) +
		                            COALESCE(VALORMES10, 0)+
		                            COALESCE(VALORMES11, 0)+
		                            COALESCE(VALORMES12, 0))  AS PROJETADO from POMARKETINGPLANEJAMENTODEATIVIDADE group by 1) PA ON MG.IDPOMARKETINGGERAL = PA.IDPOMARKETINGGERAL
	                            WHERE M.IDFILIAL = @IDFILIAL AND M.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND M.SITUACAO <> 0 AND M.SITUACAO <> 3
	                            GROUP BY 1,2,3,4,5,6,7,8,9,10,11";

                // Group, user and branch come from the current Contexto.Instance, not from
                // arguments.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                return oSQL.Open<ContainerPOMarketingAprovacao>().ToList();
            }
        }

        /// <summary>
        /// Returns every version of one plan that has a POMARKETINGGERAL row, newest version first.
        /// ORCAMENTO and PROJETADO are computed as in the approval list. SITUACAOBLOQUEIO comes
        /// from the POMARKETINGBLOQUEIO row with the latest DATAHORASOLICITACAO for that version,
        /// and is null when the version has none. GROUP BY 1 through 7 covers every column from
        /// IDPOMARKETING to PROJETADO.
        /// </summary>
        public List<ContainerPOMarketingHistoricoVersao> GetListPOMarketingHistoricoVersao(long IDPOMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
                    $@"SELECT
                                MV.IDPOMARKETING,
                                MV.IDPOMARKETINGVERSAO,
				                MV.NUMEROVERSAO AS NUMEROVERSAO,
	                            M.ANO,
                                M.SITUACAO,
                                PMB2.SITUACAO AS SITUACAOBLOQUEIO,
	                            PA.PROJETADO,
	                            SUM(MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES1, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES2, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES3, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES4, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES5, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES6, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES7, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES8, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES9, 0) +
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES10, 0)+
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES11, 0)+
		                            MPROD.PRECOVENDAORCAMENTO * COALESCE(MDO.QUANTIDADEMES12, 0)) AS ORCAMENTO
	                            FROM POMARKETING M
	                            INNER JOIN POMARKETINGVERSAO MV ON M.IDPOMARKETING = MV.IDPOMARKETING 
	                            INNER JOIN POMARKETINGGERAL MG ON MV.IDPOMARKETINGVERSAO = MG.IDPOMARKETINGVERSAO 
	                            LEFT JOIN POMARKETINGPOTENCIALORCAMENTO MPO ON MG.IDPOMARKETINGGERAL = MPO.IDPOMARKETINGGERAL 
	                            LEFT JOIN POMARKETINGDISTRIBUICAOORCAMENTO MDO ON MPO.IDPOMARKETINGPOTENCIALORCAMENTO = MDO.IDPOMARKETINGPOTENCIALORCAMENTO
					            LEFT JOIN POMARKETINGPRODUTO MPROD ON MG.IDPOMARKETINGGERAL = MPROD.IDPOMARKETINGGERAL AND MDO.IDPRODUTO = MPROD.IDPRODUTO
	                            LEFT JOIN (select IDPOMARKETINGGERAL, Sum(COALESCE(VALORMES1, 0) +
		                            COALESCE(VALORMES2, 0) +
		                            COALESCE(VALORMES3, 0) +
		                            COALESCE(VALORMES4, 0) +
		                            COALESCE(VALORMES5, 0) +
		                            COALESCE(VALORMES6, 0) +
		                            COALESCE(VALORMES7, 0) +
		                            COALESCE(VALORMES8, 0) +
		                            COALESCE(VALORMES9, 0) +
		                            COALESCE(VALORMES10, 0)+
		                            COALESCE(VALORMES11, 0)+
		                            COALESCE(VALORMES12, 0))  AS PROJETADO from POMARKETINGPLANEJAMENTODEATIVIDADE group by 1) PA ON MG.IDPOMARKETINGGERAL = PA.IDPOMARKETINGGERAL
				                LEFT JOIN (SELECT IDPOMARKETINGVERSAO, MAX(DATAHORASOLICITACAO) AS DATAHORASOLICITACAO FROM POMARKETINGBLOQUEIO GROUP BY 1) PMB ON MV.IDPOMARKETINGVERSAO = PMB.IDPOMARKETINGVERSAO 
				                LEFT JOIN POMARKETINGBLOQUEIO PMB2 ON PMB.IDPOMARKETINGVERSAO = PMB2.IDPOMARKETINGVERSAO AND PMB2.DATAHORASOLICITACAO = PMB.DATAHORASOLICITACAO
	                            WHERE M.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND M.IDPOMARKETING = @IDPOMARKETING
	                            GROUP BY 1,2,3,4,5,6,7  ORDER BY MV.NUMEROVERSAO DESC";

                // The group is bound from Contexto.Instance, so a plan from another group returns
                // an empty list.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDPOMARKETING"] = IDPOMarketing;

                return oSQL.Open<ContainerPOMarketingHistoricoVersao>().ToList();
            }
        }
    }
}
