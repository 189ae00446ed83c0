/*
 * Reads and writes trade-simulation item rows in the ITEMSIMULACAOTROCA table through the SQL
 * helpers inherited from Repository, using one shared instance reached through Instance. The read
 * queries join each item to its simulation, to that simulation's trade campaign, to the campaign's
 * trade product and to the item's own product, so the returned objects carry descriptions and unit
 * abbreviations next to the stored numbers. Salvar first probes for the item's ID to choose
 * between insert and update, and on insert it replaces the ID on the passed object with a newly
 * generated one. One query prices items against a given price table and keeps only entries valid
 * on the current date. The generic interface Select is not supported, so callers use the filtered
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.simulacaotroca;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.parametro;

namespace com.pelnedex.crm.arquitetura.repository.simulacaotroca
{
    /// <summary>
    /// Every statement here uses positional ? placeholders, so the values in each parameter array
    /// must follow the order in which the placeholders appear in the SQL text, including
    /// placeholders that sit inside a JOIN rather than the WHERE clause.
    /// </summary>
    public class ItemSimulacaoTrocaRepository : Repository, IRepository<ItemSimulacaoTroca>
    {

        #region Singleton
        /// <summary>
        /// Holds the shared instance and stays null until Instance is first read.
        /// </summary>
        private static ItemSimulacaoTrocaRepository _Instance;

        public static ItemSimulacaoTrocaRepository Instance
        {
            get
            {
                // The instance is created on first access and every later read returns that same
                // object. The class has no instance fields, so callers share no per-call state
                // through it.
                if (_Instance == null)
                {
                    _Instance = new ItemSimulacaoTrocaRepository();
                }

                return _Instance;
            }
        }
        #endregion

        /// <summary>
        /// Removes the row whose IDITEMSIMULACAOTROCA matches the argument. The boolean comes
        /// straight from the inherited Delete, and the trailing true flag is passed to it
        /// unchanged.
        /// </summary>
        public bool Excluir(long IDItemSimulacaoTroca)
        {
            return this.Delete("ITEMSIMULACAOTROCA", "IDITEMSIMULACAOTROCA", IDItemSimulacaoTroca, true);
        }

        /// <summary>
        /// Loads one item by its ID with campaign, product and unit data attached. The simulation,
        /// campaign, campaign trade product, item product and product unit are all inner joins, so
        /// if any of those related rows is missing the query returns no row and FirstOrDefault
        /// yields null, exactly as it does for an unknown ID.
        /// </summary>
        public ItemSimulacaoTroca GetPorID(long IDItemSimulacaoTroca)
        {
            // CAMPANHATROCA_DESCRICAO is the campaign year and the trade product's description
            // joined by ' - '. SIGLA_VENDA takes the abbreviation of the product's sale unit and
            // falls back to the campaign's commercial unit when the product's sale unit is not
            // found. The base and commercial units are left joins, so SIGLA_BASE and
            // SIGLA_COMERCIAL may be null, and SIGLA_VENDA is null when both units are missing.
            return Select<ItemSimulacaoTroca>(@"SELECT IST.IDITEMSIMULACAOTROCA AS IDITEMSIMULACAOTROCA, 
                                                       IST.IDSIMULACAOTROCA AS IDSIMULACAOTROCA, 
                                                       P.IDPRODUTO AS IDPRODUTO,
                                                       P.DESCRICAO AS PRODUTO_DESCRICAO,
                                                       IST.DOSE AS DOSE, 
                                                       IST.NUMEROAPLICACAO AS NUMEROAPLICACAO, 
                                                       IST.QUANTIDADECALCULADA AS QUANTIDADECALCULADA, 
                                                       IST.QUANTIDADE AS QUANTIDADE, 
                                                       IST.VALOR AS VALOR, 
                                                       IST.TOTALBASE AS TOTALBASE, 
                                                       UDMBASE.SIGLA AS SIGLA_BASE,
                                                       IST.TOTALCOMERCIAL AS TOTALCOMERCIAL, 
                                                       UDMCOMERCIAL.SIGLA AS SIGLA_COMERCIAL,
                                                       IST.AREA AS AREA,
                                                       CT.IDCAMPANHATROCA AS IDCAMPANHATROCA,
                                                       CT.ANO || ' - ' || PT.DESCRICAO AS CAMPANHATROCA_DESCRICAO,
                                                       CT.ALTERADOSE AS ALTERADOSE,

                                                       COALESCE(UDMVENDA.SIGLA, UDMCOMERCIAL.SIGLA) AS SIGLA_VENDA,

                                                       IST.VALORUNITARIOPRODUTO AS VALORUNITARIOPRODUTO,
                                                       UN.SIGLA AS UNIDADEMEDIDAQUANTIDADE,
                                                       IST.VALORPRODUTOPOSTERGACAO AS VALORPRODUTOPOSTERGACAO,
                                                       IST.VALORTOTALPOSTERGACAO AS VALORTOTALPOSTERGACAO
                                                  FROM ITEMSIMULACAOTROCA IST
                                                 INNER JOIN SIMULACAOTROCA ST ON ST.IDSIMULACAOTROCA = IST.IDSIMULACAOTROCA
                                                 INNER JOIN CAMPANHATROCA CT ON CT.IDCAMPANHATROCA = ST.IDCAMPANHATROCA
                                                 INNER JOIN PRODUTO PT ON PT.IDPRODUTO = CT.IDPRODUTOTROCA
                                                 LEFT JOIN UNIDADEDEMEDIDA UDMBASE ON UDMBASE.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDABASE
                                                 LEFT JOIN UNIDADEDEMEDIDA UDMCOMERCIAL ON UDMCOMERCIAL.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDACOMERCIAL
                                                 
                                                 INNER JOIN PRODUTO P ON P.IDPRODUTO = IST.IDPRODUTO
                                                 LEFT JOIN UNIDADEDEMEDIDA UDMVENDA ON UDMVENDA.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA                                               
                                                 
                                                 INNER JOIN UNIDADEDEMEDIDA UN ON P.IDUNIDADEDEMEDIDA = UN.IDUNIDADEDEMEDIDA

WHERE IST.IDITEMSIMULACAOTROCA = ?", IDItemSimulacaoTroca).FirstOrDefault();
        }

        /// <summary>
        /// Builds order-style rows for a simulation's items, priced from one price table. The first
        /// argument fills the price-table placeholder inside the ITEMTABELADEPRECO join and the
        /// second fills the simulation filter in WHERE, which is the order of the array. Inner
        /// joins drop any item whose product has no price valid today in that table or has no sale
        /// unit, so the list can be shorter than the simulation's item list, or empty.
        /// </summary>
        public List<ItemSimulacaoTroca> GetItensPorSimulacaoTrocaComVinculoTabelaDePreco(long iDTabelaDePreco, long iDSimulacaoTroca)
        {
            // The observation, discount and commission columns are constants, not stored values.
            // VALORLIQUIDOUNITARIO and VALORITEMTABELADEPRECO both take the price-table price. A
            // price row is valid when today falls between its start date and its end date, and a
            // null end date is read as today. For example, a row that started earlier and has no
            // end date always matches. DISTINCT only merges identical rows. Because
            // IDITEMTABELADEPRECO is selected, two valid price rows for one product still produce
            // two rows for the same item.
            return Select<ItemSimulacaoTroca>(@"SELECT DISTINCT ITEMSIMULACAOTROCA.IDITEMSIMULACAOTROCA AS IDITEMSIMULACAOTROCA,
                                                                ITEMTABELADEPRECO.PRECO AS VALORLIQUIDOUNITARIO,
                                                                ITEMSIMULACAOTROCA.QUANTIDADE AS QUANTIDADE, 
                                                                '' AS OBSERVACAO,
                                                                PRODUTO.IDPRODUTO AS IDPRODUTO,
                                                                PRODUTO.DESCRICAO AS PRODUTO_DESCRICAO,
                                                                0 AS VALORDESCONTO,
                                                                0 AS PERCENTUALDESCONTO,
                                                                0 AS VALORCOMISSAO,
                                                                0 AS PERCENTUALCOMISSAO,
                                                                ITEMTABELADEPRECO.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                                                ITEMTABELADEPRECO.PRECO AS VALORITEMTABELADEPRECO,
                                                                UM.SIGLA AS SIGLA_VENDA,
                                                                ITEMSIMULACAOTROCA.TOTALCOMERCIAL AS TOTALCOMERCIAL,
                                                                ITEMSIMULACAOTROCA.VALORUNITARIOPRODUTO AS VALORUNITARIOPRODUTO,
                                                                SIMULACAOTROCA.IDCAMPANHATROCA AS IDCAMPANHATROCA,
                                                                ITEMSIMULACAOTROCA.VALORPRODUTOPOSTERGACAO AS VALORPRODUTOPOSTERGACAO,
                                                                ITEMSIMULACAOTROCA.VALORTOTALPOSTERGACAO AS VALORTOTALPOSTERGACAO
                                                  FROM SIMULACAOTROCA
                                                 INNER JOIN ITEMSIMULACAOTROCA ON SIMULACAOTROCA.IDSIMULACAOTROCA = ITEMSIMULACAOTROCA.IDSIMULACAOTROCA
                                                 INNER JOIN CAMPANHATROCA ON CAMPANHATROCA.IDCAMPANHATROCA = SIMULACAOTROCA.IDCAMPANHATROCA
                                                 INNER JOIN PRODUTO ON PRODUTO.IDPRODUTO = ITEMSIMULACAOTROCA.IDPRODUTO
                                                 INNER JOIN ITEMTABELADEPRECO ON ITEMTABELADEPRECO.IDPRODUTO = PRODUTO.IDPRODUTO
                                                                             AND ITEMTABELADEPRECO.IDTABELADEPRECO = ?
                                                                             AND CURRENT_DATE BETWEEN ITEMTABELADEPRECO.DATAINICIOVIGENCIA AND COALESCE(ITEMTABELADEPRECO.DATAFIMVIGENCIA, CURRENT_DATE)
                                                 INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PRODUTO.IDUNIDADEDEMEDIDAVENDA
                                                 WHERE SIMULACAOTROCA.IDSIMULACAOTROCA = ?", new object[] { iDTabelaDePreco, iDSimulacaoTroca });
        }

        /// <summary>
        /// Inserts the item if it is new and updates it otherwise. The result is true only when the
        /// statement helper returns 1.
        /// </summary>
        public bool Salvar(ItemSimulacaoTroca itemSimulacaoTroca)
        {
            // Update is the default. Only the existence probe below can switch the operation to
            // insert.
            DCTipoOperacao dcTipoOperacao = DCTipoOperacao.Alteracao;

            // Looks for a row with the item's current ID. A result of 0 selects insert and any
            // other value keeps the update path, so an item whose ID is not yet in the table is
            // inserted whatever that ID was.
            if (this.ExecuteScalar<int>(@"SELECT 1 
                                            FROM ITEMSIMULACAOTROCA 
                                           WHERE IDITEMSIMULACAOTROCA = ?", itemSimulacaoTroca.IDItemSimulacaoTroca) == 0)
            {
                dcTipoOperacao = DCTipoOperacao.Inclusao;
            }

            switch (dcTipoOperacao)
            {
                case DCTipoOperacao.Inclusao:
                    {
                        // The ID is replaced with the next value from DralaTra before the insert
                        // runs. Any ID the caller set is discarded, and the passed object keeps
                        // the new ID even when the insert then returns something other than 1 or
                        // throws.
                        itemSimulacaoTroca.IDItemSimulacaoTroca = DralaTra.getInstance().getNextID("ITEMSIMULACAOTROCA");


                        // The statement lists fourteen columns and fourteen placeholders, and the
                        // values follow the column order, starting with the newly assigned ID.
                        return this.Insert(@"INSERT 
                                      INTO ITEMSIMULACAOTROCA (IDITEMSIMULACAOTROCA, 
                                                               IDSIMULACAOTROCA, 
                                                               IDPRODUTO, 
                                                               DOSE, 
                                                               NUMEROAPLICACAO, 
                                                               QUANTIDADECALCULADA, 
                                                               QUANTIDADE, 
                                                               VALOR, 
                                                               TOTALBASE, 
                                                               TOTALCOMERCIAL, 
                                                               AREA,
                                                               VALORUNITARIOPRODUTO,
                                                               VALORPRODUTOPOSTERGACAO,
                                                               VALORTOTALPOSTERGACAO)
                                    VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                                            new object[] {
                                            itemSimulacaoTroca.IDItemSimulacaoTroca,
                                            itemSimulacaoTroca.IDSimulacaoTroca,
                                            itemSimulacaoTroca.IDProduto,
                                            itemSimulacaoTroca.Dose,
                                            itemSimulacaoTroca.NumeroAplicacao,
                                            itemSimulacaoTroca.QuantidadeCalculada,
                                            itemSimulacaoTroca.Quantidade,
                                            itemSimulacaoTroca.Valor,
                                            itemSimulacaoTroca.TotalBase,
                                            itemSimulacaoTroca.TotalComercial,
                                            itemSimulacaoTroca.Area,
                                            itemSimulacaoTroca.ValorUnitarioProduto,
                                            itemSimulacaoTroca.ValorProdutoPostergacao,
                                            itemSimulacaoTroca.ValorTotalPostergacao }, true, true) == 1;
                    }

                case DCTipoOperacao.Alteracao:
                    {

                        // The UPDATE runs through the same Insert helper with the same flags. The
                        // item ID comes last because it fills the WHERE placeholder after the
                        // thirteen SET values. Every column is overwritten, including
                        // IDSIMULACAOTROCA and IDPRODUTO, so changing those fields on the object
                        // moves the stored item to another simulation or product.
                        return this.Insert(@"UPDATE ITEMSIMULACAOTROCA
                                       SET IDSIMULACAOTROCA = ?, 
                                           IDPRODUTO = ?, 
                                           DOSE = ?, 
                                           NUMEROAPLICACAO = ?, 
                                           QUANTIDADECALCULADA = ?, 
                                           QUANTIDADE = ?, 
                                           VALOR = ?, 
                                           TOTALBASE = ?, 
                                           TOTALCOMERCIAL = ?, 
                                           AREA = ?,
                                           VALORUNITARIOPRODUTO = ?,
                                           VALORPRODUTOPOSTERGACAO = ?,
                                           VALORTOTALPOSTERGACAO = ?
                                     WHERE IDITEMSIMULACAOTROCA = ?",
                                            new object[] {
                                            itemSimulacaoTroca.IDSimulacaoTroca,
                                            itemSimulacaoTroca.IDProduto,
                                            itemSimulacaoTroca.Dose,
                                            itemSimulacaoTroca.NumeroAplicacao,
                                            itemSimulacaoTroca.QuantidadeCalculada,
                                            itemSimulacaoTroca.Quantidade,
                                            itemSimulacaoTroca.Valor,
                                            itemSimulacaoTroca.TotalBase,
                                            itemSimulacaoTroca.TotalComercial,
                                            itemSimulacaoTroca.Area,
                                            itemSimulacaoTroca.ValorUnitarioProduto,
                                            itemSimulacaoTroca.ValorProdutoPostergacao,
                                            itemSimulacaoTroca.ValorTotalPostergacao,
                                            itemSimulacaoTroca.IDItemSimulacaoTroca }, true, true) == 1;
                    }

                // The code above only ever assigns Inclusao or Alteracao, and this branch returns
                // false for any other operation value.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Lists the items of one simulation with the same joined columns as GetPorID, plus the
        /// product's ERP key in PRODUTO_CHAVEERP. The same inner joins apply, so an item whose
        /// simulation, campaign, trade product, product or product unit row is missing is left out
        /// of the list.
        /// </summary>
        public List<ItemSimulacaoTroca> GetItemSimulacaoTrocaPorIDSimulacaoTroca(long IDSimulacaoTroca)
        {
            return Select<ItemSimulacaoTroca>(@"SELECT IST.IDITEMSIMULACAOTROCA AS IDITEMSIMULACAOTROCA, 
                                                       IST.IDSIMULACAOTROCA AS IDSIMULACAOTROCA, 
                                                       P.IDPRODUTO AS IDPRODUTO,
                                                       P.DESCRICAO AS PRODUTO_DESCRICAO,
                                                       P.CHAVEERP AS PRODUTO_CHAVEERP,
                                                       IST.DOSE AS DOSE, 
                                                       IST.NUMEROAPLICACAO AS NUMEROAPLICACAO,   
                                                       IST.QUANTIDADECALCULADA AS QUANTIDADECALCULADA, 
                                                       IST.QUANTIDADE AS QUANTIDADE, 
                                                       IST.VALOR AS VALOR, 
                                                       IST.TOTALBASE AS TOTALBASE, 
                                                       UDMBASE.SIGLA AS SIGLA_BASE,
                                                       IST.TOTALCOMERCIAL AS TOTALCOMERCIAL, 
                                                       UDMCOMERCIAL.SIGLA AS SIGLA_COMERCIAL,
                                                       IST.AREA AS AREA,
                                                       CT.IDCAMPANHATROCA AS IDCAMPANHATROCA,
                                                       CT.ANO || ' - ' || PT.DESCRICAO AS CAMPANHATROCA_DESCRICAO,
                                                       CT.ALTERADOSE AS ALTERADOSE,
                                                       COALESCE(UDMVENDA.SIGLA, UDMCOMERCIAL.SIGLA) AS SIGLA_VENDA,
                                                       IST.VALORUNITARIOPRODUTO AS VALORUNITARIOPRODUTO,
                                                       UN.SIGLA AS UNIDADEMEDIDAQUANTIDADE,
                                                       IST.VALORPRODUTOPOSTERGACAO AS VALORPRODUTOPOSTERGACAO,
                                                       IST.VALORTOTALPOSTERGACAO AS VALORTOTALPOSTERGACAO
                                                  FROM ITEMSIMULACAOTROCA IST
                                                 INNER JOIN SIMULACAOTROCA ST ON ST.IDSIMULACAOTROCA = IST.IDSIMULACAOTROCA
                                                 INNER JOIN CAMPANHATROCA CT ON CT.IDCAMPANHATROCA = ST.IDCAMPANHATROCA
                                                 INNER JOIN PRODUTO PT ON PT.IDPRODUTO = CT.IDPRODUTOTROCA
                                                 LEFT JOIN UNIDADEDEMEDIDA UDMBASE ON UDMBASE.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDABASE
                                                 LEFT JOIN UNIDADEDEMEDIDA UDMCOMERCIAL ON UDMCOMERCIAL.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDACOMERCIAL
                                                 INNER JOIN PRODUTO P ON P.IDPRODUTO = IST.IDPRODUTO
                                                 LEFT JOIN UNIDADEDEMEDIDA UDMVENDA ON UDMVENDA.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                                                
                                                 INNER JOIN UNIDADEDEMEDIDA UN ON P.IDUNIDADEDEMEDIDA = UN.IDUNIDADEDEMEDIDA

                                                 WHERE IST.IDSIMULACAOTROCA = ?", IDSimulacaoTroca);
        }

        /// <summary>
        /// Despite its name, this overload filters on the item's own ID together with the product
        /// ID, not on the simulation. It returns null when the item does not exist, when it exists
        /// with a different product, or when one of its inner-joined rows is missing. Unlike the
        /// list query above, it does not select PRODUTO_CHAVEERP.
        /// </summary>
        public ItemSimulacaoTroca GetItemSimulacaoTrocaPorIDSimulacaoTroca(long IDItemSimulacaoTroca, long IDProduto)
        {
            // The array binds the item ID to the first placeholder and the product ID to the
            // second, matching their order in WHERE. The joins and column aliases match GetPorID,
            // so the joins and aliases in GetPorID, in the list query and here need to change
            // together.
            return Select<ItemSimulacaoTroca>(@"SELECT IST.IDITEMSIMULACAOTROCA AS IDITEMSIMULACAOTROCA, 
                                                       IST.IDSIMULACAOTROCA AS IDSIMULACAOTROCA, 
                                                       P.IDPRODUTO AS IDPRODUTO,
                                                       P.DESCRICAO AS PRODUTO_DESCRICAO,
                                                       IST.DOSE AS DOSE, 
                                                       IST.NUMEROAPLICACAO AS NUMEROAPLICACAO,   
                                                       IST.QUANTIDADECALCULADA AS QUANTIDADECALCULADA, 
                                                       IST.QUANTIDADE AS QUANTIDADE, 
                                                       IST.VALOR AS VALOR, 
                                                       IST.TOTALBASE AS TOTALBASE, 
                                                       UDMBASE.SIGLA AS SIGLA_BASE,
                                                       IST.TOTALCOMERCIAL AS TOTALCOMERCIAL, 
                                                       UDMCOMERCIAL.SIGLA AS SIGLA_COMERCIAL,
                                                       IST.AREA AS AREA,
                                                       CT.IDCAMPANHATROCA AS IDCAMPANHATROCA,
                                                       CT.ANO || ' - ' || PT.DESCRICAO AS CAMPANHATROCA_DESCRICAO,
                                                       CT.ALTERADOSE AS ALTERADOSE,
                                                       COALESCE(UDMVENDA.SIGLA, UDMCOMERCIAL.SIGLA) AS SIGLA_VENDA,
                                                       IST.VALORUNITARIOPRODUTO AS VALORUNITARIOPRODUTO,
                                                       UN.SIGLA AS UNIDADEMEDIDAQUANTIDADE,
                                                       IST.VALORPRODUTOPOSTERGACAO AS VALORPRODUTOPOSTERGACAO,
                                                       IST.VALORTOTALPOSTERGACAO AS VALORTOTALPOSTERGACAO
                                                  FROM ITEMSIMULACAOTROCA IST
                                                 INNER JOIN SIMULACAOTROCA ST ON ST.IDSIMULACAOTROCA = IST.IDSIMULACAOTROCA
                                                 INNER JOIN CAMPANHATROCA CT ON CT.IDCAMPANHATROCA = ST.IDCAMPANHATROCA
                                                 INNER JOIN PRODUTO PT ON PT.IDPRODUTO = CT.IDPRODUTOTROCA
                                                 LEFT JOIN UNIDADEDEMEDIDA UDMBASE ON UDMBASE.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDABASE
                                                 LEFT JOIN UNIDADEDEMEDIDA UDMCOMERCIAL ON UDMCOMERCIAL.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDACOMERCIAL
                                                 INNER JOIN PRODUTO P ON P.IDPRODUTO = IST.IDPRODUTO
                                                 LEFT JOIN UNIDADEDEMEDIDA UDMVENDA ON UDMVENDA.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                                                
                                                 INNER JOIN UNIDADEDEMEDIDA UN ON P.IDUNIDADEDEMEDIDA = UN.IDUNIDADEDEMEDIDA

                                                 WHERE IST.IDITEMSIMULACAOTROCA = ? AND IST.IDPRODUTO = ?", new object[] { IDItemSimulacaoTroca, IDProduto }).FirstOrDefault();
        }

        /// <summary>
        /// Listing every item through the generic interface always throws NotSupportedException. As
        /// an explicit interface implementation, it can be called only through an
        /// IRepository&lt;ItemSimulacaoTroca&gt; reference and not through the class itself.
        /// </summary>
        List<ItemSimulacaoTroca> IRepository<ItemSimulacaoTroca>.Select()
        {
            throw new NotSupportedException();
        }
    }
}
