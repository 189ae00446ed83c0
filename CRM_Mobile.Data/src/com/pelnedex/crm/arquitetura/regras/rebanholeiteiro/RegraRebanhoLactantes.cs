/*
 * Business rules for lactating-group records (RebanhoLactantes) that sit under a RebanhoLeiteiro
 * herd record. Lookups and deletes wrap repository calls and turn the results into a tuple of
 * value, success flag and message. Any exception is reported through DCUtils.EnviaInsights instead
 * of being thrown. SalvarOuAtualizar first loads the parent herd through
 * RegraRebanhoLeiteiro.GetPorID, then all herds of the same vistoria. It refuses the save when the
 * herd's Plantel_Lactantes plus the incoming count exceeds the summed NumeroAnimais of that
 * vistoria's controlled herds.
 */
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using System;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.regras.rebanholeiteiro
{
    public class RegraRebanhoLactantes
    {
        /// <summary>
        /// Repository singletons taken from each repository's Instance and shared by every call of
        /// these static methods.
        /// </summary>
        private static RebanhoLactantesRepository rebanhoLactantesDAO = RebanhoLactantesRepository.Instance;
        private static IndiceProdutLeiteRepository indiceProdutLeiteDAO = IndiceProdutLeiteRepository.Instance;
        private static RebanhoLeiteiroRepository rebanhoLeiteiroDAO = RebanhoLeiteiroRepository.Instance;

        public static Tuple<RebanhoLactantes, bool, string> GetPorID(long IDRebanhoLactantes)
        {
            try
            {
                var registro = rebanhoLactantesDAO.GetPorID(IDRebanhoLactantes);
                // The found flag and message follow the null check, so a missing record gives
                // (null, false, "Registro não encontrado") rather than an exception.
                return new Tuple<RebanhoLactantes, bool, string>(registro, registro != null, registro != null ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método GetPorID de RebanhoLactantesRepository");
                return new Tuple<RebanhoLactantes, bool, string>(null, false, ex.Message);
            }
        }

        /// <summary>
        /// No try/catch here, so repository exceptions reach the caller. RegraRebanhoLeiteiro uses
        /// this list to sum the group animals of each controlled herd.
        /// </summary>
        public static List<RebanhoLactantes> GetPorIDRebanhoLeiteiro(long IDRebanhoLeiteiro)
        {
            return rebanhoLactantesDAO.GetPorIDRebanhoLeiteiro(IDRebanhoLeiteiro);
        }

        public static async Task<Tuple<bool, string>> SalvarOuAtualizar(RebanhoLactantes rebanhoLactantes)
        {
            try
            {
                //Valida se a quantidade de lactantes já existentes no Plantel por outro Rebanho Leiteiro + a adicionada é maior que o Plantel, não deixa inserir

                var rebanhoLeiteiro = RegraRebanhoLeiteiro.GetPorID(rebanhoLactantes.IDRebanhoLeiteiro).Item1;

                // Loads every herd in the parent's vistoria asynchronously, passing an empty
                // string as the second argument.
                var rebanhos = await rebanhoLeiteiroDAO.SelectPorIDVistoriaRebanhoLeiteiroAsync(rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, "");

                // Only herds whose controleLeiteiro is true are counted; a false or null flag is
                // skipped.
                decimal valorAnimais = rebanhos.Where(x => x.controleLeiteiro == true).Sum(y => y.NumeroAnimais);

                // An ID of -1 takes the insert path; any other ID is checked as an update of a
                // stored record.
                if (rebanhoLactantes.IDRebanhoLactantes == -1)
                {
                    // Example: controlled herds total 50, Plantel_Lactantes is 30 and the new
                    // group has 25 animals. Since 50 < 55, the insert is refused. With 20 animals
                    // the test 50 < 50 fails and the save goes ahead.
                    if ((decimal)valorAnimais < (decimal)rebanhoLeiteiro.Plantel_Lactantes + Convert.ToDecimal(rebanhoLactantes.NumeroAnimais))
                    {
                        return new Tuple<bool, string>(false, string.Format("Não é possível inserir o registro. O número de animais cadastrados é superior ao informado no plantel."));
                    }
                }
                else
                {
                    var retorno = GetPorID(rebanhoLactantes.IDRebanhoLactantes);
                    // The stored count is subtracted so the record being edited is not counted
                    // twice. Example: stored 20, edited to 25, Plantel_Lactantes 30 and herds
                    // totalling 50 give 30+25-20 = 35. That is not above 50, so the save is
                    // allowed.
                    if ((decimal)valorAnimais < (decimal)rebanhoLeiteiro.Plantel_Lactantes + rebanhoLactantes.NumeroAnimais - retorno.Item1.NumeroAnimais)
                    {
                        return new Tuple<bool, string>(false, string.Format("Não é possível inserir o registro. O número de animais cadastrados é superior ao informado no plantel."));
                    }
                }
                rebanhoLactantesDAO.Salvar(rebanhoLactantes);
                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        public static Tuple<bool, string> Excluir(long IDRebanhoLactantes)
        {
            try
            {
                var retorno = rebanhoLactantesDAO.Excluir(IDRebanhoLactantes);
                return new Tuple<bool, string>(retorno, retorno ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir de RebanhoLactantesRepository");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Returns the productivity index the repository matches to the given milk production
        /// figure, with no error handling around the call.
        /// </summary>
        public static IndiceProdutLeite recuperaIndiceProdutLeite(decimal producaoLeite)
        {
            return indiceProdutLeiteDAO.GetPorProducao(producaoLeite);
        }

    }
}
