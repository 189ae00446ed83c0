/*
 * Reads product composition rows from the COMPOSICAOPRODUTO table through the inherited Select
 * method, reached via one lazily created shared instance. Lookups by composition ID or by product
 * ID return the first matching row, or null when none matches, and the feed-type check runs the
 * same product-ID query before testing its flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public class ComposicaoProdutoRepository : Repository, com.pelnedex.crm.contracts.IRepository<ComposicaoProduto>
    {
        static ComposicaoProdutoRepository _Instance;
        public static ComposicaoProdutoRepository Instance
        {
            get
            {
                // Created on first access and reused by every later call.
                if (_Instance == null)
                    _Instance = new ComposicaoProdutoRepository();

                return _Instance;
            }
        }

        public ComposicaoProduto GetPorID(long IDComposicaoProduto)
        {
            // Lists six columns by name, unlike the product-ID queries, which use SELECT *; the ?
            // placeholder is bound to IDComposicaoProduto.
            return this.Select<ComposicaoProduto>
                                            (
                                             @"SELECT IDCOMPOSICAOPRODUTO, 
                                                      IDPRODUTO, 
                                                      MATERIASECA, 
                                                      PROTEINABRUTA, 
                                                      NUTDIGTOTAIS, 
                                                      CODIGO
                                                 FROM COMPOSICAOPRODUTO
                                                WHERE IDCOMPOSICAOPRODUTO = ?"

                                             , IDComposicaoProduto).FirstOrDefault();
        }

        public bool ProdutoIsSilagemOrRacaoOrFenoOrPreSecado(long IDProduto)
        {
            // If several rows share the product ID, only the first returned is examined.
            var obj = this.Select<ComposicaoProduto>("SELECT * FROM COMPOSICAOPRODUTO WHERE IDPRODUTO = ?", IDProduto).FirstOrDefault();
            // A product with no composition row counts as none of the four types.
            if (obj == null) return false;

            // Each flag must equal exactly 1, so a value such as 2 counts as not set.
            return (obj.Racao == 1 || obj.Silagem == 1 || obj.Feno == 1 || obj.PreSecado == 1);
        }

        public ComposicaoProduto GetComposicaoProduto(long IDProduto)
        {
            // Same query as the feed-type check, returning the row itself.
            return this.Select<ComposicaoProduto>("SELECT * FROM COMPOSICAOPRODUTO WHERE IDPRODUTO = ?", IDProduto).FirstOrDefault();
        }

        public bool Salvar(ComposicaoProduto entity)
        {
            throw new NotImplementedException();
        }

        public bool Excluir(long ID)
        {
            throw new NotImplementedException();
        }

        public List<ComposicaoProduto> Select()
        {
            throw new NotImplementedException();
        }

    }
}
