/*
 * Reads products, product classes and related rows for the CRM's mobile data layer, mostly by
 * running SQL through the `Select`, `SelectAsync` and `Execute` helpers of the `Repository` base
 * class and mapping rows onto domain types. Some queries bind values through `?` parameters;
 * others splice ids, the current user and filial from `MobileContext`, and search text into the
 * SQL with `String.Format` or interpolation, doubling single quotes in the text. Access to product
 * data is worked out in SQL from `USUARIOPRODUTO` grants that are valid on the current date,
 * joined through units, classes and sites. The class-by-level methods only filter in memory what
 * `GetClassesDeProdutoDeProdutosComTabelaDePrecoVigenteAsync` returns.
 */
using com.pelnedex.crm.domain.unidadedemedida;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.domain.banco;
using com.pelnedex.crm.domain.ClasseDeProduto;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.usuario;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public partial class ProdutoRepository : Repository, IProdutoRepository
    {
        /// <summary>
        /// Collects the chain of active classes found by `RetornaTodasAsClassesAtivas`, with each
        /// newly found superior inserted at the front. It belongs to one instance and nothing in
        /// this part clears it, so entries from earlier walks on the same instance stay in it.
        /// </summary>
        private List<ClasseDeProduto> todasAsClassesAtivas2 = new List<ClasseDeProduto>();
        private static String _CAMPO_DESCRICAO = null;
        private static Dictionary<string, HashSet<domain.produto.Produto>> cacheProdutosVinculadosAoUsuario = new Dictionary<string, HashSet<domain.produto.Produto>>();
        private static Dictionary<string, HashSet<domain.produto.Produto>> cacheProdutosComTabelaDePrecoVigente = new Dictionary<string, HashSet<domain.produto.Produto>>();
        public static Dictionary<string, HashSet<domain.produto.Produto>> cacheProdutosQueEuPossoVenderMulti = new Dictionary<string, HashSet<domain.produto.Produto>>();
        private static List<ClasseDeProduto> classesDoUsuario = new List<ClasseDeProduto>();

        /// <summary>
        /// Each read builds a new repository, so the instance list above is never shared between
        /// callers, while the static dictionaries and lists are shared by every instance.
        /// </summary>
        public static ProdutoRepository Instance
        {
            get
            {
                return new ProdutoRepository();
            }
        }

        /**
         * Função recursiva responsável por retornar as classes de produto ativas.
         */
        private async Task<List<ClasseDeProduto>> RetornaTodasAsClassesAtivas(long idClasseDeProduto)
        {
            // The id is formatted straight into the SQL, and only an active class (`ATIVO = 1`)
            // with exactly that id is returned.
            var todasAsClassesAtivas = await base.SelectAsync<ClasseDeProduto>(string.Format(@"SELECT
                                                                                                  CP.IDCLASSEDEPRODUTO, 
                                                                                                  CP.DESCRICAO, 
                                                                                                  CP.ATIVO, 
                                                                                                  CP.CODIGO, 
                                                                                                  CP.IDCLASSEDEPRODUTOSUPERIOR 
                                                                                                 FROM CLASSEDEPRODUTO AS CP
                                                                                                WHERE CP.ATIVO = 1 AND IDCLASSEDEPRODUTO = {0}", idClasseDeProduto));

            // The walk goes on only while a lookup finds a row. A class whose superior is null
            // yields -1 for the next call, and that lookup ends the recursion when it finds no
            // row. For example, class 30 with superior 20, 20 with superior 10, and 10 with no
            // superior query 30, 20, 10 and then -1. The field ends as [10, 20, 30], root first,
            // while this call still returns only the row for class 30.
            if (todasAsClassesAtivas.Count > 0)
            {
                // Inserting at index 0 before recursing places each superior ahead of the classes
                // already collected.
                todasAsClassesAtivas2.InsertRange(0, todasAsClassesAtivas);
                await RetornaTodasAsClassesAtivas(todasAsClassesAtivas.Select(s => s.idClasseDeProdutoSuperior.GetValueOrDefault(-1)).LastOrDefault());
            }

            return todasAsClassesAtivas;
        }

        /// <summary>
        /// The classes of the level the user may sell on the date, for no billing site.
        /// </summary>
        public Task<List<ClasseDeProduto>> GetClassesPorNivelEClasseSuperiorAsync(DateTime dataInicioAtendimento, int nivel)
        {
            // Same filter as the overload below, with no billing site, no class restriction and no
            // forced reload.
            return GetClassesPorNivelEClasseSuperiorAsync(dataInicioAtendimento, nivel, null);
        }

        public List<domain.produto.Produto> GetProdutoMaquinarioSuportaMonitorById(long? IDProduto, long?[] listaJaInseridos, string q = "")
        {
            // Stays empty when the array has no items, so no `NOT IN` clause is added. A null
            // array throws on `.Length`.
            var condicaoJaInseridos = "";
            if (listaJaInseridos.Length > 0)
            {
                // For example, {5, 9} produces " AND P.IDPRODUTO NOT IN (5, 9)". This keeps
                // monitors already chosen out of the result.
                condicaoJaInseridos = " AND P.IDPRODUTO NOT IN (" + String.Join(", ", listaJaInseridos) + ")";
            }

            // Returns the products listed as monitors for `IDProduto` in `PRODUTOSUPORTAMONITOR`,
            // filtered by a case-insensitive substring of their description. A null or empty `q`
            // formats as nothing, so the pattern becomes '%%' and matches every non-null
            // description.
            var sql = String.Format(@"SELECT 
                                        PSM.IDPRODUTOMONITOR,
                                        P.IDPRODUTO,
                                        P.DESCRICAO,
                                        P.PRODUTOSUPORTARMONITOR
                                        FROM PRODUTOSUPORTAMONITOR PSM 
                                        JOIN PRODUTO P ON PSM.IDPRODUTOMONITOR = P.IDPRODUTO
                                    WHERE  PSM.IDPRODUTO = {0} {1} AND UPPER(P.DESCRICAO) LIKE UPPER('%{2}%')", IDProduto, condicaoJaInseridos, q?.Replace("'", "''"));

            return base.Select<domain.produto.Produto>(sql);
        }

        public async Task<List<ClasseDeProduto>> GetClassesPorNivelEClasseSuperiorAsync(DateTime dataInicioAtendimento, int nivel, 
                                                                                       long? idLocalFaturamento, long? IDClasseDeProduto = null, bool refazerPesquisa = false)
        {
            // -1 and false mean no product to search for and no similarity search.
            // `refazerPesquisa` is passed through unchanged.
            var classes = await GetClassesDeProdutoDeProdutosComTabelaDePrecoVigenteAsync(dataInicioAtendimento, idLocalFaturamento, -1, false, refazerPesquisa);

            // When a class id is given, only classes of the level whose `caminho` contains that id
            // are kept. Otherwise every class of the level is returned.
            if (IDClasseDeProduto != null)
            {
                return classes.Where(c => c.nivel == nivel && c.caminho.Contains(IDClasseDeProduto.Value)).ToList();
            }
            else
            {
                return classes.Where(c => c.nivel == nivel).ToList();
            }
        }

        public async Task<List<ClasseDeProduto>> GetClassesPorNivelEClasseSuperiorAsyncComProdutoOuSimilaridade(DateTime dataInicioAtendimento, int nivel, long? idLocalFaturamento, long? IDClasseDeProduto = null, long idProdutoPesquisar = -1, bool pesquisaPorSimilaridade = false)
        {
            // Differs from `GetClassesPorNivelEClasseSuperiorAsync` only in the values passed
            // here. The product id and similarity flag come from the caller, and `refazerPesquisa`
            // is always false.
            var classes = await GetClassesDeProdutoDeProdutosComTabelaDePrecoVigenteAsync(dataInicioAtendimento, idLocalFaturamento, idProdutoPesquisar, pesquisaPorSimilaridade, false);

            // Same level and `caminho` filtering as in `GetClassesPorNivelEClasseSuperiorAsync`.
            if (IDClasseDeProduto != null)
            {
                return classes.Where(c => c.nivel == nivel && c.caminho.Contains(IDClasseDeProduto.Value)).ToList();
            }
            else
            {
                return classes.Where(c => c.nivel == nivel).ToList();
            }
        }

        public domain.produto.Produto GetProdutoMaquinario(long IDProduto)
        {
            // `COALESCE` counts a null `MAQUINARIO` as 0, so only products flagged 1 match.
            var composicao = "SELECT * \r\n" +
                                    "FROM PRODUTO\r\n" +
                                    "WHERE COALESCE(MAQUINARIO, 0) = 1\r\n" +
                                    "AND IDPRODUTO = ?";

            // Returns null when the id does not exist or the product is not flagged.
            return this.Select<domain.produto.Produto>(composicao, new object[] { IDProduto }).FirstOrDefault();
        }
        public domain.produto.Produto GetProduto(long IDProduto)
        {
            var composicao = "SELECT *\r\n" +
                                    "FROM PRODUTO\r\n" +
                                    "WHERE IDPRODUTO = ?";

            // Returns null when no product has the id.
            return this.Select<domain.produto.Produto>(composicao, IDProduto).FirstOrDefault();
        }

        public List<domain.produto.Produto> GetProdutoPorUsuarioEDescricaoOuCodigo(long? IDUsuario = null, long? IDProduto = null)
        {
            // Falls back to the logged-in user only when no user is passed. The filial always
            // comes from `MobileContext`.
            IDUsuario = IDUsuario ?? MobileContext.Instance.getIdUsuario();
            var IDFilial = MobileContext.Instance.getIdFilial();
            // The first SELECT finds products granted to the user one by one. The second finds
            // products reached through a class grant (a `USUARIOPRODUTO` row with a class and a
            // null `IDPRODUTO`). Its left join to `UP1` with `UP1.IDUSUARIOPRODUTO IS NULL` drops
            // products that also have a direct grant row for the same user, so a direct grant
            // takes precedence. A grant counts only when the current date lies between its start
            // date and its end date, and a null end date means open-ended. Products and sites must
            // be active and not eliminated, and the sale unit must not be 'N/A'.
            var sql = @"SELECT DISTINCT  P.IDPRODUTO AS IDPRODUTO, 
                                             P.CODIGO AS CODIGO, 
                                             P.DESCRICAO AS DESCRICAO, 
                                             P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA, 
                                             UM.SIGLA AS SIGLA, 
                                             P.REQUERSAFRA AS REQUERSAFRA, 
                                             UP.COMISSAO AS COMISSAO, 
                                             UP.IDFILIAL AS IDFILIAL, 
                                             L.DESCRICAO AS FILIAL,
                                             COALESCE(P.PESO, 0) AS PESO, 
                                             COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                             COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                             CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                             CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO,
                                             P.TIPOFRETE AS TIPOFRETE,
                                             P.VOLUMECUBICO AS VOLUMECUBICO
                               FROM USUARIOPRODUTO UP 
                              INNER JOIN PRODUTO P USING(IDPRODUTO)
                              INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                              INNER JOIN FILIAL F ON F.IDFILIAL = UP.IDFILIAL
                              INNER JOIN LOCAL L USING(IDLOCAL)
                               LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                               LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              WHERE UP.IDUSUARIO = {0}
                                AND UP.IDFILIAL = {1}
                                AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                AND UM.SIGLA <> 'N/A' 
                                AND P.IDPRODUTO  = {2}
                                AND COALESCE(P.ATIVO, 1) = 1
                                AND COALESCE(L.ATIVO, 1) = 1 
                                AND COALESCE(L.ELIMINADO, 0) = 0
                             UNION
                             SELECT DISTINCT P.IDPRODUTO, 
                                             P.CODIGO, 
                                             P.DESCRICAO, 
                                             P.IDUNIDADEDEMEDIDAVENDA, 
                                             UM.SIGLA, 
                                             P.REQUERSAFRA, 
                                             UP.COMISSAO, 
                                             UP.IDFILIAL, 
                                             L.DESCRICAO FILIAL,
                                             COALESCE(P.PESO,0) AS PESO, 
                                             COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                             COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                             CDP.IDCLASSEDEPRODUTO,
                                             CDP.DESCRICAO CLASSEDEPRODUTO_DESCRICAO,
                                             P.TIPOFRETE,
                                             P.VOLUMECUBICO
                               FROM USUARIOPRODUTO UP
                              INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                         AND UP.IDPRODUTO IS NULL
                              INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                              INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                              INNER JOIN FILIAL F ON F.IDFILIAL = UP.IDFILIAL
                              INNER JOIN LOCAL L USING(IDLOCAL)
                               LEFT JOIN USUARIOPRODUTO UP1 ON UP1.IDPRODUTO = P.IDPRODUTO
                                                           AND UP.IDUSUARIO = UP1.IDUSUARIO
                               LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              WHERE UP.IDUSUARIO = {3}
                                AND UP.IDFILIAL = {4}
                                AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                AND UM.SIGLA <> 'N/A' 
                                AND P.IDPRODUTO = {5}
                                AND COALESCE(P.ATIVO, 1) = 1
                                AND UP1.IDUSUARIOPRODUTO IS NULL
                                AND COALESCE(L.ATIVO, 1) = 1
                                AND COALESCE(L.ELIMINADO, 0) = 0";
            // When `IDProduto` is null, the text "P.IDPRODUTO" is put in its place. The condition
            // then becomes `P.IDPRODUTO = P.IDPRODUTO`, which holds for every row, so every
            // granted product is returned. A product in several classes gives one row per class,
            // because of the class joins.
            return base.Select<domain.produto.Produto>(String.Format(sql, IDUsuario, IDFilial, IDProduto?.ToString() ?? "P.IDPRODUTO", IDUsuario, IDFilial, IDProduto?.ToString() ?? "P.IDPRODUTO"));
        }

        public UnidadeDeMedida GetUnidadeMedidaVendaProduto(long IDProduto)
        {
            // The left join means a product whose sale-unit id matches no unit still gives one
            // row, with null unit columns. An unknown product id gives no row, so the method
            // returns null.
            var sql = @"SELECT UDMVENDA.*
                               FROM PRODUTO P
                                 LEFT JOIN UNIDADEDEMEDIDA UDMVENDA ON UDMVENDA.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                             WHERE P.IDPRODUTO = ?";

            return this.Select<UnidadeDeMedida>(sql, new object[] { IDProduto }).FirstOrDefault();
        }

        public async Task<List<domain.produto.Produto>> GetProdutoPorUsuarioEDescricaoSemFilialAsync(
            string DescricaoProduto = null,
            int StartRowIndex = 0,
            int MaximumRows = int.MaxValue)
        {
            // Unlike `GetProdutoPorUsuarioEDescricaoOuCodigo`, this method has no filial filter
            // and no site join, so grants from every filial of the user count.
            long IDUsuario = MobileContext.Instance.getIdUsuario();
            // Matches against code and description joined with no separator and upper-cased. For
            // example, code "A1" and description "Milho" give "A1MILHO", so the search "1mil"
            // matches across the boundary. A null search yields '%%'.
            var tabelaProduto =
                $"(SELECT * FROM PRODUTO PR WHERE UPPER(PR.CODIGO || PR.DESCRICAO) LIKE '%{DescricaoProduto?.ToUpper().Replace("'", "''")}%' " +
                (MaximumRows != int.MaxValue ? $"LIMIT {StartRowIndex}, {MaximumRows}" : string.Empty) + ")";

            // The same subquery text fills placeholders {0} and {2}, and the same user fills {1}
            // and {3}. The two branches follow the direct-grant and class-grant logic of
            // `GetProdutoPorUsuarioEDescricaoOuCodigo`, here with `EMBALAGEM` added to the
            // columns.
            var composicao = String.Format(@"SELECT DISTINCT  P.IDPRODUTO AS IDPRODUTO, 
                                             P.CODIGO AS CODIGO, 
                                             P.DESCRICAO AS DESCRICAO, 
                                             P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA, 
                                             UM.SIGLA AS SIGLA, 
                                             P.REQUERSAFRA AS REQUERSAFRA, 
                                             UP.COMISSAO AS COMISSAO, 
                                             COALESCE(P.PESO, 0) AS PESO, 
                                             COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                             COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                             CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                             CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO,
                                             P.TIPOFRETE AS TIPOFRETE,
                                             P.VOLUMECUBICO AS VOLUMECUBICO,
                                             P.EMBALAGEM AS EMBALAGEM
                               FROM USUARIOPRODUTO UP 
                              INNER JOIN {0} P ON P.IDPRODUTO = UP.IDPRODUTO
                              INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                               LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                               LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              WHERE UP.IDUSUARIO = {1}
                                AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                AND UM.SIGLA <> 'N/A' 
                                AND COALESCE(P.ATIVO, 1) = 1
                             UNION
                             SELECT DISTINCT P.IDPRODUTO AS IDPRODUTO, 
                                             P.CODIGO AS CODIGO, 
                                             P.DESCRICAO AS DESCRICAO, 
                                             P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA, 
                                             UM.SIGLA AS SIGLA, 
                                             P.REQUERSAFRA AS REQUERSAFRA, 
                                             UP.COMISSAO AS COMISSAO, 
                                             COALESCE(P.PESO,0) AS PESO, 
                                             COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                             COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                             CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                             CDP.DESCRICAO AS CLASSEDEPRODUTO_DESCRICAO,
                                             P.TIPOFRETE AS TIPOFRETE,
                                             P.VOLUMECUBICO AS VOLUMECUBICO,
                                             P.EMBALAGEM AS EMBALAGEM
                               FROM USUARIOPRODUTO UP
                              INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                         AND UP.IDPRODUTO IS NULL
                              INNER JOIN {2} P ON P.IDPRODUTO = PC.IDPRODUTO
                              INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                               LEFT JOIN USUARIOPRODUTO UP1 ON UP1.IDPRODUTO = P.IDPRODUTO
                                                           AND UP.IDUSUARIO = UP1.IDUSUARIO
                               LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              WHERE UP.IDUSUARIO = {3}
                                AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                AND UM.SIGLA <> 'N/A' 
                                AND COALESCE(P.ATIVO, 1) = 1
                                AND UP1.IDUSUARIOPRODUTO IS NULL", tabelaProduto, IDUsuario, tabelaProduto, IDUsuario);

            return await base.SelectAsync<domain.produto.Produto>(composicao);
        }

        public async Task ProdutoAjusteTipoFreteAsync()
        {
            // Selects only the two columns needed to find products whose freight type is 0 or
            // null.
            var lista = await base.SelectAsync<domain.produto.Produto>("SELECT TIPOFRETE, IDPRODUTO FROM PRODUTO WHERE TIPOFRETE = 0 OR TIPOFRETE IS NULL");
            if (lista != null && lista.Count() > 0)
            {
                // Runs one UPDATE per product. Updated rows no longer match the SELECT above, so
                // running the method again changes nothing further.
                foreach (var item in lista)
                {
                    this.Execute("UPDATE PRODUTO SET TIPOFRETE = -1 WHERE IDPRODUTO = ? ", new object[] { item.idProduto }, true);
                }
            }
        }

        public List<domain.produto.Produto> GetProdutoSilagemComEstoque(long IdVistoria)
        {
            // Lists active silage products, those whose `COMPOSICAOPRODUTO` row has `SILAGEM = 1`.
            // Each product must belong to an active class and have a sale unit other than 'N/A'.
            // `DESCRICAOCODIGO` is built as, for example, "(123) Milho". `VALOR` and
            // `VALOREMDOLAR` are the highest prices that are current today, and they are null when
            // the product has no current price. The vistoria id sits in the left join's condition,
            // not in the WHERE clause, so products with no stock record for that vistoria are
            // still listed, with null stock fields. Grouping includes the class, so a product in
            // two classes appears twice, and rows are ordered by description.
            var query = @"SELECT DISTINCT PRO.CODIGO AS CODIGO,
                                                     PRO.IDPRODUTO AS IDPRODUTO,
                                                     '(' || PRO.CODIGO || ') ' || PRO.DESCRICAO AS DESCRICAOCODIGO,
                                                     PRO.DESCRICAO AS DESCRICAO,
                                                     PRO.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA,
                                                     COALESCE(PRO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                                     CDP.IDCLASSEDEPRODUTO,
                                                     CDP.DESCRICAO DESCRICAO_CLASSEDEPRODUTO,
                                                     VSE.ESTOQUE AS VISTORIAESTOQUE,
                                                     VSE.DATAESTOQUE AS VISTORIADATAESTOQUE,
                                                     VSE.ESTOQUEFUTURO AS VISTORIAESTOQUEFUTURO,
                                                     VSE.DATAESTOQUEFUTURO AS VISTORIADATAESTOQUEFUTURO,
                                                     MAX(PP.VALOR) AS VALOR, 
                                                     MAX(PP.VALOREMDOLAR) AS VALOREMDOLAR
                                       FROM PRODUTO PRO
                                      INNER JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRO.IDPRODUTO
                                      INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRO.IDPRODUTO
                                      INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                    AND COALESCE(CDP.ATIVO, 1) = 1
                                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDA 
                                       LEFT JOIN PRECOPRODUTO PP ON PP.IDPRODUTO = PRO.IDPRODUTO 
                                                                AND CURRENT_DATE BETWEEN PP.DATAINICIAL AND COALESCE(PP.DATAFINAL, CURRENT_DATE)
                                    LEFT JOIN VISTORIASILAGEMESTOQUE VSE ON VSE.IDPRODUTOSILAGEM = PRO.IDPRODUTO AND VSE.IDVISTORIAREBANHOLEITEIRO = ?
                                      WHERE UM.SIGLA <> 'N/A' 
                                        AND COALESCE(PRO.ATIVO, 1) = 1 
                                        AND COALESCE(CP.SILAGEM, 0) = 1
                                      GROUP BY PRO.CODIGO, 
                                               PRO.IDPRODUTO, 
                                               PRO.IDUNIDADEDEMEDIDA, 
                                               UM.SIGLA,
                                               PRO.QUANTIDADEFRACAO, 
                                               CDP.IDCLASSEDEPRODUTO 
                                      ORDER BY PRO.DESCRICAO";

            // The vistoria id binds to the single `?` in the stock join.
            return this.Select<domain.produto.Produto>(query, IdVistoria);
        }
    }
}
