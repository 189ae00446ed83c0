/*
 * Reads the data for a report of sales orders whose items were substituted, using PostgreSQL
 * queries over the order substitution link table. GetListParaRelatorio picks the origin orders
 * that match a set of search filters. GetListDestinos and GetListProdutoOrigem take a list of
 * origin order ids and return the linked destination orders and the origin items.
 * GetListItemDestino takes destination order ids and returns their items. Each method opens its
 * own query object from TransactionDB, appends conditions to a base text ending in "WHERE 1 = 1"
 * so every added clause can begin with AND, and returns the rows as a typed list.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the substitution report; the base class supplies TransactionDB, the query
    /// factory and the origin-order entity type.
    /// </summary>
    public class ContainerRelatorioPedidosComSubstituicaoDeItensDAO : AbstractDAO<ContainerRelatorioPedidosComSubstituicaoDeItens_PedidoOrigem>
    {

        #region Query
        /// <summary>
        /// Origin orders that appear in the substitution table; DISTINCT ON keeps one row per
        /// origin order even when it has several substitution rows, and the inner joins drop orders
        /// whose registering user or partner has no matching row.
        /// </summary>
        private string ListOrigem = @"
                                            SELECT 
	                                            DISTINCT ON (PVO.IDPVPEDIDO) PVO.IDPVPEDIDO AS IDPVPEDIDOORIGEM,
                                                PVO.CODIGO AS NPEDIDOORIGEM,
	                                            PVO.SITUACAO AS STATUSPEDIDOORIGEM,
	                                            PVO.VALORTOTALLIQUIDO AS VALORTOTALORIGEM,
	                                            USUO.NOME AS PROFISSIONALORIGEM,
	                                            PARO.NOME AS PARCEIROORIGEM,
                                                PVO.DATAHORACADASTRO AS DATAORIGEM
                                            FROM PVPEDIDOSUBSTITUICAO PVS
                                            INNER JOIN PVPEDIDO PVO ON PVO.IDPVPEDIDO = PVS.IDPVPEDIDOORIGEM
                                            INNER JOIN USUARIO USUO ON USUO.IDUSUARIO = PVO.IDUSUARIOCADASTRO
                                            INNER JOIN PARCEIRO PARO ON PARO.IDPARCEIRO = PVO.IDPARCEIRO
                                            WHERE 1 = 1 
                                            ";
        /// <summary>
        /// Destination orders keyed on the destination id, carrying IDPVPEDIDOORIGEM so each
        /// destination can be matched back to its origin order.
        /// </summary>
        private string ListDestinos = @"
                                           SELECT 
	                                            DISTINCT ON (PVS.IDPVPEDIDODESTINO) PVS.IDPVPEDIDODESTINO,
	                                            PVD.CODIGO AS NPEDIDODESTINO,
	                                            PVS.IDPVPEDIDOORIGEM,
	                                            PVD.DATAHORACADASTRO AS DATADESTINO,
	                                            PVD.SITUACAO AS STATUSDESTINO,
	                                            PVD.VALORTOTALLIQUIDO AS VALORTOTALDESTINO,
	                                            USUD.NOME AS PROFISSIONALDESTINO,
	                                            PARD.NOME AS PARCEIRODESTINO
                                            FROM PVPEDIDOSUBSTITUICAO PVS
                                            INNER JOIN PVPEDIDO PVD ON PVD.IDPVPEDIDO = PVS.IDPVPEDIDODESTINO
                                            INNER JOIN USUARIO USUD ON USUD.IDUSUARIO = PVD.IDUSUARIOCADASTRO
                                            INNER JOIN PARCEIRO PARD ON PARD.IDPARCEIRO = PVD.IDPARCEIRO
                                            WHERE 1 = 1 
                                            ";
        /// <summary>
        /// Every item of the given destination orders, with no filter on substitution, plus product
        /// description, discount and surcharge.
        /// </summary>
        private string ListItemDestino = @"
                                           SELECT 
	                                            PVI.IDPVPEDIDOITEM AS IDPVPEDIDOITEMDESTINO,
	                                            PVI.IDPVPEDIDO AS IDPVPEDIDODESTINO,
	                                            PR.DESCRICAO AS DESCRICAOITEMDESTINO,
	                                            PVI.QUANTIDADE AS QUANTIDADEITEMDESTINO,
	                                            PVI.VALORUNITARIOLIQUIDO AS VALORUNITARIOITEMDESTINO,
	                                            PVI.DESCONTOTOTAL AS DESCONTOITEMDESTINO,
	                                            PVI.ACRESCIMOVALOR AS ACRESCIMOITEMDESTINO
                                            FROM PVPEDIDOITEM PVI
                                            INNER JOIN PRODUTO PR ON PR.IDPRODUTO = PVI.IDPRODUTO
                                            WHERE 1 = 1
                                            ";
        /// <summary>
        /// Items of the given origin orders, limited to rows whose substitution-reason id is 3,
        /// with their ERP status.
        /// </summary>
        private string ListProdutoOrigem = @"
                                           SELECT 
	                                            PVI.IDPVPEDIDOITEM AS IDPVPEDIDOITEMORIGEM,
	                                            PVI.IDPVPEDIDO AS IDPVPEDIDOORIGEM,
	                                            PR.DESCRICAO AS DESCRICAOITEMORIGEM,
	                                            PVI.QUANTIDADE AS QUANTIDADEITEMORIGEM,
	                                            PVI.VALORUNITARIOLIQUIDO AS VALORUNITARIOLIQUIDOORIGEM,
	                                            PVI.SITUACAOERP AS STATUSITEMORIGEM
                                            FROM PVPEDIDOITEM PVI
                                            INNER JOIN PRODUTO PR ON PR.IDPRODUTO = PVI.IDPRODUTO
                                            WHERE 1 = 1
                                            AND PVI.IDPVPEDIDOITEMMOTIVOSUBSTITUICAO = 3  
                                            ";
        #endregion

        /// <summary>
        /// Both arguments are optional and are passed straight to the base class.
        /// </summary>
        public ContainerRelatorioPedidosComSubstituicaoDeItensDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
            
        }

        /// <summary>
        /// Builds the origin query from ContainerBusca, adding one condition per filter that is
        /// set, then runs it.
        /// </summary>
        public List<ContainerRelatorioPedidosComSubstituicaoDeItens_PedidoOrigem> GetListParaRelatorio(ContainerBuscaRelatorioPedidosComItensSubstituidosParam ContainerBusca)
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                sql.SQL = ListOrigem;

                // Restricts the report to orders whose TIPOPEDIDO is 'O', whatever filters follow.
                sql.SQL = sql.SQL + " AND PVO.TIPOPEDIDO = 'O' ";
                
                if (ContainerBusca.DataInicio.HasValue)
                {
                    // Both sides are cast to date, so the time of day is ignored: with DataInicio
                    // on the 10th, an order registered at 00:01 on the 10th passes. The value is
                    // sent as the string from ToString and converted by the database.
                    sql.SQL = sql.SQL + " AND PVO.DATAHORACADASTRO::date >= @DATAINICIO::date  ";
                    sql.ParamByName["DATAINICIO"] = ContainerBusca.DataInicio.Value.ToString();
                }
                if (ContainerBusca.DataFim.HasValue)
                {
                    // Inclusive upper bound by whole day: with DataFim on the 10th, an order
                    // registered at 23:59 on the 10th still passes.
                    sql.SQL = sql.SQL + " AND PVO.DATAHORACADASTRO::date <= @DATAFIM::date  ";
                    sql.ParamByName["DATAFIM"] = ContainerBusca.DataFim.Value.ToString();
                }

                // Filial, partner, professional and order ids are written into the SQL text itself
                // rather than bound as parameters.
                if (ContainerBusca.IDFilial != null)
                {
                    sql.SQL = sql.SQL + $" AND PVO.IDFILIAL = {ContainerBusca.IDFilial} ";
                }

                if (ContainerBusca.IDParceiro != null)
                {
                    sql.SQL = sql.SQL + $" AND PVO.IDPARCEIRO = {ContainerBusca.IDParceiro} ";
                }

                if (ContainerBusca.IDProfissional != null)
                {
                    sql.SQL = sql.SQL + $" AND PVO.IDUSUARIOCADASTRO = {ContainerBusca.IDProfissional} ";
                }

                if (ContainerBusca.IDPVPedido != null)
                {
                    sql.SQL = sql.SQL + $" AND PVO.IDPVPEDIDO = {ContainerBusca.IDPVPedido} ";
                }

                // The null-conditional chain skips the filter when StatusPedido or its key is
                // missing.
                if (ContainerBusca?.StatusPedido?.Chave != null)
                {
                    // A key of -1 adds no situation filter, so orders in every situation pass.
                    if (ContainerBusca?.StatusPedido?.Chave != -1)
                    {
                        sql.SQL = sql.SQL + $" AND PVO.SITUACAO = {ContainerBusca.StatusPedido.Chave} ";
                    }
                }

                // Disposing the query object at the end of the using block happens after Open
                // returns the list.
                return sql.Open<ContainerRelatorioPedidosComSubstituicaoDeItens_PedidoOrigem>();
            }
        }

        /// <summary>
        /// Returns the destination orders linked to any of the given origin orders.
        /// </summary>
        public List<ContainerRelatorioPedidosComSubstituicaoDeItens_PedidoDestino> GetListDestinos(List<long> listaIdPedidoOrigem)
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                sql.SQL = ListDestinos;

                // The ids are joined with commas into the IN list: [5, 9] becomes "IN (5,9)".
                sql.SQL = sql.SQL + $" AND PVS.IDPVPEDIDOORIGEM IN ({string.Join(",", listaIdPedidoOrigem)})";

                return sql.Open<ContainerRelatorioPedidosComSubstituicaoDeItens_PedidoDestino>();
            }
        }

        /// <summary>
        /// Returns the items of the given destination orders, built the same way as the other
        /// id-list queries.
        /// </summary>
        public List<ContainerRelatorioPedidosComSubstituicaoDeItens_ItemDestino> GetListItemDestino(List<long> listaIdPedidoDestino)
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                sql.SQL = ListItemDestino;

                // Filters on the item's own order id, so the list must hold destination order ids.
                sql.SQL = sql.SQL + $" AND PVI.IDPVPEDIDO IN ({string.Join(",", listaIdPedidoDestino)})";

                return sql.Open<ContainerRelatorioPedidosComSubstituicaoDeItens_ItemDestino>();
            }
        }

        /// <summary>
        /// Returns the substituted items of the given origin orders.
        /// </summary>
        public List<ContainerRelatorioPedidosComSubstituicaoDeItens_ProdutoOrigem> GetListProdutoOrigem(List<long> listaIdPedidoOrigem)
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                sql.SQL = ListProdutoOrigem;

                // Same comma-joined IN list as above, applied on top of the fixed reason-id
                // condition in ListProdutoOrigem.
                sql.SQL = sql.SQL + $" AND PVI.IDPVPEDIDO IN ({string.Join(",", listaIdPedidoOrigem)})";

                return sql.Open<ContainerRelatorioPedidosComSubstituicaoDeItens_ProdutoOrigem>();
            }
        }
    }

}
