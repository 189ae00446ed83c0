/*
 * Runs product queries for ProdutoDAO. Each public method creates its own ISQLQuery from
 * Contexto.Util, writes the SQL text and named parameters, and maps rows through Open, OpenAsync
 * or OpenFirstOrDefault. PreparaSQLGetListVigentesByCampanhaTroca only fills a query the caller
 * passes in and does not run it. For several optional IDs, null or -1 means no filter; in the
 * methods that append text, extra conditions go onto a base WHERE ahead of any ORDER BY or LIMIT.
 * User and branch scope is read from Contexto.Instance at call time.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Collections.Generic;
using CRM.Entidades.container;
using System.Threading.Tasks;
using System;
using System.Linq;

namespace CRM.DAO.dao
{
    public partial class ProdutoDAO : AbstractDAO<Produto>
    {
        /// <summary>
        /// Fills the caller's oSQL with a query for products that have at least one value row in
        /// force now in campaign IDPVCampanhaTroca; it sets SQL and parameters and leaves running
        /// it to the caller. The window is inclusive at both ends. A null end date counts as open,
        /// because COALESCE replaces it with CURRENT_TIMESTAMP.
        /// </summary>
        private void PreparaSQLGetListVigentesByCampanhaTroca(long IDPVCampanhaTroca, ISQLQuery oSQL, long? IDCultura = null)
        {
            string filtroAdicionalCultura = string.Empty;

            // IDCultura null or -1 adds no culture condition and leaves filtroAdicionalCultura
            // empty, so the interpolation below inserts nothing.
            if (IDCultura != null && IDCultura != -1)
            {
                // A product with no active PRODUTOCULTURA rows always passes; a product with
                // active rows passes only if one of them is the requested culture. Example: a
                // product linked only to cultures 3 and 4 is kept for IDCultura 3 and dropped for
                // 5, while a product with no culture links is kept for both.
                filtroAdicionalCultura = $@"
						AND (
							CASE 
								WHEN 
									EXISTS (SELECT 1 FROM PRODUTOCULTURA PC WHERE PC.IDPRODUTO = P.IDPRODUTO AND PC.ATIVO = 1)
								THEN 
									EXISTS(SELECT 1 FROM PRODUTOCULTURA PC WHERE PC.IDPRODUTO = P.IDPRODUTO AND PC.IDCULTURA = @IDCULTURA AND PC.ATIVO = 1)
								ELSE 
									TRUE
								END
						) ";
                // Bound only when the culture filter is added, since @IDCULTURA appears nowhere
                // else in the text.
                oSQL.ParamByName["IDCULTURA"] = IDCultura.Value;
            }
            // The culture text is spliced in after the EXISTS, so it begins with AND and relies on
            // the WHERE already holding one condition.
            oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("P")}
                                FROM
	                                PRODUTO P
                                WHERE
	                                EXISTS (SELECT 1 
			                                FROM PVCAMPANHATROCAPRODUTOAGRICOLAVALOR VA
			                                JOIN PVCAMPANHATROCAPRODUTOAGRICOLA PA 
				                                ON PA.IDPVCAMPANHATROCAPRODUTOAGRICOLA = VA.IDPVCAMPANHATROCAPRODUTOAGRICOLA
			                                WHERE PA.IDPRODUTO = P.IDPRODUTO
			                                AND PA.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
			                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(VA.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(VA.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))
                                    {filtroAdicionalCultura}
                                ORDER BY 
                                    P.DESCRICAO";
            // The campaign ID is bound in every case, because the EXISTS always refers to it.
            oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;
        }

        /// <summary>
        /// Lists input-package items of technology-level potentials that are in force today and
        /// visible to the current user: one row per package item, ordered by product description
        /// and mapped onto Produto. KEYFIELDNAME carries the package item ID. QUANT is the summed
        /// LOCALNOTAFISCAL quantity of the product, null when there are no such rows. VALOR and
        /// VALOREMDOLAR use the package item's own figures and fall back to the PRECOPRODUTO row in
        /// force today. Units with sigla N/A exclude the product.
        /// </summary>
        public List<Produto> GetProdutosPorPotencialNivelTecnologico(long? IDPotencialNivelTecnologico, long? IDSafra, long? IDLocal)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Default local filter: with no IDLocal, the quantity sum covers only locals that
				// are active and not eliminated. A null ATIVO counts as active and a null
				// ELIMINADO as not eliminated.
				string wLocalNF = string.Format(@" AND LNF.IDLOCAL IN (SELECT IDLOCAL FROM LOCAL WHERE COALESCE(LOCAL.ATIVO, 1) = 1 AND COALESCE(LOCAL.ELIMINADO,0) = 0)");
				// string.Format writes null arguments as empty text, so an absent safra or
				// potential adds nothing to the query.
				string wSafraNF = null;
				string wPotTec = null;
				// A given IDLocal other than -1 replaces the default list with that single local,
				// so the active and eliminated checks no longer apply.
				if (IDLocal != null && IDLocal != -1)
					wLocalNF = string.Format(" AND LNF.IDLOCAL = {0}", IDLocal);

				// A safra other than null or -1 restricts the quantity sum to that safra only; it
				// does not filter the packages themselves.
				if (IDSafra != null && IDSafra != -1)
					wSafraNF = string.Format(" AND LNF.IDSAFRA = {0}", IDSafra);

				// The potential filter, unlike the local and safra ones, lands in the outer WHERE
				// and limits which package rows are returned.
				if (IDPotencialNivelTecnologico != null && IDPotencialNivelTecnologico != -1)
					wPotTec = string.Format(" AND PNT.IDPOTENCIALNIVELTECNOLOGICO = {0}", IDPotencialNivelTecnologico);

				// {0} and {1} go into the LOCALNOTAFISCAL subquery of both branches, and {2} into
				// both outer WHEREs, so the filters act on the two branches alike. Example:
				// IDLocal 5, IDSafra null and potential 7 give {0} = AND LNF.IDLOCAL = 5, {1}
				// empty and {2} = AND PNT.IDPOTENCIALNIVELTECNOLOGICO = 7. The first branch admits
				// products granted by product in USUARIOPRODUTO; the second admits those granted
				// by class (UP.IDPRODUTO null, class active). UNION drops rows found by both
				// branches and takes its column names from the first branch.
				oSQL.SQL = string.Format(@"with listprodutos as (
                                                                        SELECT DISTINCT PI.IDPACOTEINSUMOS AS KEYFIELDNAME,
                                                                        P.IDPRODUTO, 
                                                                        P.CODIGO, 
                                                                        P.DESCRICAO, 
                                                                        P.IDUNIDADEDEMEDIDA IDUNIDADEDEMEDIDAPADRAO, 
                                                                        UM.SIGLA UNIDADEDEMEDIDAPADRAO, 
                                                                        P.IDUNIDADEDEMEDIDAVENDA,
                                                                        UMV.SIGLA DESCRICAO_UNIDADEDEMEDIDAVENDA, 
                                                                        P.QUANTIDADEAPRESENTACAO, 
                                                                        COALESCE(PI.PRECO, PP.VALOR) VALOR, 
                                                                        COALESCE(PI.VALOREMDOLAR, PP.VALOREMDOLAR) VALOREMDOLAR, 
                                                                        PI.DATAENTREGA, 
                                                                        PNT.IDPOTENCIALNIVELTECNOLOGICO,
                                                                        PNT.IDNIVELTECNOLOGICO, 
                                                                        NT.DESCRICAO NT_DESCRICAO, 
                                                                        PNT.IDSAFRA, 
                                                                        S.DESCRICAO S_DESCRICAO, 
                                                                        PNT.IDFILIAL, 
                                                                        PNT.VALOR VALORPACOTE, 
                                                                        PI.IDPACOTEINSUMOS, 
                                                                        PI.QUANTIDADE, 
                                                                        PI.QUANTIDADEMINIMA, 
                                                                        COALESCE(L.ENDERECO, '') LOCAL_DESCRICAO, 
                                                                        LNF.QUANT,
                                                                        COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                                        CDP.IDCLASSEDEPRODUTO,
                                                                        CDP.DESCRICAO CLASSEDEPRODUTO,
                                                                        CAST(NULL AS NUMERIC) AS AREA
                                                                         FROM POTENCIALNIVELTECNOLOGICO PNT 
                                                                        INNER JOIN PACOTEINSUMOS PI ON PI.IDPOTENCIALNIVELTECNOLOGICO = PNT.IDPOTENCIALNIVELTECNOLOGICO
                                                                         AND CURRENT_DATE BETWEEN COALESCE(PI.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(PI.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                        LEFT JOIN SAFRA S ON S.IDSAFRA = PNT.IDSAFRA
                                                                        LEFT JOIN NIVELTECNOLOGICO NT ON NT.IDNIVELTECNOLOGICO = PNT.IDNIVELTECNOLOGICO
                                                                        INNER JOIN PRODUTO P ON P.IDPRODUTO = PI.IDPRODUTO
                                                                         AND COALESCE(P.ATIVO, 1) = 1
                                                                        INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                                                                        INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                        INNER JOIN USUARIOPRODUTO UP ON UP.IDPRODUTO = P.IDPRODUTO
                                                                         AND UP.IDPRODUTO > 0
                                                                         AND UP.IDUSUARIO = @IDUSUARIO
                                                                         AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                        INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                                                                         AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)
                                                                        INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                                                                         AND UM.SIGLA <> 'N/A'
                                                                        INNER JOIN UNIDADEDEMEDIDA UMV ON UMV.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA 
                                                                         AND UMV.SIGLA <> 'N/A'
                                                                        LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = P.IDPRODUTO 
                                                                         AND PP.DATAINICIAL <= CURRENT_DATE 
                                                                         AND COALESCE(PP.DATAFINAL, CURRENT_DATE) >= CURRENT_DATE
                                                                         LEFT JOIN FILIAL F ON F.IDFILIAL = PNT.IDFILIAL
                                                                         LEFT JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                                                         LEFT JOIN (SELECT SUM(QUANTIDADE) AS QUANT, 
                                                                         IDPRODUTO 
                                                                         FROM LOCALNOTAFISCAL LNF 
                                                                         WHERE 1 = 1  
                                                                        {0} 
                                                                        {1}
                                                                         GROUP BY IDPRODUTO) LNF ON (LNF.IDPRODUTO = P.IDPRODUTO)
                                                                        WHERE 1=1
                                                                        {2} 
                                                                       
                                                                        UNION SELECT DISTINCT PI.IDPACOTEINSUMOS AS KEYFIELDNAME,
                                                                        P.IDPRODUTO, 
                                                                        P.CODIGO, 
                                                                        P.DESCRICAO, 
                                                                        P.IDUNIDADEDEMEDIDA IDUNIDADEDEMEDIDAPADRAO, 
                                                                        UM.SIGLA UNIDADEDEMEDIDAPADRAO, 
                                                                        P.IDUNIDADEDEMEDIDAVENDA,
                                                                        UMV.SIGLA UNIDADEDEMEDIDAVENDA, 
                                                                        P.QUANTIDADEAPRESENTACAO, 
                                                                        COALESCE(PI.PRECO, PP.VALOR) VALOR, 
                                                                        COALESCE(PI.VALOREMDOLAR, PP.VALOREMDOLAR) VALOREMDOLAR, 
                                                                        PI.DATAENTREGA, 
                                                                        PNT.IDPOTENCIALNIVELTECNOLOGICO,
                                                                        PNT.IDNIVELTECNOLOGICO, 
                                                                        NT.DESCRICAO NT_DESCRICAO, 
                                                                        PNT.IDSAFRA, 
                                                                        S.DESCRICAO S_DESCRICAO, 
                                                                        PNT.IDFILIAL, 
                                                                        PNT.VALOR VALORPACOTE, 
                                                                        PI.IDPACOTEINSUMOS, 
                                                                        PI.QUANTIDADE, 
                                                                        PI.QUANTIDADEMINIMA, 
                                                                        COALESCE(L.ENDERECO, '') LOCAL_DESCRICAO, 
                                                                        LNF.QUANT,
                                                                        COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                                        CDP.IDCLASSEDEPRODUTO,
                                                                        CDP.DESCRICAO CLASSEDEPRODUTO,
                                                                        CAST(NULL AS NUMERIC) AS AREA
                                                                         FROM POTENCIALNIVELTECNOLOGICO PNT 
                                                                        INNER JOIN PACOTEINSUMOS PI ON PI.IDPOTENCIALNIVELTECNOLOGICO = PNT.IDPOTENCIALNIVELTECNOLOGICO
                                                                        AND CURRENT_DATE BETWEEN COALESCE(PI.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(PI.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                        LEFT JOIN SAFRA S ON S.IDSAFRA = PNT.IDSAFRA
                                                                        LEFT JOIN NIVELTECNOLOGICO NT ON NT.IDNIVELTECNOLOGICO = PNT.IDNIVELTECNOLOGICO
                                                                        INNER JOIN PRODUTO P ON P.IDPRODUTO = PI.IDPRODUTO
                                                                        AND COALESCE(P.ATIVO, 1) = 1
                                                                        INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                                                                        INNER JOIN USUARIOPRODUTO UP ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                         AND UP.IDPRODUTO ISNULL 
                                                                        AND UP.IDUSUARIO = @IDUSUARIO
                                                                        AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                        INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                         AND CDP.ATIVO = 1
                                                                        INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                                                                                      AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)
                                                                        INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                                                                                               AND UM.SIGLA <> 'N/A'
                                                                          INNER JOIN UNIDADEDEMEDIDA UMV ON UMV.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA 
                                                                                                AND UMV.SIGLA <> 'N/A'
                                                                         LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = P.IDPRODUTO 
                                                                                            AND PP.DATAINICIAL <= CURRENT_DATE 
                                                                                            AND COALESCE(PP.DATAFINAL, CURRENT_DATE) >= CURRENT_DATE
                                                                         LEFT JOIN FILIAL F ON F.IDFILIAL = PNT.IDFILIAL
                                                                         LEFT JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                                                         LEFT JOIN (SELECT SUM(QUANTIDADE) AS QUANT, 
                                                                                     IDPRODUTO 
                                                                                FROM LOCALNOTAFISCAL LNF 
                                                                               WHERE 1= 1 
                                                                               {0}
                                                                               {1}
                                                                               GROUP BY IDPRODUTO) LNF ON (LNF.IDPRODUTO = P.IDPRODUTO)
                                                                        WHERE 1= 1 
                                                                           {2}
                                                                          )
                                                                        select * from listprodutos lp ORDER BY lp.DESCRICAO", wLocalNF, wSafraNF, wPotTec);

				oSQL.ParamByName["IDPOTENCIALNIVELTECNOLOGICO"] = IDPotencialNivelTecnologico;
                // The user is read at call time. Both branches require this user's grant period
                // and technician period to include today, with a null end counting as open.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.Open<Produto>();
			}
		}

		/// <summary>
		/// Searches machinery products whose class sits at the bottom of a four-level chain: the
		/// product's class (família, CDP1), its superior (linha, CDP2), that one's superior (marca,
		/// CDP3), and a root above it (grupo, CDP4, with no superior). The product and every level
		/// must have MAQUINARIO = 1. A chain that is shorter, longer or passes through a
		/// non-machinery class drops the product. A product linked to more than one qualifying
		/// class yields one row per class.
		/// </summary>
		public List<ContainerBuscaProdutoAvaliacaoTecnicaItem> BuscaProdutoAvaliacaoTecnicaItem(ContainerBuscaProdutoAvaliacaoTecnicaItem parametros)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				#region GERAR SQL

				oSQL.SQL = @"SELECT P.IDPRODUTO, 
                                     P.CODIGO, 
                                     P.DESCRICAO,
                                     P.IDGRUPOEMPRESARIAL,
                                     
                                     CDP1.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTOFAMILIA,
                                     CDP1.DESCRICAO AS CLASSEDEPRODUTOFAMILIA,
                                     CDP2.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTOLINHA,
                                     CDP2.DESCRICAO AS CLASSEDEPRODUTOLINHA,
                                     CDP3.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTOMARCA,
                                     CDP3.DESCRICAO AS CLASSEDEPRODUTOMARCA,
                                     CDP4.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTOGRUPO,
                                     CDP4.DESCRICAO AS CLASSEDEPRODUTOGRUPO
                                FROM PRODUTO P
                               INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                               INNER JOIN CLASSEDEPRODUTO CDP1 ON CDP1.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                              AND CDP1.MAQUINARIO = 1
                               INNER JOIN CLASSEDEPRODUTO CDP2 ON CDP2.IDCLASSEDEPRODUTO = CDP1.IDCLASSEDEPRODUTOSUPERIOR
                                                              AND CDP2.MAQUINARIO = 1
                               INNER JOIN CLASSEDEPRODUTO CDP3 ON CDP3.IDCLASSEDEPRODUTO = CDP2.IDCLASSEDEPRODUTOSUPERIOR
                                                              AND CDP3.MAQUINARIO = 1
                               INNER JOIN CLASSEDEPRODUTO CDP4 ON CDP4.IDCLASSEDEPRODUTO = CDP3.IDCLASSEDEPRODUTOSUPERIOR
                                                              AND CDP4.MAQUINARIO = 1
                                                              AND CDP4.IDCLASSEDEPRODUTOSUPERIOR IS NULL
                               WHERE P.MAQUINARIO = 1";

				#endregion GERAR SQL				

				#region INSERIR FILTROS

				// Every filter in parametros is optional: null IDs and null or empty texts add
				// nothing. Given filters are ANDed onto the WHERE, so all of them must hold
				// together.
				if (parametros.IDProduto != null)
				{
					oSQL.SQL += " AND P.IDPRODUTO = @IDPRODUTO";
					oSQL.ParamByName["IDPRODUTO"] = parametros.IDProduto;
				}

				if (!string.IsNullOrEmpty(parametros.Descricao))
				{
					oSQL.SQL += " AND P.DESCRICAO ILIKE @DESCRICAO";
					// Text filters match anywhere in the description and ignore case through
					// ILIKE; for example, Descricao trator becomes the pattern %trator%.
					oSQL.ParamByName["DESCRICAO"] = "%" + parametros.Descricao + "%";
				}

				if (parametros.IDClasseDeProdutoGrupo != null)
				{
					// Each hierarchy level has an ID filter and a text filter against its own
					// alias, so grupo always means CDP4 and família always means CDP1.
					oSQL.SQL += " AND CDP4.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTOGRUPO";
					oSQL.ParamByName["IDCLASSEDEPRODUTOGRUPO"] = parametros.IDClasseDeProdutoGrupo;
				}

				if (!string.IsNullOrEmpty(parametros.ClasseDeProdutoGrupo))
				{
					oSQL.SQL += " AND CDP4.DESCRICAO ILIKE @CLASSEDEPRODUTOGRUPO";
					oSQL.ParamByName["CLASSEDEPRODUTOGRUPO"] = "%" + parametros.ClasseDeProdutoGrupo + "%";
				}

				if (parametros.IDClasseDeProdutoMarca != null)
				{
					oSQL.SQL += " AND CDP3.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTOMARCA";
					oSQL.ParamByName["IDCLASSEDEPRODUTOMARCA"] = parametros.IDClasseDeProdutoMarca;
				}

				if (!string.IsNullOrEmpty(parametros.ClasseDeProdutoMarca))
				{
					oSQL.SQL += " AND CDP3.DESCRICAO ILIKE @CLASSEDEPRODUTOMARCA";
					oSQL.ParamByName["CLASSEDEPRODUTOMARCA"] = "%" + parametros.ClasseDeProdutoMarca + "%";
				}

				if (parametros.IDClasseDeProdutoLinha != null)
				{
					oSQL.SQL += " AND CDP2.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTOLINHA";
					oSQL.ParamByName["IDCLASSEDEPRODUTOLINHA"] = parametros.IDClasseDeProdutoLinha;
				}

				if (!string.IsNullOrEmpty(parametros.ClasseDeProdutoLinha))
				{
					oSQL.SQL += " AND CDP2.DESCRICAO ILIKE @CLASSEDEPRODUTOLINHA";
					oSQL.ParamByName["CLASSEDEPRODUTOLINHA"] = "%" + parametros.ClasseDeProdutoLinha + "%";
				}

				if (parametros.IDClasseDeProdutoFamilia != null)
				{
					oSQL.SQL += " AND CDP1.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTOFAMILIA";
					oSQL.ParamByName["IDCLASSEDEPRODUTOFAMILIA"] = parametros.IDClasseDeProdutoFamilia;
				}

				if (!string.IsNullOrEmpty(parametros.ClasseDeProdutoFamilia))
				{
					oSQL.SQL += " AND CDP1.DESCRICAO ILIKE @CLASSEDEPRODUTOFAMILIA";
					oSQL.ParamByName["CLASSEDEPRODUTOFAMILIA"] = "%" + parametros.ClasseDeProdutoFamilia + "%";
				}

				// ORDER BY is appended only after every filter, since AND text placed after it
				// would break the statement. Rows come grouped by grupo, marca, linha and família,
				// then by product.
				oSQL.SQL += " ORDER BY CDP4.DESCRICAO, CDP3.DESCRICAO, CDP2.DESCRICAO, CDP1.DESCRICAO, P.DESCRICAO";

				#endregion INSERIR FILTROS
				
				oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
				oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;

				return oSQL.Open<ContainerBuscaProdutoAvaliacaoTecnicaItem>();
			}
		}

		/// <summary>
		/// Finds the product whose CHAVEERP equals the given key and returns the first row, or the
		/// default when there is none. There is no ORDER BY, so if several products shared a key,
		/// the database decides which one comes first.
		/// </summary>
		public Produto GetProdutoPorChaveERP(string ChaveERP)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")} 
                                FROM PRODUTO P 
                               WHERE P.CHAVEERP = @CHAVEERP";
				oSQL.ParamByName["CHAVEERP"] = ChaveERP;

				return oSQL.OpenFirstOrDefault<Produto>();
			}
		}

		/// <summary>
		/// Returns the ID and description of the product with the given ID only when its
		/// description contains q, compared in upper case on both sides. The list is empty when the
		/// description does not match. The query object is given null in place of TransactionDB.
		/// </summary>
		public async Task<List<Produto>> GetProdutoMaquinarioSuportaMonitorById(long? IDProduto, string q = "")
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null))
			{				
				oSQL.SQL = $@"SELECT P.IDPRODUTO,
                                 P.DESCRICAO
                            FROM PRODUTO p 
                            WHERE  P.IDPRODUTO = {IDProduto} AND UPPER(P.DESCRICAO) LIKE UPPER(@Q)";

				oSQL.ParamByName["IDPRODUTO"] = IDProduto;
				// With the default empty q the pattern is %%, which accepts every non-null
				// description.
				oSQL.ParamByName["Q"] = "%" + q + "%";
				return await oSQL.OpenAsync<Produto>(false);
			}
		}

		/// <summary>
		/// Lists products the current user may use at the current branch, with their class,
		/// filtered by an optional class and by a description containing q, and capped at limit
		/// rows when limit is above zero. With SomenteProdutosDoConfigurador true, an inner join
		/// keeps only products with a CONFIGURADORCAMPODEMONSTRATIVOAVALIACAO row whose dates,
		/// compared as DATE with null bounds open, include today.
		/// </summary>
		public List<Produto> GetProdutoCampoDemonstrativo(long? IDClasseDeProduto, string q = "", bool SomenteProdutosDoConfigurador = false, int limit = 50)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null))
			{
				// The CTE gathers permitted product IDs in two ways. The first branch takes the
				// grant's own product or, when the grant names none, any product of the granted
				// class through COALESCE. The second branch reaches products through an active
				// granted class. Both need the grant in force today (a null end is open) for
				// @IDFILIAL and @IDUSUARIO, and an active product, where a null ATIVO counts as
				// active. The outer select joins PRODUTOCLASSE again, so a product in several
				// classes appears once per class.
				oSQL.SQL = @"WITH PRODUTOS AS (SELECT DISTINCT PRODUTO.IDPRODUTO AS IDPRODUTO, PRODUTO.DESCRICAO AS DESCRICAO, PRODUTO.QUANTIDADEFRACAO, PRODUTO.QUANTIDADEAPRESENTACAO, PRODUTO.IDUNIDADEDEMEDIDA, PC.IDCLASSEDEPRODUTO
		                                          FROM PRODUTO 
                                                  LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRODUTO.IDPRODUTO
		                                         WHERE PRODUTO.IDPRODUTO IN (SELECT DISTINCT COALESCE(PRODUTO.IDPRODUTO, PC.IDPRODUTO) AS ID 
			                                                       FROM USUARIOPRODUTO VP 
					                                               INNER JOIN USUARIO ON USUARIO.IDUSUARIO = VP.IDUSUARIO
					                                               LEFT JOIN PRODUTO ON PRODUTO.IDPRODUTO = VP.IDPRODUTO
					                                               LEFT JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = VP.IDCLASSEDEPRODUTO
					                                               WHERE COALESCE(PRODUTO.ATIVO, 1) <> 0
					                                                 AND VP.DATAINICIOVIGENCIA <= CURRENT_DATE 
					                                                 AND (VP.DATAFIMVIGENCIA >= CURRENT_DATE OR VP.DATAFIMVIGENCIA IS NULL)
					                                                 AND VP.IDFILIAL= @IDFILIAL
					                                                 AND USUARIO.IDUSUARIO = @IDUSUARIO
					                                             UNION
					                                             SELECT DISTINCT PRODUTO.IDPRODUTO AS ID 
						                                           FROM USUARIOPRODUTO TP 
						                                          INNER JOIN USUARIO ON USUARIO.IDUSUARIO = TP.IDUSUARIO
						                                          INNER JOIN CLASSEDEPRODUTO ON CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = TP.IDCLASSEDEPRODUTO 
								                                                      AND COALESCE(CLASSEDEPRODUTO.ATIVO, 1) <> 0
						                                          INNER JOIN PRODUTOCLASSE ON CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO
						                                          INNER JOIN PRODUTO ON PRODUTO.IDPRODUTO = PRODUTOCLASSE.IDPRODUTO
						                                          WHERE COALESCE(PRODUTO.ATIVO, 1) <> 0 
						                                            AND TP.DATAINICIOVIGENCIA <= CURRENT_DATE
						                                            AND (TP.DATAFIMVIGENCIA >= CURRENT_DATE OR TP.DATAFIMVIGENCIA IS NULL) 
                                                                    AND TP.IDFILIAL= @IDFILIAL
						                                            AND USUARIO.IDUSUARIO = @IDUSUARIO) AND COALESCE(ATIVO, 1) <> 0 )
                              SELECT DISTINCT PRODUTOS.IDPRODUTO, PRODUTOS.DESCRICAO, PRODUTOS.QUANTIDADEFRACAO, PRODUTOS.QUANTIDADEAPRESENTACAO, PRODUTOS.IDUNIDADEDEMEDIDA, PC.IDCLASSEDEPRODUTO
                                FROM PRODUTOS
                              " + (SomenteProdutosDoConfigurador ? @"INNER JOIN CONFIGURADORCAMPODEMONSTRATIVOAVALIACAO AVALIACAO ON PRODUTOS.IDPRODUTO = AVALIACAO.IDPRODUTO
                                                                                                    AND CURRENT_DATE BETWEEN COALESCE(DATE(AVALIACAO.DATAINICIOVIGENCIA), CURRENT_DATE) AND COALESCE(DATE(AVALIACAO.DATAFIMVIGENCIA), CURRENT_DATE)" : "") +
                                @"
                                LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRODUTOS.IDPRODUTO
                                WHERE 1 = 1 ";

				// The class filter acts on the outer PC join, so only that class's rows remain;
				// null keeps every class.
				if (IDClasseDeProduto != null)
				{
					oSQL.SQL += string.Format(" AND PC.IDCLASSEDEPRODUTO = {0} ", IDClasseDeProduto);
				}
				
				// The description filter is always added; with the default empty q, the pattern %%
				// lets every non-null description through.
				oSQL.SQL += "AND UPPER(DESCRICAO) LIKE UPPER(@Q)";
				// A limit of 0 or below adds no LIMIT; the default 50 caps the list at 50 rows.
				oSQL.SQL += (limit > 0 ? string.Format("LIMIT {0}", limit) : "");

				oSQL.ParamByName["Q"] = "%" + q + "%";
				// Branch and user come from Contexto.Instance at call time and are used in both
				// branches of the CTE.
				oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
				oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

				return oSQL.Open<Produto>();
			}
		}

        /// <summary>
        /// Active products for an order item: of the class (or a class below it) when given, with
        /// an item in the price table when one is given (-1 = any), matching the text on code or
        /// description, and under the superior product (only those with one when asked).
        /// </summary>
        public async Task<List<Produto>> GetListParaItemPedidoAsync(long? IDClasseDeProduto, long IDPVTabelaPreco, string ChaveBusca, long? IDProdutoSuperior, bool SomenteComProdutoSuperior)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // COALESCE makes a product with a null ATIVO count as active.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                                FROM PRODUTO P
                               WHERE COALESCE(P.ATIVO, 1) = 1";
                // A product matches the given class or any class returned by
                // GetListClasseDeProdutoInferior. That list comes from a new ClasseDeProdutoDAO
                // built on the same TransactionDB and Controller.
                if (IDClasseDeProduto != null)
                {
                    var Classes = new ClasseDeProdutoDAO(TransactionDB, Controller).GetListClasseDeProdutoInferior(IDClasseDeProduto.Value).Select(c => c.IDClasseDeProduto).ToList();
                    // The given class is added to its inferiors so that products linked straight
                    // to it also match; this also keeps the list from being empty when there are
                    // no inferiors.
                    Classes.Add(IDClasseDeProduto.Value);
                    // Each class ID gets its own parameter: @C0, @C1 and so on. Example: class 10
                    // with inferiors 11 and 12 gives the list 11, 12, 10, the text IN
                    // (@C0,@C1,@C2), and the bindings C0 = 11, C1 = 12 and C2 = 10.
                    oSQL.SQL += $" AND EXISTS (SELECT 1 FROM PRODUTOCLASSE PC WHERE PC.IDPRODUTO = P.IDPRODUTO AND PC.IDCLASSEDEPRODUTO IN ({string.Join(",", Classes.Select((_, i) => "@C" + i))}))";
                    for (int i = 0; i < Classes.Count; i++)
                        oSQL.ParamByName["C" + i] = Classes[i];
                }
                // -1 skips the price table check. Any other value, including 0, requires an item
                // of that table for the product.
                if (IDPVTabelaPreco != -1)
                {
                    oSQL.SQL += " AND EXISTS (SELECT 1 FROM PVTABELAPRECOITEM I WHERE I.IDPRODUTO = P.IDPRODUTO AND I.IDPVTABELAPRECO = @IDPVTABELAPRECO)";
                    oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
                }
                // A null, empty or blank key adds no filter. Otherwise the key is trimmed and
                // matched anywhere in description or code, so a key of " 12 " searches for %12%.
                if (!string.IsNullOrWhiteSpace(ChaveBusca))
                {
                    oSQL.SQL += " AND (P.DESCRICAO LIKE @BUSCA OR P.CODIGO LIKE @BUSCA)";
                    oSQL.ParamByName["BUSCA"] = "%" + ChaveBusca.Trim() + "%";
                }
                // A given superior product takes precedence, and SomenteComProdutoSuperior is then
                // ignored. Without one, a true flag keeps only products that have some superior,
                // and false keeps them all.
                if (IDProdutoSuperior != null)
                {
                    oSQL.SQL += " AND P.IDPRODUTOSUPERIOR = @IDPRODUTOSUPERIOR";
                    oSQL.ParamByName["IDPRODUTOSUPERIOR"] = IDProdutoSuperior.Value;
                }
                else if (SomenteComProdutoSuperior)
                    oSQL.SQL += " AND P.IDPRODUTOSUPERIOR IS NOT NULL";
                // Sorting is added last, after every optional condition has been appended.
                oSQL.SQL += " ORDER BY P.DESCRICAO";
                return await oSQL.OpenAsync<Produto>();
            }
        }
    }
}
