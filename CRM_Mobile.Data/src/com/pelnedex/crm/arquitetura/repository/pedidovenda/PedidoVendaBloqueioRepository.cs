/*
 * Reads and writes sales-order block rows in the PEDIDOVENDABLOQUEIO table through one shared
 * repository instance. The four query methods share one column list and one optional-filter
 * pattern. They differ only in which column the second filter compares. Saving goes through the
 * public dictionary overload, which opens a transaction and sends each unsaved block to the
 * private single-block Salvar. It then copies the resulting block id into that block's approvals,
 * hands them to the approval repository and commits. The private Salvar assigns a fresh id, and
 * for blocks with neither item nor product class it first calls ExisteRegistro, so a repeat of the
 * same order and block type becomes an update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.pedidovenda
{
    public class PedidoVendaBloqueioRepository : Repository
    {
        #region Singleton
        /// <summary>
        /// Holds the single instance, which is created on the first read of Instance and returned
        /// on every later read.
        /// </summary>
        private static PedidoVendaBloqueioRepository _Instance;
        public static PedidoVendaBloqueioRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PedidoVendaBloqueioRepository();
                }
                return _Instance;
            }
        }
        #endregion

        /// <summary>
        /// Returns the blocks of one order, optionally narrowed to one item. The item id is bound
        /// twice because each ? is a separate positional parameter: the first feeds the -1 test
        /// that switches the filter off, and the second feeds the column comparison. With the
        /// default -1, every block of the order comes back; passing 5 gives only rows whose
        /// IDITEMPEDIDOVENDA is 5. Under standard SQL null comparison, passing null makes both
        /// tests unknown, so no rows match. The ordering text goes to Select as its own argument.
        /// </summary>
        public List<PedidoVendaBloqueio> getPedidosVendaBloqueio(long IdPedidoVenda, long? IdItemPedidoVenda = -1)
        {
            return Select<PedidoVendaBloqueio>(@"SELECT P.IDPEDIDOVENDABLOQUEIO, 
                                                        P.IDPEDIDOVENDA, 
                                                        P.IDITEMPEDIDOVENDA, 
                                                        P.TIPOBLOQUEIO, 
                                                        P.DATAHORABLOQUEIO, 
                                                        P.LIBERADO, 
                                                        P.VALORLIMITEDIFERENCA, 
                                                        P.VALORLIMITEDISPONIVEL, 
                                                        P.IDCLASSEDEPRODUTO, 
                                                        P.IDTABELADEPRECO
                                                   FROM PEDIDOVENDABLOQUEIO P 
                                                  WHERE P.IDPEDIDOVENDA = ?
                                                    AND (? = -1 OR P.IDITEMPEDIDOVENDA = ?)", new object[] { IdPedidoVenda, IdItemPedidoVenda, IdItemPedidoVenda }, @"ORDER BY P.IDPEDIDOVENDABLOQUEIO");

        }

        /// <summary>
        /// Uses the same filter pattern as getPedidosVendaBloqueio, applied to IDCLASSEDEPRODUTO,
        /// and the default -1 keeps every block of the order. The parameter array must hold the
        /// class id in both the second and third slots to line up with the two placeholders in the
        /// AND clause.
        /// </summary>
        public List<PedidoVendaBloqueio> getPedidosVendaBloqueioSubGrupo(long IdPedidoVenda, long? IDClasseDeProduto = -1)
        {
            return Select<PedidoVendaBloqueio>(@"SELECT P.IDPEDIDOVENDABLOQUEIO, 
                                                        P.IDPEDIDOVENDA, 
                                                        P.IDITEMPEDIDOVENDA, 
                                                        P.TIPOBLOQUEIO, 
                                                        P.DATAHORABLOQUEIO, 
                                                        P.LIBERADO, 
                                                        P.VALORLIMITEDIFERENCA, 
                                                        P.VALORLIMITEDISPONIVEL, 
                                                        P.IDCLASSEDEPRODUTO, 
                                                        P.IDTABELADEPRECO
                                                   FROM PEDIDOVENDABLOQUEIO P 
                                                  WHERE P.IDPEDIDOVENDA = ?
                                                    AND (? = -1 OR P.IDCLASSEDEPRODUTO = ?)", new object[] { IdPedidoVenda, IDClasseDeProduto, IDClasseDeProduto }, @"ORDER BY P.IDPEDIDOVENDABLOQUEIO");

        }

        /// <summary>
        /// Uses the same pattern on IDTABELADEPRECO. For example, IdPedidoVenda 10 with
        /// IDTabelaDePreco 3 returns the blocks of order 10 whose price table is 3, while -1
        /// returns all blocks of order 10.
        /// </summary>
        public List<PedidoVendaBloqueio> getPedidosVendaBloqueioTabelaDePreco(long IdPedidoVenda, long? IDTabelaDePreco = -1)
        {
            return Select<PedidoVendaBloqueio>(@"SELECT P.IDPEDIDOVENDABLOQUEIO, 
                                                        P.IDPEDIDOVENDA, 
                                                        P.IDITEMPEDIDOVENDA, 
                                                        P.TIPOBLOQUEIO, 
                                                        P.DATAHORABLOQUEIO, 
                                                        P.LIBERADO, 
                                                        P.VALORLIMITEDIFERENCA, 
                                                        P.VALORLIMITEDISPONIVEL, 
                                                        P.IDCLASSEDEPRODUTO, 
                                                        P.IDTABELADEPRECO
                                                   FROM PEDIDOVENDABLOQUEIO P 
                                                  WHERE P.IDPEDIDOVENDA = ?
                                                    AND (? = -1 OR P.IDTABELADEPRECO = ?)", new object[] { IdPedidoVenda, IDTabelaDePreco, IDTabelaDePreco }, @"ORDER BY P.IDPEDIDOVENDABLOQUEIO");

        }

        /// <summary>
        /// Uses the same pattern on IDTIPONEGOCIACAO. The select list is the same ten columns as
        /// the other queries, so the negotiation type is used only for matching and is not among
        /// the returned columns.
        /// </summary>
        public List<PedidoVendaBloqueio> getPedidosVendaBloqueioTipoNegociacao(long IdPedidoVenda, long? IDTipoNegociacao = -1)
        {
            return Select<PedidoVendaBloqueio>(@"SELECT P.IDPEDIDOVENDABLOQUEIO, 
                                                        P.IDPEDIDOVENDA, 
                                                        P.IDITEMPEDIDOVENDA, 
                                                        P.TIPOBLOQUEIO, 
                                                        P.DATAHORABLOQUEIO, 
                                                        P.LIBERADO, 
                                                        P.VALORLIMITEDIFERENCA, 
                                                        P.VALORLIMITEDISPONIVEL, 
                                                        P.IDCLASSEDEPRODUTO, 
                                                        P.IDTABELADEPRECO
                                                   FROM PEDIDOVENDABLOQUEIO P 
                                                  WHERE P.IDPEDIDOVENDA = ?
                                                    AND (? = -1 OR P.IDTIPONEGOCIACAO = ?)", new object[] { IdPedidoVenda, IDTipoNegociacao, IDTipoNegociacao }, @"ORDER BY P.IDPEDIDOVENDABLOQUEIO");

        }

        /// <summary>
        /// Looks up a block by order and block type among blocks with neither item nor class. With no ORDER
        /// BY, if several rows match, which one is returned is up to the database. Returns null
        /// when none match.
        /// </summary>
        PedidoVendaBloqueio ExisteRegistro(long IDPedidoVenda, String TipoBloqueio)
        {
            // FirstOrDefault turns an empty result into null, which the private Salvar reads as no
            // existing block and answers with an insert.
            return Select<PedidoVendaBloqueio>(@"SELECT P.IDPEDIDOVENDABLOQUEIO, 
                                                        P.IDPEDIDOVENDA, 
                                                        P.IDITEMPEDIDOVENDA, 
                                                        P.TIPOBLOQUEIO, 
                                                        P.DATAHORABLOQUEIO, 
                                                        P.LIBERADO, 
                                                        P.VALORLIMITEDIFERENCA, 
                                                        P.VALORLIMITEDISPONIVEL, 
                                                        P.IDCLASSEDEPRODUTO, 
                                                        P.IDTABELADEPRECO
                                                   FROM PEDIDOVENDABLOQUEIO P
                                                 WHERE IDPEDIDOVENDA = ?
                                                   AND IDITEMPEDIDOVENDA IS NULL
                                                   AND IDCLASSEDEPRODUTO IS NULL
                                                   AND TIPOBLOQUEIO = ?", new object[] { IDPedidoVenda, TipoBloqueio }, "").FirstOrDefault();

        }
        /// <summary>
        /// Writes one block and returns true when the database reports a count above zero. Blocks
        /// tied to an item or a product class always go to the final INSERT. Only order-level
        /// blocks, with both of those left null, are checked against an existing row of the same
        /// order and type, so this path inserts at most one such row per order and type. Any
        /// exception is passed to DCUtils.EnviaInsights and swallowed, so the caller only sees
        /// false.
        /// </summary>
        bool Salvar(PedidoVendaBloqueio pedidoVendabloqueio)
        {
            try
            {
                List<Object> lstParameters = new List<Object>();
                String query = null;
                // A new id is taken before the branch so both INSERT paths can use it. The update
                // path overwrites it afterwards, so on that path the number is drawn but never
                // stored.
                pedidoVendabloqueio.Idpedidovendabloqueio = DralaTra.getInstance().getNextID("PEDIDOVENDABLOQUEIO");
                if (pedidoVendabloqueio.Iditempedidovenda == null)
                {
                    if (pedidoVendabloqueio.Idclassedeproduto == null)
                    {
                        // Example: saving an order-level block for order 10 and type T, when row
                        // 57 already holds order 10 and type T, leads to the update below against
                        // row 57 instead of a second row.
                        PedidoVendaBloqueio pedido = ExisteRegistro(pedidoVendabloqueio.Idpedidovenda, pedidoVendabloqueio.Tipobloqueio);
                        if (pedido != null)
                        {
                            query = @"UPDATE PEDIDOVENDABLOQUEIO
                                   SET IDITEMPEDIDOVENDA = ?,
                                       TIPOBLOQUEIO = ?,
                                       DATAHORABLOQUEIO = ?,
                                       LIBERADO = ?,
                                       VALORLIMITEDIFERENCA = ?,
                                       VALORLIMITEDISPONIVEL = ?,
                                       IDCLASSEDEPRODUTO = ?,
                                       IDTABELADEPRECO = ?,
                                       IDTIPONEGOCIACAO = ?,
                                       IDPOTENCIALFATURAMENTOANUAL = ?
                                 WHERE IDPEDIDOVENDABLOQUEIO = ?";
                            // Parameters are positional, so their order must match the SET list
                            // and then the WHERE id: eleven values for eleven placeholders.
                            // IDPEDIDOVENDA is not in the SET list because the matched row already
                            // carries the same order.
                            lstParameters.Add(pedidoVendabloqueio.Iditempedidovenda);
                            lstParameters.Add(pedidoVendabloqueio.Tipobloqueio);
                            lstParameters.Add(pedidoVendabloqueio.Datahorabloqueio);
                            lstParameters.Add(pedidoVendabloqueio.Liberado);
                            lstParameters.Add(pedidoVendabloqueio.Valorlimitediferenca);
                            lstParameters.Add(pedidoVendabloqueio.Valorlimitedisponivel);
                            lstParameters.Add(pedidoVendabloqueio.Idclassedeproduto);
                            lstParameters.Add(pedidoVendabloqueio.IDTabelaDePreco);
                            lstParameters.Add(pedidoVendabloqueio.IDTipoNegociacao);
                            lstParameters.Add(pedidoVendabloqueio.IDPotencialFaturamentoAnual);
                            lstParameters.Add(pedido.Idpedidovendabloqueio);
                            // Copying the existing id back into the object lets the dictionary
                            // overload pass the stored row's id, not the discarded new one, to the
                            // approvals.
                            pedidoVendabloqueio.Idpedidovendabloqueio = pedido.Idpedidovendabloqueio;
                            // The result is true only when the count Execute returns is above
                            // zero.
                            return (Execute(query, lstParameters.ToArray()) > 0);
                        }
                        else
                        {
                            // No order-level row exists for this order and type, so a new one is
                            // inserted with the id drawn above. Its twelve values must follow the
                            // column list order.
                            query = @"INSERT 
                                  INTO PEDIDOVENDABLOQUEIO (IDPEDIDOVENDABLOQUEIO, 
                                                            IDPEDIDOVENDA, 
                                                            IDITEMPEDIDOVENDA, 
                                                            TIPOBLOQUEIO, 
                                                            DATAHORABLOQUEIO, 
                                                            LIBERADO, 
                                                            VALORLIMITEDIFERENCA, 
                                                            VALORLIMITEDISPONIVEL, 
                                                            IDCLASSEDEPRODUTO, 
                                                            IDTABELADEPRECO,
                                                            IDTIPONEGOCIACAO,
                                                            IDPOTENCIALFATURAMENTOANUAL)
                                VALUES (?,?,?,?,?,?,?,?,?,?,?,?)";
                            lstParameters.Add(pedidoVendabloqueio.Idpedidovendabloqueio);
                            lstParameters.Add(pedidoVendabloqueio.Idpedidovenda);
                            lstParameters.Add(pedidoVendabloqueio.Iditempedidovenda);
                            lstParameters.Add(pedidoVendabloqueio.Tipobloqueio);
                            lstParameters.Add(pedidoVendabloqueio.Datahorabloqueio);
                            lstParameters.Add(pedidoVendabloqueio.Liberado);
                            lstParameters.Add(pedidoVendabloqueio.Valorlimitediferenca);
                            lstParameters.Add(pedidoVendabloqueio.Valorlimitedisponivel);
                            lstParameters.Add(pedidoVendabloqueio.Idclassedeproduto);
                            lstParameters.Add(pedidoVendabloqueio.IDTabelaDePreco);
                            lstParameters.Add(pedidoVendabloqueio.IDTipoNegociacao);
                            lstParameters.Add(pedidoVendabloqueio.IDPotencialFaturamentoAnual);
                            return (Insert(query, lstParameters.ToArray()) > 0);
                        }
                    }
                }

                // This is reached for any block that has an item or a product class. No existence
                // check is made here, so each call adds a new row.
                query = @"INSERT 
                                  INTO PEDIDOVENDABLOQUEIO (IDPEDIDOVENDABLOQUEIO, 
                                                            IDPEDIDOVENDA, 
                                                            IDITEMPEDIDOVENDA, 
                                                            TIPOBLOQUEIO, 
                                                            DATAHORABLOQUEIO, 
                                                            LIBERADO, 
                                                            VALORLIMITEDIFERENCA, 
                                                            VALORLIMITEDISPONIVEL, 
                                                            IDCLASSEDEPRODUTO, 
                                                            IDTABELADEPRECO,
                                                            IDTIPONEGOCIACAO,
                                                            IDPOTENCIALFATURAMENTOANUAL)
                                VALUES (?,?,?,?,?,?,?,?,?,?,?,?)";
                lstParameters.Add(pedidoVendabloqueio.Idpedidovendabloqueio);
                lstParameters.Add(pedidoVendabloqueio.Idpedidovenda);
                lstParameters.Add(pedidoVendabloqueio.Iditempedidovenda);
                lstParameters.Add(pedidoVendabloqueio.Tipobloqueio);
                lstParameters.Add(pedidoVendabloqueio.Datahorabloqueio);
                lstParameters.Add(pedidoVendabloqueio.Liberado);
                lstParameters.Add(pedidoVendabloqueio.Valorlimitediferenca);
                lstParameters.Add(pedidoVendabloqueio.Valorlimitedisponivel);
                lstParameters.Add(pedidoVendabloqueio.Idclassedeproduto);
                lstParameters.Add(pedidoVendabloqueio.IDTabelaDePreco);
                lstParameters.Add(pedidoVendabloqueio.IDTipoNegociacao);
                lstParameters.Add(pedidoVendabloqueio.IDPotencialFaturamentoAnual);
                return (Insert(query, lstParameters.ToArray()) > 0);
            }
            catch (Exception ex)
            {
                // The exception is reported and not rethrown, so the dictionary overload learns of
                // a failure here only through the false return.
                DCUtils.EnviaInsights(ex);
            }
            return false;
        }

        /// <summary>
        /// Saves every block and then its approvals inside one transaction. Returns false after
        /// rolling back if a block is not saved or an exception reaches this method.
        /// </summary>
        public Boolean Salvar(Dictionary<PedidoVendaBloqueio, List<PedidoVendaBloqueioAprovacao>> listaBloqueios)
        {
            try
            {
                // The transaction starts before any lookup or write so that a failure on any block
                // can roll back the blocks and approvals already written in this call. An empty
                // dictionary simply commits and returns true.
                BeginTransaction();

                foreach (var item in listaBloqueios)
                {
                    PedidoVendaBloqueio pedidoVendaBloqueio = item.Key;
                    // Only keys still carrying -1 are treated as new and saved. Keys with any
                    // other id keep that id, and only their approvals are written.
                    if (pedidoVendaBloqueio.Idpedidovendabloqueio == -1)
                    {
                        if (!Salvar(pedidoVendaBloqueio))
                        {
                            Rollback();
                            return false;
                        }
                    }

                    foreach (PedidoVendaBloqueioAprovacao aprovacao in item.Value)
                    {
                        // The block id is copied here, after the save, so approvals of a new block
                        // get the id assigned or reused in the private Salvar rather than -1.
                        aprovacao.IDPedidoVendaBloqueio = pedidoVendaBloqueio.Idpedidovendabloqueio;
                        // The return value of the approval save is not read. Only an exception
                        // thrown from it reaches the catch below and triggers the rollback.
                        PedidoVendaBloqueioAprovacaoRepository.Instance.Salvar(aprovacao);
                    }
                }

                Commit();
                return true;
            }
            catch (Exception)
            {
                // Rollback is called for any exception raised inside the loop or by Commit, and
                // the exception itself is dropped, so callers receive only false.
                Rollback();
                return false;
            }
        }
    }
}
