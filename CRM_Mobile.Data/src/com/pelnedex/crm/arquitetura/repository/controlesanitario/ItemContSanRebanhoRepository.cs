/*
 * Inserts, deletes and reads ITEMCONTSANREBANHO rows, each linking a herd sanitary-control record
 * to a product. Salvar only inserts: an item whose id is -1 gets a new id and is written, while
 * any other item is left untouched and false is returned. Reads join PRODUTO to add the product
 * code and description. One shared instance is created on first access to Instance.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.controlesanitario;
using com.pelnedex.crm.contracts.controlesanitario;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
namespace com.pelnedex.crm.arquitetura.repository.controlesanitario
{
    public class ItemContSanRebanhoRepository : Repository, IItemContSanRebanhoRepository
    {
        private static ItemContSanRebanhoRepository _Instance;

        public static ItemContSanRebanhoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ItemContSanRebanhoRepository();
                }
                return _Instance;
            }
        }

        public bool Salvar(ItemContSanRebanho ItemContSanRebanho)
        {

            DCTipoOperacao TipoOperacao = DCTipoOperacao.UPDATE;

            // -1 marks an unsaved item; the new id is written back to the object before the
            // insert, so the caller holds it afterwards, even when the insert fails.
            if (ItemContSanRebanho.IDItemContSanRebanho == -1)
            {
                TipoOperacao = DCTipoOperacao.INSERT;
                ItemContSanRebanho.IDItemContSanRebanho = DralaTra.getInstance().getNextID("ITEMCONTSANREBANHO");
            }

            List<Object> listCampos = new List<object>();
            // Only INSERT reaches the database; an existing item returns false with no update.
            if (TipoOperacao == DCTipoOperacao.INSERT)
            {
                listCampos.Add(ItemContSanRebanho.IDItemContSanRebanho);
                listCampos.Add(ItemContSanRebanho.IDControleSanitarioRebanho);
                listCampos.Add(ItemContSanRebanho.IDProduto);

                // Parameters follow the column order; success means Insert reported more than
                // zero.
                return Insert(@"INSERT 
                                      INTO ITEMCONTSANREBANHO (IDITEMCONTSANREBANHO, 
                                                               IDCONTROLESANITARIOREBANHO, 
                                                               IDPRODUTO) 
                                    VALUES (?, ?, ?)", listCampos.ToArray(), verificarDadosPreenchidos: true, useTransaction: true) > 0;
            }
            else
                return false;
        }

        /// <summary>
        /// Deletes the item by ID and returns true whatever Delete did.
        /// </summary>
        public bool Excluir(long ID)
        {
            Delete("ITEMCONTSANREBANHO", ID);
            return true;
        }

        public ItemContSanRebanho GetPorID(long IDItemContSanRebanho)
        {
            // The inner join with PRODUTO means an item whose product row is missing comes back
            // null, the same as a missing item.
            return Select<ItemContSanRebanho>(@"SELECT ICS.IDITEMCONTSANREBANHO, 
                                                       ICS.IDCONTROLESANITARIOREBANHO, 
                                                       PRODUTO.IDPRODUTO AS IDPRODUTO, 
                                                       PRODUTO.CODIGO AS CODIGO_PRODUTO,
                                                       PRODUTO.DESCRICAO AS DESCRICAO_PRODUTO
                                                  FROM ITEMCONTSANREBANHO ICS 
                                                 INNER JOIN PRODUTO ON ICS.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                 WHERE IDITEMCONTSANREBANHO = ?", IDItemContSanRebanho).FirstOrDefault();
        }

        public List<ItemContSanRebanho> GetPorIDControleSanitarioRebanho(long IDControleSanitarioRebanho)
        {
            // Returns every item of one control, with product code and description; the query has
            // no ORDER BY, so row order is not fixed.
            return Select<ItemContSanRebanho>(@"SELECT ICS.IDITEMCONTSANREBANHO, 
                                                       ICS.IDCONTROLESANITARIOREBANHO, 
                                                       PRODUTO.IDPRODUTO AS IDPRODUTO, 
                                                       PRODUTO.CODIGO AS CODIGO_PRODUTO,
                                                       PRODUTO.DESCRICAO AS DESCRICAO_PRODUTO 
                                                  FROM ITEMCONTSANREBANHO ICS 
                                                 INNER JOIN PRODUTO ON ICS.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                 WHERE IDCONTROLESANITARIOREBANHO = ?", IDControleSanitarioRebanho);
        }

    }
}
