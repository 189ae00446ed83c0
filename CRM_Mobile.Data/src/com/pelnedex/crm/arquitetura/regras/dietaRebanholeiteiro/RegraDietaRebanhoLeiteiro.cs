/*
 * Wraps the dairy-herd diet repositories behind static methods. The diet record operations return
 * tuples with a success flag and a message, and report any exception through DCUtils.EnviaInsights
 * instead of rethrowing it. The lookups work from productivity indices. A silage index is found
 * from the silage consumption. A category plus the silage, milk and pasture indices then either
 * select one diet configuration, whose product and dosage are returned, or are used to filter a
 * list of configurations. All methods share the repository instances held in the static fields, so
 * no setup call is needed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.arquitetura.regras.dietaRebanholeiteiro
{
    /// <summary>
    /// Rules for dairy herd diets, plus the lookup of feed product and dosage from the productivity
    /// indices.
    /// </summary>
    public class RegraDietaRebanhoLeiteiro
    {
        /// <summary>
        /// The repositories are taken once from their Instance properties when the class is first
        /// used, and every static method shares them.
        /// </summary>
        private static DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroDAO = DietaRebanhoLeiteiroRepository.Instance;
        private static ConfDietaRebanhoLeiteiroRepository confDietaRebanhoLeiteiroDAO = ConfDietaRebanhoLeiteiroRepository.Instance;
        private static IndiceProdutSilagemRepository indiceProdutSilagemDAO = IndiceProdutSilagemRepository.Instance;
        private static ProdutoRepository produtoDAO = ProdutoRepository.Instance;        

        //==========================================================================================

        public static Tuple<DietaRebanhoLeiteiro, bool, string> GetPorID(long IDDietaRebanhoLeiteiro)
        {
            // Item2 says whether the record was found and Item3 carries the message. A missing
            // record and a failed query both give a null record with false, and only the message
            // tells them apart.
            try
            {
                var dietaRebanhoLeiteiro = dietaRebanhoLeiteiroDAO.GetPorID(IDDietaRebanhoLeiteiro);
                return new Tuple<DietaRebanhoLeiteiro, bool, string>(dietaRebanhoLeiteiro, dietaRebanhoLeiteiro != null, dietaRebanhoLeiteiro != null ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método GetPorID de DietaRebanhoLeiteiroRepository");

                return new Tuple<DietaRebanhoLeiteiro, bool, string>(null, false, ex.Message);
            }
        }
        
        //==========================================================================================

        public static Tuple<bool, string> SalvarOuAtualizar(DietaRebanhoLeiteiro dietaRebanhoLeiteiro)
        {
            try
            {
                // New and existing diets go through the same Salvar call, and success here means
                // only that the call did not throw.
                dietaRebanhoLeiteiroDAO.Salvar(dietaRebanhoLeiteiro);

                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");

                return new Tuple<bool, string>(false, ex.Message);
            }
        }
        
        //==========================================================================================

        public static Tuple<bool, string> Excluir(long IDDietaRebanhoLactantes) {
            try {
                // The repository's boolean is passed on. False with 'Registro não encontrado'
                // means nothing was deleted, while false with an exception message means the
                // delete itself failed.
                var excluiu = dietaRebanhoLeiteiroDAO.Excluir( IDDietaRebanhoLactantes );

                return new Tuple<bool, string>(excluiu, excluiu ? null : "Registro não encontrado");
            }
            catch (Exception ex) {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir de DietaRebanhoLeiteiroRepository");

                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        //==========================================================================================

        public static IndiceProdutSilagem recuperaIndiceConsumoSilagem(decimal consumoSilagem) {
            // The repository chooses the silage productivity index from the consumption value. Its
            // id is what the methods below take as IDIndiceProdutSilagem.
            return indiceProdutSilagemDAO.GetPorConsumo(consumoSilagem);
        }       

        //==========================================================================================

        public static Tuple<Produto, decimal?> recuperaRacaoEDosagem(long IDCategoriaAnimal, long IDIndiceProdutSilagem, long? IDIndiceProdutLeite, long? IDIndiceProdutPastagem) {

            // The repository takes pasture before milk, the reverse of this method's parameter
            // order. Null milk or pasture ids are passed through unchanged.
            ConfDietaRebanhoLeiteiro conf = confDietaRebanhoLeiteiroDAO.findConfDietaRebanhoLeiteiro(IDCategoriaAnimal, IDIndiceProdutPastagem, IDIndiceProdutLeite, IDIndiceProdutSilagem);
            if (conf != null) {

                var produto = produtoDAO.GetPorID(conf.IDProduto);
                if (produto != null) {
                    return new Tuple<Produto, decimal?>(produto, conf.Dosagem);
                }
            }

            // Null is returned both when no configuration matches and when the configuration's
            // product id finds no product, so callers cannot tell these cases apart.
            return null;
        }

        //==========================================================================================

        public static async Task<List<ConfDietaRebanhoLeiteiro>> recuperaDadosConfDieta(long IDCategoriaAnimal, long IDIndiceProdutSilagem, List<long?> IDsIndiceProdutLeite, List<long?> IDsIndiceProdutPastagem) {

            // Only the category and the silage index are sent to the query, with milk and pasture
            // left null. The chosen milk and pasture lists are matched in memory below.
            List<ConfDietaRebanhoLeiteiro> confDieta = await confDietaRebanhoLeiteiroDAO.findConfDietaRebanhoLeiteiroParaRacao(IDCategoriaAnimal, IDIndiceProdutSilagem, null, null);
            List<ConfDietaRebanhoLeiteiro> list = new List<ConfDietaRebanhoLeiteiro>();
            if (confDieta != null) {
                // Both id lists are read without null checks, so an empty list is how 'none
                // chosen' must be expressed.
                foreach (ConfDietaRebanhoLeiteiro conf in confDieta) {
                    
                    // A configuration whose pasture and milk indices are both in the chosen lists
                    // is always kept.
                    if (conf.IDIndiceProdutPastagem.HasValue && (IDsIndiceProdutPastagem.Contains(conf.IDIndiceProdutPastagem.Value)) && 
                        conf.IDIndiceProdutLeite.HasValue && (IDsIndiceProdutLeite.Contains(conf.IDIndiceProdutLeite.Value))) {
                        // The silage index is not compared in this branch. For example, with
                        // pasture ids {5} and milk ids {3}, a configuration with pasture 5 and
                        // milk 3 is kept at once.
                        list.Add(conf);

                    } else if (conf.IDIndiceProdutSilagem == IDIndiceProdutSilagem) {

                        // With no pasture chosen, only configurations without a pasture index
                        // qualify. For example, with milk ids {3}, any configuration having some
                        // milk index is kept, and with no milk ids only those without a milk
                        // index.
                        if (!IDsIndiceProdutPastagem.Any() && conf.IDIndiceProdutPastagem == null) {
                            if (IDsIndiceProdutLeite.Any() && conf.IDIndiceProdutLeite != null) {
                                list.Add(conf);
                            } else if (!IDsIndiceProdutLeite.Any() && conf.IDIndiceProdutLeite == null) {
                                list.Add(conf);
                            }

                        } else if (IDsIndiceProdutPastagem.Any() && conf.IDIndiceProdutPastagem != null) {
                            // Here the milk index only has to be present, not one of the chosen
                            // ids.
                            if (IDsIndiceProdutPastagem.Contains(conf.IDIndiceProdutPastagem) && IDsIndiceProdutLeite.Any() && conf.IDIndiceProdutLeite != null) {
                                list.Add(conf);
                            } else if (IDsIndiceProdutPastagem.Contains(conf.IDIndiceProdutPastagem) && !IDsIndiceProdutLeite.Any() && conf.IDIndiceProdutLeite == null) {
                                // For example, with pasture ids {5} and no milk ids, a
                                // configuration with pasture 5 and no milk index is kept. One with
                                // pasture 5 and milk 3 is dropped, and so is one with pasture 7.
                                list.Add(conf);
                            }

                        } else if (IDsIndiceProdutLeite.Any() && conf.IDIndiceProdutLeite != null) {
                            // Likewise the pasture index only has to be present here.
                            if (IDsIndiceProdutLeite.Contains(conf.IDIndiceProdutLeite) && IDsIndiceProdutPastagem.Any() && conf.IDIndiceProdutPastagem != null) {
                                list.Add(conf);
                            } else if (IDsIndiceProdutLeite.Contains(conf.IDIndiceProdutLeite) && !IDsIndiceProdutPastagem.Any() && conf.IDIndiceProdutPastagem == null) {
                                list.Add(conf);
                            }
                        }
                    }
                }
                
            } else {
                // A null query result is passed on as null, while a result with no matches gives
                // an empty list.
                return null;
            }

            // Kept configurations stay in the order the query returned them. Each one is added at
            // most once, since each conf reaches at most one Add.
            return list;
        }
    }
}
