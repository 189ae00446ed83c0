/*
 * Saves, deletes and checks for duplicates among ITEMPEDIDOMULTISELECAO rows, using the SQL
 * helpers inherited from Repository (ExecuteScalar, Insert, Execute, Delete). Salvar first probes
 * the table by the item's own id and then either inserts a full row or updates every editable
 * column. In both cases it builds a positional parameter list whose order must line up with the
 * '?' placeholders of its SQL text. The two Excluir overloads remove rows either by item id or by
 * a product, payment condition and delivery location triple. ExisteItemPedidoMultiSelecao answers
 * whether another item of the same parent order already uses that same triple.
 */
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public partial class ItemPedidoMultiSelecaoRepository : Repository
    {
        /// <summary>
        /// Returns true only when the chosen INSERT or UPDATE reports more than zero affected rows,
        /// so a false result means nothing was written. The caller must fill
        /// idItemPedidoMultiSelecao before calling, because that id alone decides between insert
        /// and update.
        /// </summary>
        public bool Salvar(ItemPedidoMultiSelecao itemPedidoMultiSelecao)
        {
            // Left null here and built inside each switch branch, because the insert and update
            // statements bind different columns in a different order.
            List<object> parametros = null;
            // Starts as an update and switches to an insert only when the existence probe below
            // finds no row, so a fresh id is the only way to reach the INSERT branch.
            DCTipoOperacao tipoOperacao = DCTipoOperacao.alterar;

            // Looks the row up by primary key alone and treats a scalar result of 0 as "absent".
            // For example, if id 57 already exists the query yields 1, tipoOperacao stays alterar
            // and the row is updated in place; for an unknown id the result is 0 and the branch
            // becomes inserir.
            if (this.ExecuteScalar<int>("SELECT 1 FROM ITEMPEDIDOMULTISELECAO WHERE IDITEMPEDIDOMULTISELECAO = ?", itemPedidoMultiSelecao.idItemPedidoMultiSelecao, string.Empty) == 0)
                tipoOperacao = DCTipoOperacao.inserir;
            switch (tipoOperacao)
            {

                // New row: every column is written, including the item id, the parent order id and
                // the creation timestamp.
                case DCTipoOperacao.inserir:
                    // Values are bound by position, so each entry's place in this list must match
                    // its column's place in the INSERT column list below; adding a column means
                    // adding it at the same spot in both. An idParceiroEntrega of 0 is stored as
                    // NULL and any other value such as 15 is stored as 15. The (decimal?) cast
                    // gives both arms of that conditional a common nullable type so null can be
                    // returned. The flags bloqueado, financiado and troca are written as 1 or 0.
                    // DATACADASTRO takes Contexto.Instance.DataHoraAtual at insert time.
                    parametros = new List<object>(){
                                        itemPedidoMultiSelecao.idItemPedidoMultiSelecao,
                                        itemPedidoMultiSelecao.idPedidoMultiSelecao,
                                        itemPedidoMultiSelecao.idClasseProduto,
                                        itemPedidoMultiSelecao.idProduto,
                                        itemPedidoMultiSelecao.idSafra,
                                        itemPedidoMultiSelecao.idFilialEntrega,
                                        itemPedidoMultiSelecao.idCondicaoDePagamento,
                                        itemPedidoMultiSelecao.idItemTabelaDePreco,
                                        itemPedidoMultiSelecao.idTabelaDePreco,
                                        itemPedidoMultiSelecao.idLocalEntrega,
                                        itemPedidoMultiSelecao.idParceiroEntrega != 0 ? (decimal?)itemPedidoMultiSelecao.idParceiroEntrega : null,
                                        itemPedidoMultiSelecao.valorLiquidoUnitario,
                                        itemPedidoMultiSelecao.quantidade,
                                        itemPedidoMultiSelecao.dataEntrega,
                                        itemPedidoMultiSelecao.dataEntregaMesAno,
                                        itemPedidoMultiSelecao.quinzena,
                                        itemPedidoMultiSelecao.observacao,
                                        itemPedidoMultiSelecao.valorDesconto,
                                        itemPedidoMultiSelecao.percentualDesconto,
                                        itemPedidoMultiSelecao.valorItemTabelaPreco,
                                        itemPedidoMultiSelecao.bloqueado ? 1 : 0,
                                        itemPedidoMultiSelecao.percentualDescontoFornecedor,
                                        itemPedidoMultiSelecao.percentualDescontoAdicional,
                                        itemPedidoMultiSelecao.financiado ? 1 : 0,
                                        itemPedidoMultiSelecao.percentualFinanciamento,
                                        itemPedidoMultiSelecao.troca ? 1 : 0,
                                        itemPedidoMultiSelecao.percentualTroca,
                                        itemPedidoMultiSelecao.idBancoCooperativa,
                                        itemPedidoMultiSelecao.idModalidadeFinanciamento,
                                        itemPedidoMultiSelecao.ValorPostergacaoUnitario,
                                        itemPedidoMultiSelecao.ValorFreteUnitario,
                                        itemPedidoMultiSelecao.TaxaPostergacao,
                                        Contexto.Instance.DataHoraAtual,
                                        itemPedidoMultiSelecao.TipoDeOrdem,
                                        itemPedidoMultiSelecao.IDEmbalagem,
                                        itemPedidoMultiSelecao.IDTipoDocumentoCobranca,
                                        itemPedidoMultiSelecao.TipoDeEntrega,
                                        itemPedidoMultiSelecao.Roteiro,
                                        itemPedidoMultiSelecao.Contato,
                                        itemPedidoMultiSelecao.DataPrevisaoEntrega,
                                        itemPedidoMultiSelecao.IDTipoDeVenda,
                                        itemPedidoMultiSelecao.IDTipoDeOrdem,
                                        itemPedidoMultiSelecao.numeroDoProjeto,
                                        itemPedidoMultiSelecao.IDTipoDeProfissional,
                                        itemPedidoMultiSelecao.nomeDoProfissional,
                                        itemPedidoMultiSelecao.receituarioAgronomico,
                                        itemPedidoMultiSelecao.IDTipoDePagamento,
                    };
                    // Runs the insert with checarResultadoAfetado set to true, which the update
                    // call below does not pass, and turns the returned count into a bool through
                    // the > 0 comparison.
                    return this.Insert(@"INSERT 
                                      INTO ITEMPEDIDOMULTISELECAO(IDITEMPEDIDOMULTISELECAO, 
                                                                  IDPEDIDOMULTISELECAO, 
                                                                  IDCLASSEPRODUTO, 
                                                                  IDPRODUTO, 
                                                                  IDSAFRA, 
                                                                  IDFILIALENTREGA, 
                                                                  IDCONDICAODEPAGAMENTO, 
                                                                  IDITEMTABELADEPRECO, 
                                                                  IDTABELADEPRECO, 
                                                                  IDLOCALENTREGA, 
                                                                  IDPARCEIROENTREGA, 
                                                                  VALORLIQUIDOUNITARIO, 
                                                                  QUANTIDADE, 
                                                                  DATAENTREGA,
                                                                  DATAENTREGAMESANO,
                                                                  QUINZENA,
                                                                  OBSERVACAO, 
                                                                  VALORDESCONTO, 
                                                                  PERCENTUALDESCONTO, 
                                                                  VALORITEMTABELAPRECO, 
                                                                  BLOQUEADO, 
                                                                  PERCENTUALDESCONTOFORNECEDOR, 
                                                                  PERCENTUALDESCONTOADICIONAL, 
                                                                  FINANCIADO, 
                                                                  PERCENTUALFINANCIAMENTO, 
                                                                  TROCA, 
                                                                  PERCENTUALTROCA, 
                                                                  IDBANCOCOOPERATIVA, 
                                                                  IDMODALIDADEFINANCIAMENTO, 
                                                                  VALORPOSTERGACAOUNITARIO, 
                                                                  VALORFRETEUNITARIO, 
                                                                  TAXAPOSTERGACAO, 
								  DATACADASTRO,
                                                                  TIPODEORDEM, 
                                                                  IDEMBALAGEM, 
                                                                  IDTIPODOCUMENTOCOBRANCA, 
                                                                  TIPODEENTREGA, 
                                                                  ROTEIRO, 
                                                                  CONTATO,
                                                                  DATAPREVISAOENTREGA,
                                                                  IDTIPODEVENDA,
                                                                  IDTIPODEORDEM,
                                                                  NUMERODOPROJETO,
                                                                  IDTIPODEPROFISSIONAL,
                                                                  NOMEDOPROFISSIONAL,
                                                                  RECEITUARIOAGRONOMICO,
                                                                  IDTIPODEPAGAMENTO)
                                     VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,?,?,?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?);", parametros.ToArray(), inforUltimaAlteracao: false, checarResultadoAfetado: true) > 0;
                // Existing row: rewrites the editable columns and leaves IDITEMPEDIDOMULTISELECAO,
                // IDPEDIDOMULTISELECAO and DATACADASTRO untouched. An item therefore keeps its
                // parent order and its original creation time across saves.
                case DCTipoOperacao.alterar:
                    // Same field order as the insert list minus the leading item and order ids and
                    // the creation timestamp. The item id is appended last because it binds the
                    // single '?' of the WHERE clause; moving it anywhere else would shift every
                    // value into the wrong column. The same 0-to-NULL rule for idParceiroEntrega
                    // and the 1/0 encoding of the flags apply here as well.
                    parametros = new List<object>(){
                                        itemPedidoMultiSelecao.idClasseProduto,
                                        itemPedidoMultiSelecao.idProduto,
                                        itemPedidoMultiSelecao.idSafra,
                                        itemPedidoMultiSelecao.idFilialEntrega,
                                        itemPedidoMultiSelecao.idCondicaoDePagamento,
                                        itemPedidoMultiSelecao.idItemTabelaDePreco,
                                        itemPedidoMultiSelecao.idTabelaDePreco,
                                        itemPedidoMultiSelecao.idLocalEntrega,
                                        itemPedidoMultiSelecao.idParceiroEntrega != 0 ? (decimal?)itemPedidoMultiSelecao.idParceiroEntrega : null,
                                        itemPedidoMultiSelecao.valorLiquidoUnitario,
                                        itemPedidoMultiSelecao.quantidade,
                                        itemPedidoMultiSelecao.dataEntrega,
                                        itemPedidoMultiSelecao.dataEntregaMesAno,
                                        itemPedidoMultiSelecao.quinzena,
                                        itemPedidoMultiSelecao.observacao,
                                        itemPedidoMultiSelecao.valorDesconto,
                                        itemPedidoMultiSelecao.percentualDesconto,
                                        itemPedidoMultiSelecao.valorItemTabelaPreco,
                                        itemPedidoMultiSelecao.bloqueado ? 1 : 0,
                                        itemPedidoMultiSelecao.percentualDescontoFornecedor,
                                        itemPedidoMultiSelecao.percentualDescontoAdicional,
                                        itemPedidoMultiSelecao.financiado ? 1 : 0,
                                        itemPedidoMultiSelecao.percentualFinanciamento,
                                        itemPedidoMultiSelecao.troca ? 1 : 0,
                                        itemPedidoMultiSelecao.percentualTroca,
                                        itemPedidoMultiSelecao.idBancoCooperativa,
                                        itemPedidoMultiSelecao.idModalidadeFinanciamento,
                                        itemPedidoMultiSelecao.ValorPostergacaoUnitario,
                                        itemPedidoMultiSelecao.ValorFreteUnitario,
                                        itemPedidoMultiSelecao.TaxaPostergacao,
                                        itemPedidoMultiSelecao.TipoDeOrdem,
                                        itemPedidoMultiSelecao.IDEmbalagem,
                                        itemPedidoMultiSelecao.IDTipoDocumentoCobranca,
                                        itemPedidoMultiSelecao.TipoDeEntrega,
                                        itemPedidoMultiSelecao.Roteiro,
                                        itemPedidoMultiSelecao.Contato,
                                        itemPedidoMultiSelecao.DataPrevisaoEntrega,
                                        itemPedidoMultiSelecao.IDTipoDeVenda,
                                        itemPedidoMultiSelecao.IDTipoDeOrdem,
                                        itemPedidoMultiSelecao.numeroDoProjeto,
                                        itemPedidoMultiSelecao.IDTipoDeProfissional,
                                        itemPedidoMultiSelecao.nomeDoProfissional,
                                        itemPedidoMultiSelecao.receituarioAgronomico,
                                        itemPedidoMultiSelecao.IDTipoDePagamento,
                                        itemPedidoMultiSelecao.idItemPedidoMultiSelecao,
                    };
                    // The result is false when no row matched the WHERE clause. That can happen if
                    // the row disappeared between the existence probe above and this update,
                    // because both steps run as separate statements.
                    return this.Execute(@"UPDATE ITEMPEDIDOMULTISELECAO
                                        SET IDCLASSEPRODUTO = ?, 
                                            IDPRODUTO = ?, 
                                            IDSAFRA = ?, 
                                            IDFILIALENTREGA = ?, 
                                            IDCONDICAODEPAGAMENTO = ?, 
                                            IDITEMTABELADEPRECO = ?, 
                                            IDTABELADEPRECO = ?, 
                                            IDLOCALENTREGA = ?, 
                                            IDPARCEIROENTREGA = ?, 
                                            VALORLIQUIDOUNITARIO = ?, 
                                            QUANTIDADE = ?, 
                                            DATAENTREGA = ?, 
                                            DATAENTREGAMESANO = ?,
                                            QUINZENA = ?,
                                            OBSERVACAO = ?, 
                                            VALORDESCONTO = ?, 
                                            PERCENTUALDESCONTO = ?, 
                                            VALORITEMTABELAPRECO = ?, 
                                            BLOQUEADO = ?, 
                                            PERCENTUALDESCONTOFORNECEDOR = ?, 
                                            PERCENTUALDESCONTOADICIONAL = ?, 
                                            FINANCIADO = ?, 
                                            PERCENTUALFINANCIAMENTO = ?, 
                                            TROCA = ?, 
                                            PERCENTUALTROCA = ?, 
                                            IDBANCOCOOPERATIVA = ?, 
                                            IDMODALIDADEFINANCIAMENTO = ?, 
                                            VALORPOSTERGACAOUNITARIO = ?, 
                                            VALORFRETEUNITARIO = ?, 
                                            TAXAPOSTERGACAO = ?, 
                                            TIPODEORDEM = ?, 
                                            IDEMBALAGEM = ?, 
                                            IDTIPODOCUMENTOCOBRANCA = ?, 
                                            TIPODEENTREGA = ?, 
                                            ROTEIRO = ?, 
                                            CONTATO = ?,
                                            DATAPREVISAOENTREGA = ?,
                                            IDTIPODEVENDA = ?,                                            
                                            IDTIPODEORDEM = ?,                                            
                                            NUMERODOPROJETO = ?,                                           
                                            IDTIPODEPROFISSIONAL = ?,                                            
                                            NOMEDOPROFISSIONAL = ?,                                           
                                            RECEITUARIOAGRONOMICO = ?,                                           
                                            IDTIPODEPAGAMENTO = ?                                            
                                      WHERE IDITEMPEDIDOMULTISELECAO = ?", parametros.ToArray(), inforUltimaAlteracao: false) > 0;
                default:
                    return true;
            }

        }

        /// <summary>
        /// Deletes the single row with this item's id. It returns true whatever Delete does, so the
        /// result does not tell the caller whether a row was actually removed.
        /// </summary>
        public bool Excluir(ItemPedidoMultiSelecao itemPedidoMultiSelecao)
        {
            // The table name and the item id are passed to the inherited Delete helper, which
            // builds the statement; the third argument is false.
            this.Delete("ITEMPEDIDOMULTISELECAO", itemPedidoMultiSelecao.idItemPedidoMultiSelecao, false);
            return true;
        }

        /// <summary>
        /// Removes every row that matches all three ids, across all parent orders, since the WHERE
        /// clause has no IDPEDIDOMULTISELECAO condition. For example, product 10, condition 3 and
        /// location 7 deletes that combination from every multi-selection order at once. It always
        /// returns true.
        /// </summary>
        public bool Excluir(long idproduto, long idCondicaoPagamento, long idLocalEntrega)
        {
            // The three values bind in the order IDPRODUTO, IDCONDICAODEPAGAMENTO, IDLOCALENTREGA,
            // matching the placeholders; swapping two arguments would silently match different
            // rows.
            this.Execute("DELETE FROM ITEMPEDIDOMULTISELECAO WHERE IDPRODUTO = ? AND IDCONDICAODEPAGAMENTO = ? AND IDLOCALENTREGA = ?", new object[] { idproduto, idCondicaoPagamento, idLocalEntrega }, false);
            return true;
        }

        /// <summary>
        /// Reports a conflict when the same parent order already holds a different item with the
        /// same product, payment condition and delivery location. It does not check whether the
        /// given item itself is already stored.
        /// </summary>
        public bool ExisteItemPedidoMultiSelecao(ItemPedidoMultiSelecao itemPedidoMultiSelecao)
        {
            // The IDITEMPEDIDOMULTISELECAO <> ? condition excludes the item being checked, so an
            // already saved item does not collide with itself when it is edited. For example, with
            // item 5 stored as product 10, condition 3 and location 7, checking item 5 again
            // yields no row and false. Checking a new item 6 with the same three ids in the same
            // order finds item 5, the query returns 1 and the method gives true.
            return (this.ExecuteScalar<int>("SELECT 1 FROM ITEMPEDIDOMULTISELECAO WHERE IDPEDIDOMULTISELECAO = ? AND IDITEMPEDIDOMULTISELECAO <> ? AND IDPRODUTO = ? AND IDCONDICAODEPAGAMENTO = ? AND IDLOCALENTREGA = ?", new object[] { itemPedidoMultiSelecao.idPedidoMultiSelecao, itemPedidoMultiSelecao.idItemPedidoMultiSelecao, itemPedidoMultiSelecao.idProduto, itemPedidoMultiSelecao.idCondicaoDePagamento, itemPedidoMultiSelecao.idLocalEntrega }, string.Empty)) > 0;
        }
    }
}
