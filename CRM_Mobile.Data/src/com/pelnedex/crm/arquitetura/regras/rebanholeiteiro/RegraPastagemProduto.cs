/*
 * Holds the rules for pasture product records. GetPorID, SalvarOuAtualizar and Excluir pass
 * straight to the pasture product repository and turn exceptions into a tuple of bool and message
 * after reporting them through DCUtils.EnviaInsights. The last method instead reads a pasture
 * productivity index from the herd repository and has no error handling, so its exceptions reach
 * the caller. Both repositories are static singletons shared across calls.
 */
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.arquitetura.regras.rebanholeiteiro {
    public class RegraPastagemProduto {
        /// <summary>
        /// Only recuperaIndiceProdutPastagem uses this; the other three methods go through
        /// pastagemProdutoDAO.
        /// </summary>
        private static RebanhoLeiteiroRepository rebanhoLeiteiroDAO = RebanhoLeiteiroRepository.Instance;
        private static PastagemProdutoRepository pastagemProdutoDAO = PastagemProdutoRepository.Instance;

        //==========================================================================================

        public static Tuple<PastagemProduto, bool, string> GetPorID(long IDPastagemProduto) {
            try {
                var pastagemProduto = pastagemProdutoDAO.GetPorID(IDPastagemProduto);
                // "Found" means non-null. When nothing is found, the product is null, Item2 is
                // false and Item3 is the fixed message.
                return new Tuple<PastagemProduto, bool, string>(pastagemProduto, pastagemProduto != null, pastagemProduto != null ? null : "Registro não encontrado");
            }
            catch (Exception ex) {
                DCUtils.EnviaInsights(ex, "Erro no método GetPorID de PastagemProdutoRepository");

                return new Tuple<PastagemProduto, bool, string>(null, false, ex.Message);
            }
        }

        //==========================================================================================

        public static Tuple<bool, string> SalvarOuAtualizar(PastagemProduto pastagemProduto) {
            try {
                // The product is passed to Salvar unchanged, with no validation first.
                pastagemProdutoDAO.Salvar(pastagemProduto);

                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex) {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");

                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        //==========================================================================================

        public static Tuple<bool, string> Excluir(long IDPastagemProduto) {
            try {
                var excluiu = pastagemProdutoDAO.Excluir(IDPastagemProduto);

                // Delete reports false with the not-found message when the repository removes
                // nothing.
                return new Tuple<bool, string>(excluiu, excluiu ? null : "Registro não encontrado");
            }
            catch (Exception ex) {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir de PastagemProdutoRepository");

                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        //==========================================================================================

        public static IndiceProdutPastagem recuperaIndiceProdutPastagem(long IDParceiro, long IDVistoriaRebanhoLeiteiro, int ano)
        {
            // Unlike the other methods there is no try/catch here, so a repository failure
            // propagates as an exception instead of a false tuple. The three arguments are passed
            // through unchanged and in the same order.
            return rebanhoLeiteiroDAO.findIndProdutPastagemRebanho( IDParceiro, IDVistoriaRebanhoLeiteiro, ano ); 
        }
    }
}
