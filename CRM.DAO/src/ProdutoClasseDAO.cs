/*
 * Reads PRODUTOCLASSE rows, the links between products and product classes, through ISQLQuery
 * objects from Contexto.Util bound to the DAO's TransactionDB and disposed by each public method.
 * Most public methods build the query in a PreparaSQL helper, so the sync and async variants share
 * one SQL text. Single IDs travel as named parameters, while ID lists are joined into an IN
 * clause. Other queries join PRODUTO, CLASSEDEPRODUTO and MAQUINA to look up a product's class, or
 * map class IDs back to product IDs.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ProdutoClasseDAO : AbstractDAO<ProdutoClasse>
    {
        public ProdutoClasseDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
               
        public List<ProdutoClasse> GetListPorIDProduto(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetListPorIDProduto(IDProduto, oSQL);

                return oSQL.Open<ProdutoClasse>();
            }
        }
        /// <summary>
        /// An empty list returns at once without a query, since an empty IN () would not be valid
        /// SQL.
        /// </summary>
        public List<ProdutoClasse> GetListByListIDProduto(List<long> ListIDProduto)
        {
            if (ListIDProduto.Count == 0) return new List<ProdutoClasse>();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetListByListIDProduto(ListIDProduto, oSQL);

                return oSQL.Open<ProdutoClasse>();
            }
        }
        public async Task<List<ProdutoClasse>> GetListPorIDProdutoAsync(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetListPorIDProduto(IDProduto, oSQL);

                return await oSQL.OpenAsync<ProdutoClasse>();
            }
        }
        /// <summary>
        /// Unlike the other readers, the SELECT list and joins are generated by the base class from
        /// property selectors, which also include the related ClasseDeProdutoEntidade.
        /// </summary>
        public async Task<List<ProdutoClasse>> GetNewListPorIDProdutoAsync(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                // The helper must finish before OpenAsync, because it is what assigns oSQL.SQL.
                await PreparaSQLGetNewListPorIDProduto(IDProduto, oSQL);

                return await oSQL.OpenAsync<ProdutoClasse>(true);
            }
        }

        private async Task PreparaSQLGetNewListPorIDProduto(long IDProduto, ISQLQuery oSQL)
        {
            var camposConsulta = this.GetCamposConsulta(
                                    ProdutoClasse => ProdutoClasse.IDProdutoClasse,
                                    ProdutoClasse => ProdutoClasse.IDClasseDeProduto,
                                    ProdutoClasse => ProdutoClasse.IDProduto,
                                    ProdutoClasse => ProdutoClasse.ClasseDeProdutoEntidade
                                   );

            // The IDProduto filter is written as an expression and turned into SQL text by
            // GetFieldsQueryConsulta, which is given oSQL together with the condition.
            var condicaoConsulta = GetCondicaoConsulta(s => s.IDProduto == IDProduto);

            oSQL.SQL = $@"SELECT {await base.GetFieldsConsulta(camposConsulta)}
                               FROM PRODUTOCLASSE
                                 {await base.GetJoinsConsulta(camposConsulta)}
                              WHERE {this.GetFieldsQueryConsulta(condicaoConsulta, oSQL)}";
        }

        private void PreparaSQLGetListPorIDProduto(long IDProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT P.IDPRODUTOCLASSE,
                                    P.IDCLASSEDEPRODUTO,
                                    P.IDPRODUTO
                               FROM PRODUTOCLASSE P 
                              WHERE P.IDPRODUTO = @IDPRODUTO";

            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
        }
        /// <summary>
        /// The numbers are joined directly into the IN list, so IDs [3, 7] give "IN(3,7)". Callers
        /// must pass a non-empty list.
        /// </summary>
        private void PreparaSQLGetListByListIDProduto(List<long> ListIDProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT P.IDPRODUTOCLASSE,
                                    P.IDCLASSEDEPRODUTO,
                                    P.IDPRODUTO
                               FROM PRODUTOCLASSE P 
                               WHERE P.IDPRODUTO IN(" + String.Join(",", ListIDProduto) + ")";
        }

        /// <summary>
        /// Looks up a single row by primary key through the base class's generic reader.
        /// </summary>
        public ProdutoClasse Get(long IDClasseProduto)
        {
            return base.GetGeneric(IDClasseProduto);
        }

        /// <summary>
        /// -1 means "not given". When IDProduto is set it wins; otherwise the row is found through
        /// the machine linked to the product.
        /// </summary>
        public ClasseDeProduto GetVinculoProdutoClassePorIDProduto(long IDProduto = -1, long IDMaquina = -1)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                var WhereIDProduto = "";
                // With IDProduto = -1 and IDMaquina = 5, the filter becomes M.IDMAQUINA = 5. A
                // WHERE on M keeps only rows whose MAQUINA join matched.
                if (IDProduto != -1) WhereIDProduto = " WHERE PD.IDPRODUTO = @IDPRODUTO";
                else WhereIDProduto = " WHERE M.IDMAQUINA = @IDMAQUINA";

                oSQL.SQL = @"SELECT 
                                    PD.IDPRODUTO, 
                                    P.DESCRICAO, 
                                    CP.IDCLASSEDEPRODUTO, 
                                    CP.DESCRICAO,
                                    CP.ICONE
                                    FROM PRODUTOCLASSE PD
                                    LEFT JOIN PRODUTO P ON P.IDPRODUTO = PD.IDPRODUTO
                                    LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PD.IDCLASSEDEPRODUTO
                                    LEFT JOIN MAQUINA M ON M.IDPRODUTO = PD.IDPRODUTO   
                              " + WhereIDProduto;

                // Both parameters are always assigned, although the SQL text refers to only one of
                // them.
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDMAQUINA"] = IDMaquina;

                // The joins can return several rows for one product, for example one per MAQUINA
                // row, and only the first is kept. The result is null when nothing matches.
                return oSQL.Open<ClasseDeProduto>().FirstOrDefault();
            }
        }
        public ProdutoClasse GetByIDProduto(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // Only CP.IDCLASSEDEPRODUTO is selected; the joins to PRODUTO and MAQUINA add no
                // columns. CP.IDCLASSEDEPRODUTO is null when the LEFT JOIN finds no class row.
                oSQL.SQL = @"SELECT 
                              CP.IDCLASSEDEPRODUTO
                              FROM PRODUTOCLASSE PD
                              LEFT JOIN PRODUTO P ON P.IDPRODUTO = PD.IDPRODUTO
                              LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PD.IDCLASSEDEPRODUTO
                              LEFT JOIN MAQUINA M ON M.IDPRODUTO = PD.IDPRODUTO   
                        WHERE PD.IDPRODUTO = @IDPRODUTO";

                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                return oSQL.Open<ProdutoClasse>().FirstOrDefault();
            }
        }

        public long[] GetIDsProdutoByListaIDsClasseDeProduto(long[] IdsClasseDeProduto)
        {
            var WhereIDsClasseDeProduto = "";

            // An empty array leaves out the WHERE, so the query returns IDPRODUTO from every
            // PRODUTOCLASSE row.
            if (IdsClasseDeProduto.Length > 0)
                WhereIDsClasseDeProduto = " WHERE IDCLASSEDEPRODUTO IN (" + String.Join(",", IdsClasseDeProduto) + ")";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT IDPRODUTO 
                            FROM PRODUTOCLASSE 
                            " + WhereIDsClasseDeProduto;

                return oSQL.Open<long>().ToArray();
            }
        }

        /// <summary>
        /// limit -1 means no LIMIT and an empty q means no description search. A non-empty q
        /// filters case-insensitively on the product description.
        /// </summary>
        public List<ProdutoClasse> GetListProdutoClasseByListIDProduto(long[] ListIDProduto, long limit = -1, string q = "")
        {
            // A null or empty input is replaced by { 0 } so the IN list is never empty. The query
            // then matches only a product with ID 0.
            if (ListIDProduto == null || ListIDProduto.Length == 0)
                ListIDProduto = new long[] { 0 };

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetListProdutoClasseByListIDProduto(ListIDProduto, oSQL, limit, q);

                return oSQL.Open<ProdutoClasse>();
            }
        }

        /// <summary>
        /// The same query as the sync overload, but without limit or search, because the helper's
        /// defaults are used.
        /// </summary>
        public async Task<List<ProdutoClasse>> GetListProdutoClasseByListIDProdutoAsync(long[] ListIDProduto)
        {
            if (ListIDProduto == null || ListIDProduto.Length == 0)
                ListIDProduto = new long[] { 0 };

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetListProdutoClasseByListIDProduto(ListIDProduto, oSQL);

                return await oSQL.OpenAsync<ProdutoClasse>();
            }
        }

        static void PreparaSQLGetListProdutoClasseByListIDProduto(long[] ListIDProduto, ISQLQuery oSQL, long limit = -1, string q = "")
        {
            var WhereLimit = "";
            // For example, limit 20 appends "LIMIT 20" after the WHERE and search conditions.
            if (limit != -1) WhereLimit = $"LIMIT {limit}";

            var WherePesquisa = "";
            // A null q also differs from "" and adds the filter. The parameter then becomes "%%".
            if (q != "") WherePesquisa = " AND P.DESCRICAO ILIKE @PESQUISA";

            oSQL.SQL = @"SELECT PC.IDPRODUTOCLASSE,
                                    PC.IDCLASSEDEPRODUTO,
                                    PC.IDPRODUTO,
                                    P.DESCRICAO AS PRODUTO_DESCRICAO
                               FROM PRODUTOCLASSE PC
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                              WHERE P.IDPRODUTO IN (" + String.Join(",", ListIDProduto) + @")
                                " + WherePesquisa + @"
                                " + WhereLimit;

            // The search text is wrapped in % so ILIKE matches it anywhere in the description: q =
            // "soja" binds "%soja%".
            if (q != "") oSQL.ParamByName["PESQUISA"] = "%" + q + "%";
        }

        public List<long> GetIDProdutoByListaIDClasseDeProduto(List<long> IDsClasseDeProduto)
        {
            // Returns early on an empty list, because an empty IN () would not be valid SQL.
            if (IDsClasseDeProduto.Count == 0) return new List<long>();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // Unlike the array overload, which returns every row on empty input, this one
                // never queries without a filter.
                oSQL.SQL = @"SELECT IDPRODUTO FROM PRODUTOCLASSE WHERE IDCLASSEDEPRODUTO IN (" + string.Join(", ", IDsClasseDeProduto) + ")";
                return oSQL.Open<long>();
            }

        }
    }
}
