using com.pelnedex.crm.domain.itemtabelapreco;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.itemtabelapreco
{
    /// <summary>
    /// Reads single price-list items from ITEMTABELADEPRECO.
    /// </summary>
    public class ItemTabelaPrecoRepository : Repository
    {
        private static ItemTabelaPrecoRepository _Instance;
        /// <summary>
        /// One shared instance, created on first access and reused afterwards.
        /// </summary>
        public static ItemTabelaPrecoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ItemTabelaPrecoRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Returns null when no item has this ID. The ID is a long, so the text formatted into the
        /// SQL holds only digits and an optional sign.
        /// </summary>
        public async Task<ItemTabelaPreco> GetItemTabelaPreco(long idItemTabelaPreco)
        {
            // VIGENTE is true when today falls within the start and end dates. A null start or end
            // counts as today, so that side never excludes the item.
            string sql = @"SELECT IDITEMTABELADEPRECO, 
                                   PRECO, 
                                   DESCONTOMAXIMO, 
                                   PRECOMAXIMO, 
                                   PRECOMINIMO, 
                                   DATACADASTRO, 
                                   IDPRODUTO, 
                                   IDTABELADEPRECO, 
                                   CHAVEERP, 
                                   CUSTOUNITARIO, 
                                   VALORPREMIACAO, 
                                   PERCENTUALPREMIACAO, 
                                   PROMOCAO, 
                                   PRECOCOOPERADO, 
                                   PERCENTUALANTECIPACAO, 
                                   PERCENTUALPOSTERGACAO, 
                                   DATA_BASE, 
                                   DATALIMITEVENCIMENTO, 
                                   PONTUALIDADE, 
                                   PONTUALIDADECONDICIONAL, 
                                   DATAFIMVIGENCIAPONTUALIDADE, 
                                   QUANTIDADEMAXIMAPORPEDIDO,
                                   DATAINICIOVIGENCIA, 
                                   CASE 
                                     WHEN STRFTIME('%M', DATAFIMVIGENCIA) > 3000 THEN NULL 
                                     ELSE DATAFIMVIGENCIA 
                                   END DATAFIMVIGENCIA,
                                   CURRENT_DATE BETWEEN DATE(COALESCE(DATAINICIOVIGENCIA, CURRENT_DATE)) AND DATE(COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)) VIGENTE
                              FROM ITEMTABELADEPRECO
                             WHERE IDITEMTABELADEPRECO = {0}";

            sql = string.Format(sql, idItemTabelaPreco);

            // The query has no placeholders, because the ID is already embedded in the SQL text.
            List<ItemTabelaPreco> itemTabelaPreco = await SelectAsync<ItemTabelaPreco>(sql);

            return itemTabelaPreco.FirstOrDefault();
        }
    }
}
