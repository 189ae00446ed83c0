/*
 * Builds and runs one stock query per call, reading rows of ESTOQUEUNIDADEMEDIDAMOEDA for one
 * branch joined to product, unit of measure, product category and product class, with available
 * and physical balances in real and dollar columns. GetListGrid reads its filters from the same
 * container type it returns. Each filter that has a value becomes an SQL fragment plus a named
 * parameter on one query object, and the fragments are concatenated in a fixed order after WHERE 1
 * = 1. Product visibility depends on the running context, and inactive products are always
 * excluded.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.container;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ContainerBuscaEstoqueMoedaCategoriaDAO : AbstractDAO<ContainerBuscaEstoqueMoedaCategoria>
    {

        /// <summary>
        /// The optional TransactionDB goes to the base class, and GetListGrid later hands the
        /// stored TransactionDB to SQLQueryNewInstance.
        /// </summary>
        public ContainerBuscaEstoqueMoedaCategoriaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// An unset optional filter contributes an empty string, so the final SQL carries only the
        /// clauses whose values are present. IDFIlial is always bound, and the category clause is
        /// always present in one of two forms.
        /// </summary>
        public List<ContainerBuscaEstoqueMoedaCategoria> GetListGrid(ContainerBuscaEstoqueMoedaCategoria containerBuscaEstoqueMoedaCategoria)
        {
            // The query object is disposed at the end of the using block, after Open has produced
            // the list.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                //FILTROS GERAIS POR CONTEXTO DO USUARIO
                string _filiaisFiltro = " AND EUM.IDFILIAL = @IDFILIAL ";
                // IDFILIAL is bound unconditionally because the branch clause is always in the
                // WHERE and the web product subquery also reads it.
                oSQL.ParamByName["IDFILIAL"] = containerBuscaEstoqueMoedaCategoria.IDFIlial;

                string _sqlProduto = string.Empty;
                // In a smart context with a product given, only that product is kept. If a smart
                // context has no product, control falls to the web check, and when that is also
                // false no product clause is added.
                if (Contexto.Instance.ContextoSmart() && containerBuscaEstoqueMoedaCategoria.IDProduto != null)
                {
                    _sqlProduto = @" AND EUM.IDPRODUTO = @IDPRODUTO";
                    oSQL.ParamByName["IDPRODUTO"] = containerBuscaEstoqueMoedaCategoria.IDProduto;
                }
                else if (Contexto.Instance.ContextoWeb())
                {
                    // Keeps a stock row only if its product is granted to the current user at this
                    // branch, either directly through USUARIOPRODUTO.IDPRODUTO or through a
                    // product class via PRODUTOCLASSE. Both halves require the grant to be in
                    // force today, with a null end date read as open-ended. They also require the
                    // branch's location to be active and not eliminated, with nulls counted as
                    // active and not eliminated. Each half is correlated to the outer P.IDPRODUTO.
                    _sqlProduto =
                        @" AND EUM.IDPRODUTO IN (SELECT 
							                            UP.IDPRODUTO
						                            FROM 
							                            USUARIOPRODUTO UP 
							                            JOIN FILIAL F
								                            ON F.IDFILIAL = UP.IDFILIAL
							                            JOIN LOCAL LO
								                            ON LO.IDLOCAL = F.IDLOCAL
						                            WHERE 
							                            UP.IDFILIAL = @IDFILIAL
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
							                            UP.IDFILIAL = @IDFILIAL
							                            AND UP.IDUSUARIO = @IDUSUARIO
							                            AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(DATE(UP.DATAFIMVIGENCIA), CURRENT_DATE)
							                            AND COALESCE(LO.ATIVO,	1 ) = 1
							                            AND COALESCE(LO.ELIMINADO,	0 ) = 0
                                                            AND PC.IDPRODUTO = P.IDPRODUTO)";

                    oSQL.ParamByName["IDFILIAL"] = containerBuscaEstoqueMoedaCategoria.IDFIlial;
                    // The user id comes from the global context, not from the filter container.
                    oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                    // In a web context a given product narrows the granted set rather than
                    // replacing it, so a product the user holds no grant for returns no rows.
                    if (containerBuscaEstoqueMoedaCategoria.IDProduto != null)
                    {
                        _sqlProduto += " AND EUM.IDPRODUTO = @IDPRODUTO ";
                        oSQL.ParamByName["IDPRODUTO"] = containerBuscaEstoqueMoedaCategoria.IDProduto;
                    }
                };

                string _sqlRegistrante = string.Empty;
                if (containerBuscaEstoqueMoedaCategoria.IDRegistrante != null)
                {
                    _sqlRegistrante = @" AND P.IDREGISTRANTE = @IDREGISTRANTE";
                    oSQL.ParamByName["IDREGISTRANTE"] = containerBuscaEstoqueMoedaCategoria.IDRegistrante;
                }

                string _sqlBuscaDescricao = string.Empty;
                // The search text is upper-cased and wrapped in wildcards so it matches anywhere
                // in the upper-cased description; for example, 'milho' becomes '%MILHO%'.
                if (!string.IsNullOrEmpty(containerBuscaEstoqueMoedaCategoria.FiltroProduto))
                {
                    _sqlBuscaDescricao = @" AND UPPER(P.DESCRICAO) LIKE @FILTROPRODUTO";
                    oSQL.ParamByName["FILTROPRODUTO"] = "%" + containerBuscaEstoqueMoedaCategoria.FiltroProduto.ToUpper() + "%";
                }

                // One of the two category clauses is always added against PC, so stock rows whose
                // product has no PRODUTOCLASSE row are dropped despite the LEFT JOIN.
                string _sqlCategoria = string.Empty;
                // A category list, or a missing single category, switches to an IN filter.
                // IDSegmento is always appended, so an empty list with a null IDCategoria gives
                // IN(IDSegmento), e.g. IN(7). IDSegmento is added to a copy, so the passed
                // container's list stays as it was for the next call.
                if (containerBuscaEstoqueMoedaCategoria.ListIDsCategoria.Count > 0 ||
                    containerBuscaEstoqueMoedaCategoria.IDCategoria == null)
                {
                    var listIDsCategoria = new List<long>(containerBuscaEstoqueMoedaCategoria.ListIDsCategoria) { containerBuscaEstoqueMoedaCategoria.IDSegmento };
                    // The long IDs are written straight into the SQL text. For example, a list [3,
                    // 4] with IDSegmento 7 gives IN(3,4,7).
                    _sqlCategoria = @" AND PC.IDCLASSEDEPRODUTO IN(" + string.Join(",", listIDsCategoria) + ")";
                }
                else
                {
                    _sqlCategoria = @" AND PC.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO";
                    oSQL.ParamByName["IDCLASSEDEPRODUTO"] = containerBuscaEstoqueMoedaCategoria.IDCategoria;
                }

                string _sqlIDProdutoSuperior = string.Empty;
                if (containerBuscaEstoqueMoedaCategoria.IDProdutoSuperior != null)
                {
                    _sqlIDProdutoSuperior = @" AND P.IDPRODUTOSUPERIOR = @IDPRODUTOSUPERIOR";
                    oSQL.ParamByName["IDPRODUTOSUPERIOR"] = containerBuscaEstoqueMoedaCategoria.IDProdutoSuperior;
                }

                string _ordenacao = string.Empty;
                // Web lists sort by category display order first and then by product name. Other
                // contexts sort by product name and use the category order only to break ties.
                if (Contexto.Instance.ContextoWeb())
                {
                    _ordenacao = "ORDER BY ORDEM, PRODUTO";
                }
                else
                {
                    _ordenacao = "ORDER BY PRODUTO, ORDEM";
                }

                // Every fragment begins with AND, so WHERE 1 = 1 lets any subset be appended
                // without tracking which clause comes first. CATEGORIACORDESCRICAO packs the
                // category colour and description into one string separated by '|'.
                oSQL.SQL = @"SELECT 
                                P.DESCRICAO AS PRODUTO,
                                UM.DESCRICAO AS UNIDADEMEDIDA,
                                GP.CORCATEGORIA || '|' || GP.DESCRICAO AS CATEGORIACORDESCRICAO,
                                EUM.ESTOQUEDISPONIVELREAL AS SALDODISPONIVELREAL,
                                EUM.ESTOQUEDISPONIVELDOLAR AS SALDODISPONIVELDOLAR,
                                EUM.ESTOQUEFISICOREAL AS SALDOFISICOREAL,
                                EUM.ESTOQUEFISICODOLAR AS SALDOFISICODOLAR,
                                GP.ORDEMAPRESENTACAO AS ORDEM,
                                GP.IDCATEGORIAPRODUTO AS IDCATEGORIAPRODUTO
                            FROM ESTOQUEUNIDADEMEDIDAMOEDA EUM
                            INNER JOIN PRODUTO P ON EUM.IDPRODUTO = P.IDPRODUTO
                            INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = EUM.IDUNIDADEDEMEDIDA
                            LEFT JOIN PRODUTOCATEGORIA PG ON PG.IDPRODUTO = EUM.IDPRODUTO
                            LEFT JOIN CATEGORIAPRODUTO GP ON GP.IDCATEGORIAPRODUTO = PG.IDCATEGORIAPRODUTO
                            LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                            WHERE 1 = 1 
                                " + _filiaisFiltro
                                + @"
                                " + _sqlProduto
                                + @"
                                " + _sqlRegistrante
                                + @"
                                " + _sqlBuscaDescricao
                                + @"
                                " + _sqlCategoria
                                + @"
                                " + _sqlIDProdutoSuperior
                                + @"
                                AND COALESCE(P.ATIVO, 1) = 1
                             " + _ordenacao;

                // Rows are materialised as the same container type that was passed in as the
                // filter.
                return oSQL.Open<ContainerBuscaEstoqueMoedaCategoria>();
            }
        }
    }
}
