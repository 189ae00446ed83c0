/*
 * Provides a thin static layer over the calving repository for fetch by ID, save and delete. Each
 * method passes a repository exception to DCUtils.EnviaInsights and returns a tuple with false and
 * the exception message, so callers check the bool instead of catching. A missing record comes
 * back as false with "Registro não encontrado". Unlike the animal rules, saving runs no check
 * before calling Salvar.
 */
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.arquitetura.regras.rebanholeiteiro
{
    public class RegraPartoAnimalRebanhoLeiteiro {
        /// <summary>
        /// A static singleton repository shared by all three methods.
        /// </summary>
        private static PartoAnimalRebanhoLeiteiroRepository partoAnimalRebanhoLeiteiroDAO = PartoAnimalRebanhoLeiteiroRepository.Instance;

        //==========================================================================================

        public static Tuple<PartoAnimalRebanhoLeiteiro, bool, string> GetPorID(long IDPartoAnimalRebanhoLeiteiro) {
            try {
                var partoAnimalRebanhoLeiteiro = partoAnimalRebanhoLeiteiroDAO.GetPorID(IDPartoAnimalRebanhoLeiteiro);
                // Item2 is only whether the repository returned an object; Item3 is null on
                // success.
                return new Tuple<PartoAnimalRebanhoLeiteiro, bool, string>(partoAnimalRebanhoLeiteiro, partoAnimalRebanhoLeiteiro != null, partoAnimalRebanhoLeiteiro != null ? null : "Registro não encontrado");
            }
            catch (Exception ex) {
                DCUtils.EnviaInsights(ex, "Erro no método GetPorID de PartoAnimalRebanhoLeiteiroRepository");

                return new Tuple<PartoAnimalRebanhoLeiteiro, bool, string>(null, false, ex.Message);
            }
        }

        //==========================================================================================

        public static Tuple<bool, string> SalvarOuAtualizar(PartoAnimalRebanhoLeiteiro partoAnimalRebanhoLeiteiro) {
            try {
                // No insert or update branching happens here; the object goes to Salvar as given.
                partoAnimalRebanhoLeiteiroDAO.Salvar(partoAnimalRebanhoLeiteiro);

                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex) {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");

                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        //==========================================================================================

        public static Tuple<bool, string> Excluir(long IDPartoAnimalRebanhoLeiteiro)
        {
            try
            {
                var excluiu = partoAnimalRebanhoLeiteiroDAO.Excluir(IDPartoAnimalRebanhoLeiteiro);

                // The repository's bool decides the result: false means nothing was deleted, and
                // it is reported with the not-found message rather than as an error.
                return new Tuple<bool, string>(excluiu, excluiu ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir de PartoAnimalRebanhoLeiteiroRepository");

                return new Tuple<bool, string>(false, ex.Message);
            }
        }        
    }
}
