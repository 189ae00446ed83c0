/*
 * Wraps the animal repository's lookup, save and delete in static methods that report failure
 * instead of throwing. Each method catches any exception, passes it to DCUtils.EnviaInsights, and
 * returns a tuple whose bool is false and whose string holds the exception message. On success the
 * string is null. Before saving a new animal, the code reads the animal's herd through
 * RegraRebanhoLeiteiro.GetPorID and checks the herd's animal count against its plantel figure.
 */
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.arquitetura.regras.rebanholeiteiro
{
    public class RegraAnimalRebanhoLeiteiro
    {
        /// <summary>
        /// A single static repository instance, shared by every call to this class.
        /// </summary>
        private static AnimalRebanhoLeiteiroRepository animalRebanhoLeiteiroDAO = AnimalRebanhoLeiteiroRepository.Instance;

        //==========================================================================================

        public static Tuple<AnimalRebanhoLeiteiro, bool, string> GetPorID(long IDAnimalRebanhoLeiteiro)
        {
            try
            {
                var animalRebanhoLeiteiro = animalRebanhoLeiteiroDAO.GetPorID(IDAnimalRebanhoLeiteiro);
                // A null result counts as "not found", not as an error, so both cases return false
                // and differ only in the message text.
                return new Tuple<AnimalRebanhoLeiteiro, bool, string>(animalRebanhoLeiteiro, animalRebanhoLeiteiro != null, animalRebanhoLeiteiro != null ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método GetPorID de AnimalRebanhoLeiteiroRepository");

                return new Tuple<AnimalRebanhoLeiteiro, bool, string>(null, false, ex.Message);
            }
        }
        
        //==========================================================================================

        public static Tuple<bool, string> SalvarOuAtualizar(AnimalRebanhoLeiteiro animalRebanhoLeiteiro)
        {
            try
            {
                var rebanhoLeiteiro = RegraRebanhoLeiteiro.GetPorID(animalRebanhoLeiteiro.IDRebanhoLeiteiro).Item1;

                // An ID of -1 marks an insert, and updates skip this check. Because of the &&,
                // updates also never read the herd's fields, so a null herd throws here only for
                // inserts and then lands in the catch. Example: NumeroAnimais 10 and
                // Plantel_Animais 10 gives 10 < 11, so the insert is rejected; NumeroAnimais 11
                // gives 11 < 11, which is false, so it is saved.
                if (animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro == -1 && (rebanhoLeiteiro.NumeroAnimais < rebanhoLeiteiro.Plantel_Animais + 1)) {
                    return new Tuple<bool, string>(false, "Não é possível inserir o registro. O número de animais cadastrados é superior ao informado no plantel.");
                }

                // The same Salvar call handles both the insert and the update path; this method
                // does no other branching.
                animalRebanhoLeiteiroDAO.Salvar(animalRebanhoLeiteiro);

                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");

                return new Tuple<bool, string>(false, ex.Message);
            }
        }
        
        //==========================================================================================

        public static Tuple<bool, string> Excluir(long IDAnimalRebanhoLeiteiro)
        {
            try
            {
                var excluiu = animalRebanhoLeiteiroDAO.Excluir(IDAnimalRebanhoLeiteiro);

                return new Tuple<bool, string>(excluiu, excluiu ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir de AnimalRebanhoLeiteiroRepository");

                return new Tuple<bool, string>(false, ex.Message);
            }
        }
    }   
}
