/*
 * Queries and deletes registrants (table REGISTRANTE) through AbstractDAO, and each public method
 * opens its own ISQLQuery on the DAO's TransactionDB. Searches combine a name filter, exclusion
 * lists and joins to products, product classes, stock units and user permissions. Text input goes
 * in as parameters, while id lists are joined into IN clauses. Public methods that take arrays
 * replace a null or empty array with {0}, so the IN list is never empty. The id-list lookups share
 * the two PreparaSQLGetListByListIDRegistrante overloads, which differ in the column they match.
 * LimitResultados is set in the constructor and caps only GetListByProdutoAsync.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class RegistranteDAO : AbstractDAO<Registrante>
    {
        /// <summary>
        /// When above zero, this row cap is appended as LIMIT; 0, the default, means no limit.
        /// </summary>
        private readonly int LimitResultados;

        public RegistranteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;
        }


        /// <summary>
        /// Searches by name and leaves out registrants already chosen, ordered by description. An
        /// empty q skips the name filter, so every registrant not excluded is returned.
        /// </summary>
        public List<Registrante> GetList(string q, long[] listaJaInseridos = null)
        {
            // A missing or empty list becomes {0}, so the exclusion clause below is always
            // appended and reads NOT IN(0).
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
            {
                listaJaInseridos = new long[] { 0 };
            }

            string descricaoBusca = null;
            // q is reused: the search text is wrapped in % into descricaoBusca, and q then holds
            // the SQL fragment spliced into the WHERE.
            if (!String.IsNullOrEmpty(q) && !String.IsNullOrEmpty(q))
            {
                // In the web context ILIKE matches without regard to case, so the text is passed
                // as typed. Otherwise the text is uppercased and compared with LIKE.
                if (Contexto.Instance.ContextoWeb())
                {
                    descricaoBusca = "%" + q + "%";
                    q = " AND R.DESCRICAO ILIKE UPPER(@DESCRICAOBUSCA)";
                }
                else
                {
                    descricaoBusca = "%" + q.ToUpper() + "%";
                    q = " AND R.DESCRICAO LIKE UPPER(@DESCRICAOBUSCA)";
                }
            }

            var exclusao = "";
            if (listaJaInseridos != null)
            {
                // For example, {4, 9} yields AND R.IDREGISTRANTE NOT IN(4,9).
                exclusao = " AND R.IDREGISTRANTE NOT IN(" + String.Join(",", listaJaInseridos) + ")";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("R") + @"
                               FROM REGISTRANTE R
                                WHERE 1 = 1 " + q + @"
                                      " + exclusao + @"
                              ORDER BY R.DESCRICAO";

                // The parameter is set only when a name filter exists, which is exactly when the
                // SQL refers to @DESCRICAOBUSCA.
                if (descricaoBusca != null)
                {
                    oSQL.ParamByName["DESCRICAOBUSCA"] = descricaoBusca;
                }

                return oSQL.Open<Registrante>();
            }
            
        }
        /// <summary>
        /// Returns all registrants, with no filter and no ordering.
        /// </summary>
        public async Task<List<Registrante>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" FROM REGISTRANTE ";
                return await oSQL.OpenAsync<Registrante>();
            }
        }


        /// <summary>
        /// Returns only the four listed columns, for registrants with EXIBIRESTOQUEPORPADRAO = 2
        /// whose ids are not in idsExistentes.
        /// </summary>
        public List<Registrante> GetListTodosPadrao(List<long> idsExistentes)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // An empty list uses the query without NOT IN, because NOT IN() with nothing
                // inside is not valid SQL.
                if (idsExistentes.Any())
                {
                    oSQL.SQL = @"SELECT IDREGISTRANTE, CODIGO, DESCRICAO, CNPJ FROM REGISTRANTE WHERE EXIBIRESTOQUEPORPADRAO = 2 AND IDREGISTRANTE NOT IN(" + String.Join(",", idsExistentes) + ")";
                }
                else
                {
                    oSQL.SQL = @"SELECT IDREGISTRANTE, CODIGO, DESCRICAO, CNPJ FROM REGISTRANTE WHERE EXIBIRESTOQUEPORPADRAO = 2";
                }
                return oSQL.Open<Registrante>();
            }
        }






        /// <summary>
        /// Returns registrants joined to the given product whose description matches q. The WHERE
        /// on P.IDPRODUTO drops any row that the LEFT JOIN would keep without a product.
        /// </summary>
        public async Task<List<Registrante>> GetListByProdutoAsync(string q, long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("R") + @" 
                         FROM REGISTRANTE R
                         LEFT JOIN PRODUTO P ON P.IDREGISTRANTE = R.IDREGISTRANTE
                         WHERE P.IDPRODUTO = @IDPRODUTO AND R.DESCRICAO LIKE UPPER(@DESCRICAOBUSCA)";

                // For example, a LimitResultados of 20 appends LIMIT 20 after the WHERE.
                if (LimitResultados > 0)
                {
                    oSQL.SQL += String.Format(" LIMIT {0}", LimitResultados);
                }

                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                // A null q gives the pattern %%, which matches any non-null description.
                oSQL.ParamByName["DESCRICAOBUSCA"] = "%" + q?.ToUpper() + "%";
                return await oSQL.OpenAsync<Registrante>();
            }
        }

        /// <summary>
        /// Uses the same join as above without the name filter, and reads one registrant for the
        /// product.
        /// </summary>
        public async Task<Registrante> GetByProdutoAsync(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("R") + @" 
                         FROM REGISTRANTE R
                         LEFT JOIN PRODUTO P ON P.IDREGISTRANTE = R.IDREGISTRANTE
                         WHERE P.IDPRODUTO = @IDPRODUTO";

                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                return await oSQL.OpenFirstOrDefaultAsync<Registrante>();
            }
        }

        /// <summary>
        /// Delegates to the List&lt;long&gt; builder, which handles the empty case itself.
        /// </summary>
        public List<Registrante> GetListByListIDRegistrante(List<long> ListIDRegistrante)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByListIDRegistrante(ListIDRegistrante, oSQL);

                return oSQL.Open<Registrante>();
            }
        }

        /// <summary>
        /// A null or empty array becomes {0} before the array builder runs.
        /// </summary>
        public List<Registrante> GetListByListIDRegistrante(long[] ListIDRegistrante)
        {
            if (ListIDRegistrante == null || ListIDRegistrante.Length == 0)
            {
                ListIDRegistrante = new long[] { 0 };
            }
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByListIDRegistrante(ListIDRegistrante, oSQL);

                return oSQL.Open<Registrante>();
            }
        }

        /// <summary>
        /// Runs a parameterized DELETE directly instead of going through the base Remove.
        /// </summary>
        public void Excluir(long IDRegistrante)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "DELETE FROM REGISTRANTE WHERE IDREGISTRANTE = @IDREGISTRANTE";
                oSQL.ParamByName["IDREGISTRANTE"] = IDRegistrante;
                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Returns other registrants with exactly this description, leaving out the one whose id is
        /// IDRegistrante. An empty list means no other record uses the description.
        /// </summary>
        public List<Registrante> GetByDescricao(string Descricao, long IDRegistrante)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
                                " + GetStringPersistableAttributes("R") + @"
                            FROM REGISTRANTE R 
                            WHERE 
                                R.IDREGISTRANTE != @IDREGISTRANTE AND DESCRICAO = @DESCRICAO";
                oSQL.ParamByName["IDREGISTRANTE"] = IDRegistrante;
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                return oSQL.Open<Registrante>();
            }
        }

        /// <summary>
        /// Does the same check on CNPJ, by exact string equality.
        /// </summary>
        public List<Registrante> GetByCNPJ(string cnpj, long IDRegistrante)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
                                " + GetStringPersistableAttributes("R") + @"
                            FROM REGISTRANTE R 
                            WHERE 
                                R.IDREGISTRANTE != @IDREGISTRANTE AND CNPJ = @CNPJ";
                oSQL.ParamByName["IDREGISTRANTE"] = IDRegistrante;
                oSQL.ParamByName["CNPJ"] = cnpj; 
                return oSQL.Open<Registrante>();
            }
        }

        /// <summary>
        /// The async form of the array overload, with the same {0} substitution before the builder
        /// runs.
        /// </summary>
        public async Task<List<Registrante>> GetListByListIDRegistranteAsync(long[] ListIDRegistrante)
        {
            if (ListIDRegistrante == null || ListIDRegistrante.Length == 0)
            {
                ListIDRegistrante = new long[] { 0 };
            }
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByListIDRegistrante(ListIDRegistrante, oSQL);

                return await oSQL.OpenAsync<Registrante>();
            }
        }

        /// <summary>
        /// Returns registrants that have at least one active product with stock units in filial
        /// IDFilial, optionally narrowed by product class and name. The EXISTS subquery admits a
        /// product only if the current user holds a permission in force today in the context
        /// filial. That permission can be granted on the product itself or on one of its classes,
        /// through an active, non-eliminated local. DISTINCT collapses the repeats that come from
        /// several stock units or classes per product.
        /// </summary>
        public List<Registrante> GetListByListIDRegistranteConsultaPrecoEstoqueMoedaCategoria(List<long> IDsCategoria, long IDFilial, string BuscaLike)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDFilial filters the stock rows, while IDFILIALCONTEXTO below is the context
                // filial used for the permission check; the two can differ.
                string filtroIDFilial = " AND EUM.IDFILIAL = @IDFILIAL ";
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                string filtroNome = string.Empty;
                if (!string.IsNullOrEmpty(BuscaLike))
                {
                    // Both sides are uppercased, so the search ignores case; for example, "abc"
                    // becomes %ABC%.
                    filtroNome = " AND UPPER(R.DESCRICAO) LIKE @BUSCALIKE";
                    oSQL.ParamByName["BUSCALIKE"] = "%" + BuscaLike.ToUpper() + "%";
                }

                string filtroCategoria = string.Empty;
                // An empty category list adds no class filter.
                if (IDsCategoria.Count > 0)
                {
                    filtroCategoria = " AND PC.IDCLASSEDEPRODUTO IN(" + String.Join(",", IDsCategoria) + ")";
                }

                oSQL.SQL = @"SELECT 
                                DISTINCT " + GetStringPersistableAttributes("R") + @"
                            FROM REGISTRANTE R
                            INNER JOIN PRODUTO P ON R.IDREGISTRANTE = P.IDREGISTRANTE
                            INNER JOIN ESTOQUEUNIDADEMEDIDAMOEDA EUM ON EUM.IDPRODUTO = P.IDPRODUTO
                            INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = EUM.IDUNIDADEDEMEDIDA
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
                                " + filtroIDFilial + @"
                                " + filtroCategoria + @"
                                " + filtroNome + @"
                                AND COALESCE(P.ATIVO, 1) = 1";

                oSQL.ParamByName["IDFILIALCONTEXTO"] = Contexto.Instance.IDFilial;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.Open<Registrante>();
            }
        }

        /// <summary>
        /// Returns registrants that have a product in any of the given classes. DISTINCT removes
        /// repeats for a registrant with several such products.
        /// </summary>
        public async Task<List<Registrante>> GetRegistranteByIDClasseDeProdutoAsync(long[] IDsClassesDeProduto)
        {
            // Null or empty becomes {0}, so the IN list stays valid.
            if (IDsClassesDeProduto == null || IDsClassesDeProduto.Length == 0)
            {
                IDsClassesDeProduto = new long[] { 0 };
            }
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("R") + @" 
                         FROM REGISTRANTE R
                         INNER JOIN PRODUTO P ON P.IDREGISTRANTE = R.IDREGISTRANTE
                         INNER JOIN PRODUTOCLASSE PC ON P.IDPRODUTO = PC.IDPRODUTO
                         WHERE PC.idclassedeproduto IN (" + String.Join(",", IDsClassesDeProduto) + ") ";

                return await oSQL.OpenAsync<Registrante>();
            }
        }

        /// <summary>
        /// The values are compared with P.IDPRODUTO, so registrants are found through the ids of
        /// their products. The callers make the array non-empty before this runs.
        /// </summary>
        private void PreparaSQLGetListByListIDRegistrante(long[] ListIDRegistrante, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("R") + @" 
                         FROM REGISTRANTE R
                         LEFT JOIN PRODUTO P ON P.IDREGISTRANTE = R.IDREGISTRANTE
                         WHERE P.IDPRODUTO IN (" + String.Join(",", ListIDRegistrante) + ") ";
        }

        /// <summary>
        /// This overload compares the values to R.IDREGISTRANTE; an empty list becomes {0} so the IN list is valid.
        /// </summary>
        private void PreparaSQLGetListByListIDRegistrante(List<long> ListIDRegistrante, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("R") + @" 
                         FROM REGISTRANTE R
                         WHERE R.IDREGISTRANTE IN (" + (ListIDRegistrante.Count == 0 ? "0" : String.Join(",", ListIDRegistrante)) + ") ";
        }
    }
}
