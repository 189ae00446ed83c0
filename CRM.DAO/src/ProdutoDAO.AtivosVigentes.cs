/*
 * Reads products for the CRM from the database through parameterised SQL and maps the rows to
 * Produto, Filial, long or bool. Each public method opens an ISQLQuery on the DAO's TransactionDB
 * inside a using block, fills in its SQL text and named parameters, then calls Open or OpenAsync.
 * Synchronous and asynchronous pairs share a private Prepara helper, so both run the same query
 * text. The queries share two rules: COALESCE(ATIVO, 1) = 1 treats a null flag as active, and a
 * validity window with a null end date stays open up to the current date. Product visibility per
 * user comes from USUARIOPRODUTO rows that name either a single product or a whole product class.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using CRM.Entidades.container;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public partial class ProdutoDAO : AbstractDAO<Produto>
    {
        /// <summary>
        /// Returns the superior (parent) products of the products that have stock unit and currency
        /// rows in IDFilial and that the session user may see in the session filial. The stock
        /// filial comes from the argument, while the permission check uses Contexto.Instance.
        /// IDsCategoria must not be null, because its Count is read.
        /// </summary>
        public List<Produto> GetListSuperioresConsultaPrecoEstoqueMoedaCategoria(List<long> IDsCategoria, long IDFilial, string BuscaLike, long? IDRegistrante)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // This filter is always applied, so only products with an
                // ESTOQUEUNIDADEMEDIDAMOEDA row for the given filial enter the CTE.
                string FiltroFilial = " AND EUM.IDFILIAL = @IDFILIAL ";
                SQL.ParamByName["IDFILIAL"] = IDFilial;

                string FiltroBaseLike = string.Empty;
                // The search term is matched only against the parent products in the outer query.
                // It is wrapped in wildcards and upper-cased, so "abc" becomes "%ABC%" and is
                // compared with the code and description joined together.
                if (!string.IsNullOrEmpty(BuscaLike))
                {
                    FiltroBaseLike = "  AND UPPER(PROD.CODIGO || PROD.DESCRICAO) ILIKE @BUSCALIKE";
                    SQL.ParamByName["BUSCALIKE"] = "%" + BuscaLike.ToUpper() + "%";
                }
                string FiltroBaseIDsCategoria = string.Empty;
                // An empty list adds no category filter. A list such as [4, 9] becomes "IN(4,9)"
                // on the left-joined PRODUTOCLASSE, so in that case only products with a matching
                // class row are kept.
                if (IDsCategoria.Count > 0)
                {
                    FiltroBaseIDsCategoria = " AND PC.IDCLASSEDEPRODUTO IN(" + string.Join(",", IDsCategoria) + ")";

                }

                string FiltroRegistrante = string.Empty;
                // When IDRegistrante is null the text never references @IDREGISTRANTW, even though
                // the parameter is still bound further down.
                if (IDRegistrante != null)
                {
                    FiltroRegistrante = " AND P.IDREGISTRANTE = @IDREGISTRANTW";
                }

                // The EXISTS has two branches joined by UNION ALL: a direct assignment of the
                // product to the user, or an assignment of one of the product's classes. In both,
                // the assignment must be valid today and the filial's location active and not
                // deleted. The outer select then keeps every PRODUTO whose ID appears as a
                // non-null IDPRODUTOSUPERIOR among those products.
                SQL.SQL = $@" WITH PRODUTOSORDENADOS AS ( 
                                    SELECT 
                                        DISTINCT {GetStringPersistableAttributes("P")}
                                    FROM PRODUTO P
                                    INNER JOIN ESTOQUEUNIDADEMEDIDAMOEDA EUM ON EUM.IDPRODUTO = P.IDPRODUTO
                                    LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                                    WHERE 1 = 1 
                                    AND EXISTS (SELECT 
							            UP.IDPRODUTO
						            FROM 
							            USUARIOPRODUTO UP 
							            JOIN FILIAL F
								            ON F.IDFILIAL = UP.IDFILIAL
							            JOIN LOCAL LO
								            ON LO.IDLOCAL = F.IDLOCAL
						            WHERE 
							            UP.IDFILIAL = @IDFILIALCONTEXTO
							             AND UP.IDUSUARIO = @IDUSUARIO 
							            AND UP.IDPRODUTO IS NOT NULL
							            AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(DATE(UP.DATAFIMVIGENCIA), CURRENT_DATE)
							            AND COALESCE(LO.ATIVO,	1 ) = 1
							            AND COALESCE(LO.ELIMINADO,	0 ) = 0
                                         AND UP.IDPRODUTO = P.IDPRODUTO
						            UNION ALL
						            SELECT 
							            PC.IDPRODUTO
						            FROM 
							            USUARIOPRODUTO UP 
							            JOIN PRODUTOCLASSE PC
								            ON PC.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO
							            JOIN FILIAL F
								            ON F.IDFILIAL = UP.IDFILIAL
							            JOIN LOCAL LO
								            ON LO.IDLOCAL = F.IDLOCAL
						            WHERE 
							            UP.IDFILIAL = @IDFILIALCONTEXTO
							             AND UP.IDUSUARIO = @IDUSUARIO
							            AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(DATE(UP.DATAFIMVIGENCIA), CURRENT_DATE)
							            AND COALESCE(LO.ATIVO,	1 ) = 1
							            AND COALESCE(LO.ELIMINADO,	0 ) = 0
                                         AND PC.IDPRODUTO = P.IDPRODUTO)
                                        {FiltroFilial}
                                        {FiltroBaseIDsCategoria}
                                        {FiltroRegistrante}    
                                        AND COALESCE(P.ATIVO, 1) = 1
                                    )
                                    SELECT
	                                    {GetStringPersistableAttributes("PROD")}
                                    FROM
	                                    PRODUTO PROD
                                       WHERE PROD.IDPRODUTO IN (SELECT IDPRODUTOSUPERIOR FROM PRODUTOSORDENADOS PO WHERE PO.IDPRODUTOSUPERIOR IS NOT NULL)
                                       {FiltroBaseLike}";

                // These two parameters serve the permission subqueries and come from the session
                // context, not from the method arguments.
                SQL.ParamByName["IDFILIALCONTEXTO"] = Contexto.Instance.IDFilial;
                SQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // Bound unconditionally; when FiltroRegistrante is empty the value goes unused.
                SQL.ParamByName["IDREGISTRANTW"] = IDRegistrante;

                return SQL.Open<Produto>();
            }
        }

        /// <summary>
        /// Returns the IDs of every product with this registrant, with no filter on the active
        /// flag.
        /// </summary>
        public List<long> GetByIDRegistrante(long IDRegistrante)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                SQL.SQL = $@"SELECT P.IDProduto 
                                FROM PRODUTO P 
                                 WHERE P.IDREGISTRANTE = @IDREGISTRANTE";
                SQL.ParamByName["IDREGISTRANTE"] = IDRegistrante;

                return SQL.Open<long>();
            }
        }

        /// <summary>
        /// Runs the same text as the async version through the shared helper and returns only the
        /// active products among the given IDs.
        /// </summary>
        public List<Produto> GetListByListaIDProdutoAtivos(IEnumerable<long> ListaIDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByListaIDProdutoAtivos(oSQL, ListaIDProduto);

                return oSQL.Open<Produto>();
            }
        }

        /// <summary>
        /// Async twin of GetListByListaIDProdutoAtivos; both build their SQL in
        /// PreparaSQLGetListByListaIDProdutoAtivos.
        /// </summary>
        public async Task<List<Produto>> GetListByListaIDProdutoAtivosAsync(IEnumerable<long> ListaIDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByListaIDProdutoAtivos(oSQL, ListaIDProduto);

                return await oSQL.OpenAsync<Produto>(false);
            }
        }

        /// <summary>
        /// The IDs are written into the text as literals, not as parameters. [3, 7] becomes "IN (3,
        /// 7)", and an empty sequence becomes "IN (NULL)", which matches no row, so the result is
        /// an empty list. The sequence is enumerated once by Any and again by Join.
        /// </summary>
        private void PreparaSQLGetListByListaIDProdutoAtivos(ISQLQuery oSQL, IEnumerable<long> ListaIDProduto)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")} 
                                FROM PRODUTO P 
                               WHERE COALESCE(P.ATIVO, 1) = 1
                                 AND P.IDPRODUTO IN ({(ListaIDProduto.Any() ? string.Join(", ", ListaIDProduto) : "NULL")})";
        }

        /// <summary>
        /// Mirror of the active lookup: only products whose flag is explicitly 0 are returned,
        /// because a null flag counts as active. An empty sequence again produces "IN (NULL)" and
        /// no rows.
        /// </summary>
        public List<Produto> GetListByListaIDProdutoInativos(IEnumerable<long> ListaIDProduto)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                SQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")} 
                                FROM PRODUTO P 
                               WHERE COALESCE(P.ATIVO, 1) = 0 
                                 AND P.IDPRODUTO IN ({(ListaIDProduto.Any() ? string.Join(", ", ListaIDProduto) : "NULL")})";

                return SQL.Open<Produto>();
            }
        }

        /// <summary>
        /// Retorna true, caso exista ao menos produto ativo vigente.
        /// </summary>
        public bool GetExisteProdutoAtivoVigenteByUsuarioFilial(long IDUsuario, long IDFilial)
        {
            // The query yields a single row holding 1 when a qualifying product exists and no row
            // otherwise. That result is read as a bool through OpenFirstOrDefault.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetExisteProdutoAtivoVigenteByUsuarioFilial(IDUsuario, IDFilial, oSQL);

                return oSQL.OpenFirstOrDefault<bool>();
            }
        }

        /// <summary>
        /// Retorna true, caso exista ao menos produto ativo vigente.
        /// </summary>
        public async Task<bool> GetExisteProdutoAtivoVigenteByUsuarioFilialAsync(long IDUsuario, long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetExisteProdutoAtivoVigenteByUsuarioFilial(IDUsuario, IDFilial, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<bool>(false);
            }
        }

        /// <summary>
        /// Returns the filials among IDsFilial in which the user has active, currently valid
        /// products. The SQL text comes from
        /// GetSelectBuscaFiliaisComProdutosAtivosVigentesByUsuarioEFiliais.
        /// </summary>
        public async Task<List<Filial>> BuscaFiliaisComProdutosAtivosVigentesByUsuarioFiliaisAsync(long IDUsuario, List<long> IDsFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetFiliaisComProdutosAtivosVigentesByUsuarioFiliaisAsync(IDUsuario, IDsFilial, oSQL);

                return await oSQL.OpenAsync<Filial>(false);
            }
        }
        private void PreparaSQLGetExisteProdutoAtivoVigenteByUsuarioFilial(long IDUsuario, long IDFilial, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"  SELECT
	                                1
                                FROM
	                                PRODUTO PROD
                                WHERE
	                                COALESCE(PROD.ATIVO, 1) = 1
	                                AND EXISTS ({GetSelectProdutosVigentesDoUsuarioProduto(true, "PROD")})
                                LIMIT 1";

            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
        }
        /// <summary>
        /// The filial IDs go to the SQL builder, and only the user is bound as a parameter. If the
        /// builder returns null, the SQL text is set to an empty string.
        /// </summary>
        private void PreparaSQLGetFiliaisComProdutosAtivosVigentesByUsuarioFiliaisAsync(long IDUsuario, List<long> IDsFiliais, ISQLQuery oSQL)
        {
            oSQL.SQL = GetSelectBuscaFiliaisComProdutosAtivosVigentesByUsuarioEFiliais(IDsFiliais, false) ?? "";

            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }

        /// <summary>
        /// Lists the products the user can currently access, with their class, units and current
        /// price. The SQL is built by the public helper below.
        /// </summary>
        public async Task<List<Produto>> GetListProdutoAtivoGrupoPorClasseEProdutoAsync(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListProdutoAtivoGrupoPorClasseEProdutoAsync(IDUsuario, oSQL);

                return await oSQL.OpenAsync<Produto>(false);
            }
        }
        /// <summary>
        /// The first branch of the UNION takes products assigned directly to the user while both
        /// the assignment and the user's technician validity windows include today. The second
        /// branch takes products reached through a class assignment whose IDPRODUTO is null and
        /// whose class is active. UNION removes rows that appear in both branches. A product with
        /// several classes still yields one row per class, because the class columns differ between
        /// those rows.
        /// </summary>
        public void PreparaSQLGetListProdutoAtivoGrupoPorClasseEProdutoAsync(long IDUsuario, ISQLQuery oSQL)
        {
            // The '%%' patterns match any non-null value, so they exclude only products whose
            // description and code are both null. Products whose standard or sales unit is missing
            // or has the sigla 'N/A' are dropped by the inner joins. VALOR and VALOREMDOLAR are
            // the highest prices valid today, and they are null when no price row is valid. GROUP
            // BY 1 to 13 covers the thirteen non-aggregated columns, and QUANTIDADEFRACAO defaults
            // to 1 when null.
            oSQL.SQL = $@"SELECT DISTINCT
                            PRO.IDPRODUTO,
                            PRO.CODIGO,
                            PRO.DESCRICAO,                                                          
                            PRO.IDCLASSEDEPRODUTO,
                            PRO.CLASSEDEPRODUTO,
                            PRO.DOSE,  
                            PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO,
                            UM.SIGLA AS UNIDADEDEMEDIDAPADRAO,
                            PRO.IDUNIDADEDEMEDIDAVENDA,
                            UMV.SIGLA AS UNIDADEDEMEDIDAVENDA,
                            PRO.QUANTIDADEAPRESENTACAO,
                            PRO.QUANTIDADEFRACAO,
                            PRO.SEMENTE,
                            MAX(PP.VALOR) VALOR,
                            MAX(PP.VALOREMDOLAR) VALOREMDOLAR
                            FROM(
                                    SELECT DISTINCT P.IDPRODUTO, P.CODIGO, 
                                    P.DESCRICAO,
                                    P.DOSE,
                                    CDP.IDCLASSEDEPRODUTO,
                                    CDP.DESCRICAO CLASSEDEPRODUTO,
                                    P.IDUNIDADEDEMEDIDA, 
                                    P.IDUNIDADEDEMEDIDAVENDA,
                                    P.QUANTIDADEAPRESENTACAO,
                                    COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                    P.SEMENTE
                                    FROM PRODUTO P
                                    INNER JOIN USUARIOPRODUTO UP ON UP.IDPRODUTO = P.IDPRODUTO
                                        AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                                        AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)
                                    LEFT JOIN PRODUTOCLASSE PDC ON PDC.IDPRODUTO = P.IDPRODUTO 
                                    LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PDC.IDCLASSEDEPRODUTO
                                    WHERE COALESCE(P.ATIVO, 1) = 1
                                        AND UP.IDUSUARIO = @IDUSUARIO
                                        AND (UPPER(P.DESCRICAO) LIKE '%%' OR CAST(P.CODIGO AS VARCHAR) LIKE '%%')

                                UNION

                                SELECT P.IDPRODUTO,  P.CODIGO, 
                                P.DESCRICAO,
                                P.DOSE,
                                CDP.IDCLASSEDEPRODUTO,
                                CDP.DESCRICAO CLASSEDEPRODUTO,
                                P.IDUNIDADEDEMEDIDA, 
                                P.IDUNIDADEDEMEDIDAVENDA,
                                P.QUANTIDADEAPRESENTACAO, 
                                COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                P.SEMENTE
                                FROM PRODUTO P
                                INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO 
                                INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                INNER JOIN USUARIOPRODUTO UP ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                    AND UP.IDUSUARIO = @IDUSUARIO    
                                    AND UP.IDPRODUTO ISNULL
                                    WHERE COALESCE(CDP.ATIVO, 1) = 1     
                                    AND COALESCE(P.ATIVO, 1) = 1
                                    AND (UPPER(P.DESCRICAO) LIKE '%%' OR CAST(P.CODIGO AS VARCHAR) LIKE '%%') ) AS PRO

                                INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA 
                                    AND UM.SIGLA <> 'N/A' 
                                INNER JOIN UNIDADEDEMEDIDA UMV ON UMV.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDAVENDA 
                                    AND UMV.SIGLA <> 'N/A'
                                LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO 
                                    AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)
                                    GROUP BY 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13
                                ORDER BY PRO.DESCRICAO";
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }

        /// <summary>
        /// Despite the Prepara prefix, this overload runs the query and returns the active products
        /// of the business group. The void overload below only builds the text.
        /// </summary>
        public async Task<List<Produto>> PreparaSQLGetListProdutoAtivoGrupoAsync(long IDGrupoEmpresarial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListProdutoAtivoGrupoAsync(IDGrupoEmpresarial, oSQL);

                return await oSQL.OpenAsync<Produto>(false);
            }
        }
        /// <summary>
        /// Builds the active-products-by-business-group query on a query object supplied by the
        /// caller. Open is not called here.
        /// </summary>
        public void PreparaSQLGetListProdutoAtivoGrupoAsync(long IDGrupoEmpresarial, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("PROD")}
                                FROM
	                                PRODUTO PROD
                                WHERE
	                                COALESCE(PROD.ATIVO, 1) = 1
                                    AND PROD.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
        }

        /// <summary>
        /// True when any product, active or not, references this brand registrant. The query has no
        /// LIMIT, and the first row it returns is read as a bool.
        /// </summary>
        public bool GetExisteComIDRegistranteMarca(long IDRegistranteMarca)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT 1 
                                FROM PRODUTO P 
                                WHERE P.IDREGISTRANTEMARCA = @IDREGISTRANTEMARCA";
                oSQL.ParamByName["IDREGISTRANTEMARCA"] = IDRegistranteMarca;

                return oSQL.OpenFirstOrDefault<bool>();
            }
        }

        /// <summary>
        /// filtrarSuperirorDiferente reaches only the WEB query variant; in the SMART context it
        /// has no effect.
        /// </summary>
        public List<Produto> GetListAtivosVigentesByUsuarioFilial(ContainerBuscaProdutoParametro containerBuscaProdutoParametro, bool filtrarSuperirorDiferente = false)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByUsuarioFilial(oSQL, containerBuscaProdutoParametro, filtrarSuperirorDiferente);

                return oSQL.Open<Produto>();
            }
        }

        /// <summary>
        /// Never passes filtrarSuperirorDiferente, so the WEB variant always receives false from
        /// this entry point.
        /// </summary>
        public async Task<List<Produto>> GetListAtivosVigentesByUsuarioFilialAsync(ContainerBuscaProdutoParametro containerBuscaProdutoParametro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByUsuarioFilial(oSQL, containerBuscaProdutoParametro);

                return await oSQL.OpenAsync<Produto>(false);
            }
        }

        /// <summary>
        /// Ativo defaults to true and, like the other arguments, is passed on unchanged to the WEB
        /// query builder.
        /// </summary>
        public async Task<List<Produto>> GetListAtivosSuperioresByGrupoEmpresarialAsync(long? IdGrupoEmpresarial, string ChaveBusca, long[] listaJaInseridos, bool Ativo = true)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListAtivosSuperioresByGrupoEmpresarialAsync(oSQL, ChaveBusca, IdGrupoEmpresarial, listaJaInseridos, Ativo);

                return await oSQL.OpenAsync<Produto>(false);
            }
        }

        /// <summary>
        /// The choice between the SMART and WEB SQL is made on each call from
        /// Contexto.Instance.ContextoSmart(), so the same arguments can produce different queries
        /// depending on the session context.
        /// </summary>
        private void PreparaSQLGetListByUsuarioFilial(ISQLQuery oSQL, ContainerBuscaProdutoParametro containerBuscaProdutoParametro, bool filtrarSuperirorDiferente = false)
        {
            if (Contexto.Instance.ContextoSmart())
            {
                PreparaSQLGetListAtivosVigentesByUsuarioFilialSMART(oSQL, containerBuscaProdutoParametro);
            }
            else
            {
                PreparaSQLGetListAtivosVigentesByUsuarioFilialWEB(oSQL, containerBuscaProdutoParametro, filtrarSuperirorDiferente);
            }
        }

        /// <summary>
        /// Unlike PreparaSQLGetListByUsuarioFilial, this helper does not check the context and
        /// always builds the WEB variant.
        /// </summary>
        private void PreparaSQLGetListAtivosSuperioresByGrupoEmpresarialAsync(ISQLQuery oSQL, string ChaveBusca, long? IdGrupoEmpresarial, long[] listaJaInseridos, bool Ativo = true)
        {
            PreparaSQLGetListAtivosSuperioresByGrupoEmpresarialWEB(oSQL, ChaveBusca, IdGrupoEmpresarial, listaJaInseridos, Ativo);
        }
    }
}
