/*
 * Picks the diet entries (product, its description and dosage) configured for an animal category
 * and narrows them by production index identifiers. Both lookups run the same join of
 * CONFDIETAREBANHOLEITEIRO with PRODUTO, then filter in memory. For each index, rows matching the
 * requested value are kept if any exist; otherwise only rows where that index is null remain. The
 * synchronous lookup filters by milk, then pasture, then silage, and returns one entry; the
 * asynchronous one filters by silage only and returns the list. Both catch every exception and
 * return null for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    public class ConfDietaRebanhoLeiteiroRepository: Repository<ConfDietaRebanhoLeiteiro>, IRepository<ConfDietaRebanhoLeiteiro>
    {
        private static ConfDietaRebanhoLeiteiroRepository _Instance;

        public static ConfDietaRebanhoLeiteiroRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ConfDietaRebanhoLeiteiroRepository();
                }

                return ConfDietaRebanhoLeiteiroRepository._Instance;
            }
        }

        /// <summary>
        /// Returns the first row left after all three filters, or null when the query is empty,
        /// filtering removes every row, or anything throws.
        /// </summary>
        public ConfDietaRebanhoLeiteiro findConfDietaRebanhoLeiteiro(Int64 IDCategoriaAnimal, Int64? IDIndiceProdutPastagem, Int64? IDIndiceProdutLeite, Int64? IDIndiceProdutSilagem)
        {
            try
            {

                // The INNER JOIN drops configuration rows whose product has no match in PRODUTO.
                var lista = this.Select<ConfDietaRebanhoLeiteiro>(@"SELECT PRODUTO.IDPRODUTO AS IDPRODUTO, 
                                                      PRODUTO.DESCRICAO AS DESCRICAO_PRODUTO, 
                                                      CDRL.DOSAGEM, 
                                                      CDRL.IDINDICEPRODUTPASTAGEM, 
                                                      CDRL.IDINDICEPRODUTLEITE, 
                                                      CDRL.IDINDICEPRODUTSILAGEM 
                                                 FROM CONFDIETAREBANHOLEITEIRO CDRL 
                                                INNER JOIN PRODUTO ON CDRL.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                WHERE CDRL.IDCATEGORIAANIMAL = ? ", IDCategoriaAnimal);

                if (lista == null || lista.Count == 0)
                {
                    return null;
                }

                // For example, with milk index 5 requested and rows holding 5, 8 and null, only
                // the 5 row stays. If 9 (absent) or null is requested, only the null row stays. A
                // row holding 8 survives only when 8 is requested.
                if (IDIndiceProdutLeite != null && lista.Any(x => x.IDIndiceProdutLeite == IDIndiceProdutLeite))
                {
                    lista = lista.Where(x => x.IDIndiceProdutLeite == IDIndiceProdutLeite).ToList();
                }
                else
                {
                    lista = lista.Where(x => x.IDIndiceProdutLeite == null).ToList();
                }

                // The pasture filter sees only the rows the milk filter kept. A pasture match that
                // existed only among removed rows therefore falls back to rows whose pasture index
                // is null.
                if (IDIndiceProdutPastagem != null && lista.Any(x => x.IDIndiceProdutPastagem == IDIndiceProdutPastagem))
                {
                    lista = lista.Where(x => x.IDIndiceProdutPastagem == IDIndiceProdutPastagem).ToList();
                }
                else
                {
                    lista = lista.Where(x => x.IDIndiceProdutPastagem == null).ToList();
                }

                // Silage is filtered last, under the same rule, on whatever the milk and pasture
                // filters left.
                if (IDIndiceProdutSilagem != null && lista.Any(x => x.IDIndiceProdutSilagem == IDIndiceProdutSilagem))
                {
                    lista = lista.Where(x => x.IDIndiceProdutSilagem == IDIndiceProdutSilagem).ToList();
                }
                else
                {
                    lista = lista.Where(x => x.IDIndiceProdutSilagem == null).ToList();
                }

                // The query has no ORDER BY, so when several rows survive, which one comes first
                // depends on the row order the database returns.
                if (lista.Count > 0)
                {
                    return lista[0];
                }
                else
                {
                    return null;
                }
            }
            catch
            {

                return null;
            }
            
        }

        /// <summary>
        /// Returns every row of the category left after the silage filter. Callers receive null,
        /// never an empty list, when no row remains or an exception occurs.
        /// </summary>
        public async Task<List<ConfDietaRebanhoLeiteiro>> findConfDietaRebanhoLeiteiroParaRacao(Int64 IDCategoriaAnimal, Int64? IDIndiceProdutSilagem, List<Int64?> IDIndiceProdutPastagem, List<Int64?> IDIndiceProdutLeite)
        {
            try
            {

                // Runs the same query as the synchronous lookup, awaited through SelectAsync.
                var lista = await SelectAsync<ConfDietaRebanhoLeiteiro>(@"SELECT PRODUTO.IDPRODUTO AS IDPRODUTO, 
                                                      PRODUTO.DESCRICAO AS DESCRICAO_PRODUTO, 
                                                      CDRL.DOSAGEM, 
                                                      CDRL.IDINDICEPRODUTPASTAGEM, 
                                                      CDRL.IDINDICEPRODUTLEITE, 
                                                      CDRL.IDINDICEPRODUTSILAGEM 
                                                 FROM CONFDIETAREBANHOLEITEIRO CDRL 
                                                INNER JOIN PRODUTO ON CDRL.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                WHERE CDRL.IDCATEGORIAANIMAL = ? ", IDCategoriaAnimal);

                if (lista == null || lista.Count == 0)
                {
                    return null;
                }

                // For example, if silage index 2 is requested and present, only rows with 2 stay;
                // otherwise only rows with a null silage index stay, whatever their pasture or
                // milk indexes.
                if (IDIndiceProdutSilagem != null && lista.Any(x => x.IDIndiceProdutSilagem == IDIndiceProdutSilagem))
                {
                    lista = lista.Where(x => x.IDIndiceProdutSilagem == IDIndiceProdutSilagem)?.ToList();
                }
                else
                {
                    lista = lista.Where(x => x.IDIndiceProdutSilagem == null)?.ToList();
                }

                // An empty list after filtering becomes null, the same result as an empty query.
                if (lista.Count > 0)
                {
                    return lista;
                }
                else
                {
                    return null;
                }
            }
            catch
            {

                // Any exception, from the query or the filtering, becomes null, so callers cannot
                // tell a failure from a category without configuration.
                return null;
            }

        }
    }
}
