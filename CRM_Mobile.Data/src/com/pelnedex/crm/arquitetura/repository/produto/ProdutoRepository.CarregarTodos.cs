/*
 * Loads the seller's product class tree and product lists from the local database. carregarTodos
 * takes the classes returned by CarregarClassesDeProdutos, which rebuilds TEMP_CLASSEDEPRODUTO
 * through RegraPedidoMultiSelecao. It adds each missing ancestor from the CLASSE table and gives
 * every class its depth and its upward path of ids. The result is kept in
 * CLASSES_QUE_O_VENDEDOR_PODE_VENDER, which later calls return unless refazerPesquisa is set.
 * carregarTodosPorNomePorClasse reads TEMP_PRODUTO as it stands, filtered by a text fragment and a
 * class id, without rebuilding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.domain.ClasseDeProduto;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.estoque;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public partial class ProdutoRepository : Repository, IProdutoRepository, com.pelnedex.crm.contracts.IRepository<Produto>
    {
        /// <summary>
        /// Returns the cached list when one exists and no new search is asked for. Otherwise it
        /// rebuilds and replaces the cache, so callers share one list object until the next
        /// rebuild.
        /// </summary>
        public async Task<List<com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto>> carregarTodos(bool refazerPesquisa, long idProdutoPesquisar, DateTime dataInicioAtendimento,
            bool pesquisaPorSimilaridade, long? idLocalFaturamento)
        {
            try
            {
                if (!refazerPesquisa && CLASSES_QUE_O_VENDEDOR_PODE_VENDER != null)
                    return CLASSES_QUE_O_VENDEDOR_PODE_VENDER;

                System.Diagnostics.Stopwatch tempo = new System.Diagnostics.Stopwatch();
                tempo.Start();
                // Every row of CLASSE is loaded, with no active filter. It is the lookup for
                // codes, superiors and ancestors below.
                List<com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto> todasAsClassesAtivas = await SelectAsync<com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto>("SELECT * FROM CLASSE");
                tempo.Stop();

                tempo.Reset();
                tempo.Start();

                // Only the search parameters are passed, with no description, class filter or
                // filial. So the per-filial product table is not made here, and the rows are not
                // narrowed by class.
                List<com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto> classes = await CarregarClassesDeProdutos(idProdutoPesquisar, dataInicioAtendimento, pesquisaPorSimilaridade,
                    null, null, null, default(long?), idLocalFaturamento);

                tempo.Stop();

                // The tree work runs off the calling thread. The cache is assigned inside it and
                // read after the await.
                await Task.Run(() =>
                {
                    tempo.Reset();
                    tempo.Start();

                    Dictionary<decimal, com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto> classesPorId = new Dictionary<decimal, com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto>();

                    foreach (com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto p in todasAsClassesAtivas)
                    {
                        // Add throws on a repeated id, so CLASSE must hold each class once.
                        classesPorId.Add(p.idClasseDeProduto, p);
                    }

                    tempo.Stop();

                    tempo.Reset();
                    tempo.Start();

                    // Repeats until a full pass adds nothing, so ancestors of ancestors are added
                    // too. Example: with C under B under A and only C found, the first pass adds
                    // B, the second adds A, and the third adds nothing and ends the loop.
                    bool inseriuNovaClasse = true;
                    while (inseriuNovaClasse)
                    {
                        inseriuNovaClasse = false;
                        // Iterates a copy because superiors are appended to classes during the
                        // pass.
                        foreach (com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto c in classes.ToList())
                        {
                            // The found rows carry only id and description, so code and superior
                            // are copied from CLASSE, and every class in the result is marked
                            // active. A class missing from CLASSE throws KeyNotFoundException
                            // here, outside the catch below.
                            com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto classeAux = classesPorId[c.idClasseDeProduto];
                            c.codigo = classeAux.codigo;
                            c.ativo = 1;
                            c.idClasseDeProdutoSuperior = classeAux.idClasseDeProdutoSuperior;

                            if (classeAux.idClasseDeProdutoSuperior.HasValue)
                            {
                                // A superior id with no CLASSE row is turned into an exception
                                // that names the child class.
                                try
                                {
                                    com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto classeSuper = classesPorId[classeAux.idClasseDeProdutoSuperior.Value];
                                    // Appended superiors are the CLASSE objects themselves, so
                                    // later passes copy their fields onto themselves.
                                    if (classeSuper != null && classes.Where(s => s.idClasseDeProduto == classeSuper.idClasseDeProduto).Count() == 0)
                                    {
                                        classes.Insert(classes.Count, classeSuper);
                                        inseriuNovaClasse = true;
                                    }
                                }
                                catch (KeyNotFoundException)
                                { throw new System.Exception("Classe " + classeAux.descricao + " não encontrada ou está desativada."); }
                            }
                        }
                    }

                    tempo.Stop();
                    tempo.Reset();
                    tempo.Start();

                    // Depth starts at 0 and is filled from the roots down. A root becomes 1, and
                    // each pass gives the children of any class with a known depth that depth plus
                    // one, so the loop runs until every class has a depth. Example: listed as C,
                    // B, A, the first pass sets A to 1 and B to 2, and the second sets C to 3.
                    while (classes.Where(c => c.nivel == 0).Count() > 0)
                    {
                        foreach (com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto classe in classes)
                        {
                            if (!classe.idClasseDeProdutoSuperior.HasValue)
                            {
                                classe.nivel = 1;
                                classes.Where(c => c.idClasseDeProdutoSuperior.Equals(classe.idClasseDeProduto)).ForEach(c => { c.nivel = classe.nivel + 1; });
                            }
                            else if (classe.nivel != 0)
                            {
                                classes.Where(c => c.idClasseDeProdutoSuperior.Equals(classe.idClasseDeProduto)).ForEach(c => { c.nivel = classe.nivel + 1; });
                            }
                        }
                    }

                    tempo.Stop();
                    tempo.Reset();
                    tempo.Start();

                    // Level-1 classes get no path. For deeper ones the path starts at the class's
                    // own id and climbs to the root, so C under B under A gets C, B, A.
                    for (int n = 2; n <= classes.Max(c => c.nivel); n++)
                    {
                        foreach (var classeCaminho in classes.Where(c => c.nivel == n).ToList())
                        {
                            // The walk starts at the CLASSE entry for the class itself, not at its
                            // superior, which is why its own id comes first.
                            com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto superior = classesPorId[classeCaminho.idClasseDeProduto];

                            while (superior != null)
                            {
                                classeCaminho.caminho.Add(superior.idClasseDeProduto);
                                if (superior.idClasseDeProdutoSuperior.HasValue)
                                {
                                    superior = classesPorId[superior.idClasseDeProdutoSuperior.Value];
                                }
                                else
                                {
                                    superior = null;
                                }
                            }

                        }

                    }

                    tempo.Stop();

                    // The cache is replaced with a new list holding the same class objects, and
                    // that list is what the method returns.
                    CLASSES_QUE_O_VENDEDOR_PODE_VENDER = classes.ToList();
                });

                return CLASSES_QUE_O_VENDEDOR_PODE_VENDER;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Classes of the products the seller may sell, read from TEMP_CLASSEDEPRODUTO after it is
        /// rebuilt for the search: the products whose superior product is idProdutoPesquisar when
        /// pesquisaPorSimilaridade, that product alone for another positive id, else all of them;
        /// a description filter narrows the products, and a class or superior class id narrows
        /// the classes. With idFilial the products table is first made sure for that filial.
        /// </summary>
        private async Task<List<com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto>> CarregarClassesDeProdutos(long idProdutoPesquisar, DateTime dataInicioAtendimento, bool pesquisaPorSimilaridade,
            string descricao, long? idClasseDeProduto, long? idClasseDeProdutoSuperior, long? idFilial, long? idLocalFaturamento)
        {
            // The per-filial product table is made only when a filial is given. There a missing
            // billing location is passed as -1, while the next call gets idLocalFaturamento as it
            // is.
            if (idFilial.HasValue)
                await com.pelnedex.crm.arquitetura.regras.pedido.RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(idFilial.Value, idLocalFaturamento ?? -1);

            // Example: id 10 with similarity gives CONSULTA_SIMILARIDADE, and id 10 without it
            // gives CONSULTA_PRODUTO_UNICO. An id of 0 or below gives an empty type.
            string tipoConsulta = idProdutoPesquisar > 0 ? (pesquisaPorSimilaridade ? "CONSULTA_SIMILARIDADE" : "CONSULTA_PRODUTO_UNICO") : "";
            // dataInicioAtendimento fills two parameters, and a null description is sent as an
            // empty string.
            await com.pelnedex.crm.arquitetura.regras.pedido.RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosAsync(dataInicioAtendimento, idLocalFaturamento, idProdutoPesquisar, descricao ?? "", dataInicioAtendimento, tipoConsulta);

            List<object> args = new List<object>();
            // WHERE 1 = 1 lets each optional filter be appended with AND. The LEFT JOIN keeps
            // classes absent from CLASSEDEPRODUTO, but the superior filter drops them because
            // their superior is NULL.
            string sql = @"SELECT T.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, T.DESCRICAO AS DESCRICAO
                             FROM TEMP_CLASSEDEPRODUTO T
                             LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = T.IDCLASSEDEPRODUTO
                            WHERE 1 = 1";
            if (idClasseDeProduto.HasValue)
            {
                sql += " AND T.IDCLASSEDEPRODUTO = ?";
                // Arguments are added in the same order as the placeholders they fill.
                args.Add(idClasseDeProduto.Value);
            }
            if (idClasseDeProdutoSuperior.HasValue)
            {
                sql += " AND CDP.IDCLASSEDEPRODUTOSUPERIOR = ?";
                args.Add(idClasseDeProdutoSuperior.Value);
            }
            sql += " ORDER BY T.DESCRICAO";

            return await SelectAsync<com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto>(sql, args.ToArray());
        }

        public async Task<List<Produto>> carregarTodosPorNomePorClasse(string nomeBusca, long? idClasseProduto)
        {
            List<string> condicao = new List<string>();
            List<object> args = new List<object>();

            if (!DCExtension.IsNullOrEmpty(nomeBusca))
            {
                condicao.Add(
                    @"(P.CODIGO LIKE ? OR P.DESCRICAO LIKE ?)");
                // The same pattern is added twice, one for each placeholder, so the fragment
                // matches anywhere in code or description. For example, abc becomes %abc%.
                args.Add("%" + nomeBusca + "%");
                args.Add("%" + nomeBusca + "%");
            }

            if (idClasseProduto.HasValue)
            {
                // The class id is written into the SQL text rather than bound, so args holds only
                // the name arguments.
                condicao.Add(string.Format("P.IDCLASSEDEPRODUTO = {0}", idClasseProduto.Value));
            }

            string ordenacao = "DESCRICAO";

            if ("1".Equals(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.CONSULTAPRODUTO_ORDENACAO_PRODUTO)?.valor))
                ordenacao = "DESCRICAO";

            // DISTINCT collapses repeated product rows of TEMP_PRODUTO. In the CAMPO_DESCRICAO
            // expression, E.QUANTIDADE is swapped for P.ESTOQUE, since this query has only the P
            // alias. With no conditions there is no WHERE, and every row is returned.
            string SQL = @"SELECT DISTINCT
                                   P.IDPRODUTO AS IDPRODUTO,
                                   P.CODIGO AS CODIGO,
                                   " + CAMPO_DESCRICAO.Replace("E.QUANTIDADE", "P.ESTOQUE") + @" AS DESCRICAOCODIGO,
                                   P.DESCRICAO AS DESCRICAO,

                                   P.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                   P.DESCRICAO_CLASSEDEPRODUTO AS DESCRICAO_CLASSEDEPRODUTO,
                                   
                                   P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAVENDA,
                                   P.SIGLA AS SIGLA,
                                   P.REQUERSAFRA AS REQUERSAFRA,
                                   P.PESO AS PESO,
                                   P.QUANTIDADEFRACAO AS QUANTIDADEFRACAO,
                                   P.QUANTIDADEAPRESENTACAO AS QUANTIDADEAPRESENTACAO,
                                   P.INDUSTRIALIZADO AS INDUSTRIALIZADO,
                                   P.IDFILIALORIGEM AS IDFILIALORIGEM,
                                   P.FILIALORIGEM AS FILIALORIGEM,
                                   P.TIPOFRETE AS TIPOFRETE,
                                   P.EMBALAGEM AS EMBALAGEM,
                                   P.DESCONTOMAXIMO AS DESCONTOMAXIMO,
                                   P.PRECOMAXIMO AS PRECOMAXIMO,
                                   P.PRECOMINIMO AS PRECOMINIMO,
                                   P.VALORPREMIACAO AS VALORPREMIACAO,
                                   P.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO,
                                   P.PROMOCAO AS PROMOCAO
                              FROM TEMP_PRODUTO P                                
                                " + (condicao.Count > 0 ? " WHERE " + string.Join(" AND ", condicao.ToArray()) : "") + @"
                                ";

            // The ordering clause goes to SelectAsync as a separate argument, here ORDER BY
            // P.DESCRICAO.
            List<Produto> produtos = await SelectAsync<Produto>(SQL, args.ToArray(),
                                        "ORDER BY P." + ordenacao);

            return produtos;
        }
    }
}
