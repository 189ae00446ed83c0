/*
 * Business rules for RebanhoLeiteiro herd records within a vistoria, kept consistent with the
 * lactating groups read through RegraRebanhoLactantes. Saving first runs
 * ValidarSomaAnimaisComGrupoLactacao, which sums every group under the vistoria's controlled herds
 * and compares that sum with the herds' own animal totals.
 * VerificaSeNumeroLactantesMenorQuePlantel makes the opposite comparison. Herds whose
 * controleLeiteiro is not true are left out of every sum. Public results use value/flag/message
 * tuples, and exceptions are reported through DCUtils.EnviaInsights.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using System;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.regras.rebanholeiteiro
{
    public class RegraRebanhoLeiteiro
    {
        private static RebanhoLeiteiroRepository rebanhoLeiteiroDAO = RebanhoLeiteiroRepository.Instance;
        /// <summary>
        /// Returns the herd with a found flag and "Registro não encontrado" when the repository
        /// yields null. An exception becomes (null, false, message).
        /// </summary>
        public static Tuple<RebanhoLeiteiro, bool, string> GetPorID(long IDRebanhoLeiteiro)
        {
            try
            {
                var rebanhoLeiteiro = rebanhoLeiteiroDAO.GetPorID(IDRebanhoLeiteiro);
                return new Tuple<RebanhoLeiteiro, bool, string>(rebanhoLeiteiro, rebanhoLeiteiro != null, rebanhoLeiteiro != null ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método GetPorID de RebanhoLeiteiroRepository");
                return new Tuple<RebanhoLeiteiro, bool, string>(null, false, ex.Message);
            }

        }

        public static Tuple<bool, string> SalvarOuAtualizar(RebanhoLeiteiro rebanhoLeiteiro)
        {
            try
            {
                // A herd without controleLeiteiro true contributes 0 animals, so only the other
                // controlled herds weigh in the comparison.
                if (!ValidarSomaAnimaisComGrupoLactacao(rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, rebanhoLeiteiro.controleLeiteiro == true ? rebanhoLeiteiro.NumeroAnimais : 0, rebanhoLeiteiro.IDRebanhoLeiteiro))
                {
                    return new Tuple<bool, string>(false, "Não é possível inserir o registro. A Soma dos animais cadastrados é inferior ao informado nos grupos de Lactação.");
                }

                // A false result from the repository is turned into an exception so that the catch
                // block reports it and returns its message.
                var result = rebanhoLeiteiroDAO.Salvar(rebanhoLeiteiro);
                if (!result)
                    throw new Exception(string.Format("Não foi possível salvar o Rebanho Leiteiro!"));
                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Valida se a soma dos grupos lactantes / soma dos animais não incluindo os do parametro
        /// </summary>
        public static bool ValidarSomaAnimaisComGrupoLactacao(long idVistoriaRebanhoLeiteiro, int numeroAnimais, long? idRebanhoLeiteiro = null)
        {
            // Synchronous load of every herd in the vistoria; the groups are then fetched one herd
            // at a time.
            var listaRebanhoLeiteiro = rebanhoLeiteiroDAO.SelectPorIDVistoriaRebanhoLeiteiro(idVistoriaRebanhoLeiteiro, "");
            decimal somaGrupos = 0;
            // qtdGrupos counts controlled herds, not lactating groups.
            int qtdGrupos = listaRebanhoLeiteiro.Any() ? listaRebanhoLeiteiro.Where(x => x.controleLeiteiro == true).Count() : 0;
            if (listaRebanhoLeiteiro.Any())
            {
                foreach (var rebanhoLeiteiro in listaRebanhoLeiteiro.Where(x => x.controleLeiteiro == true))
                {
                    var listaGrupos = RegraRebanhoLactantes.GetPorIDRebanhoLeiteiro(rebanhoLeiteiro.IDRebanhoLeiteiro);
                    if (listaGrupos.Any())
                    {
                        somaGrupos += listaGrupos.Sum(x => x.NumeroAnimais);
                    }

                }
                //Caso tenha mais de 1 grupo, verifica ao inserir qual soma é maior que a na soma dos animais no GrupoLactacao != que o registro ativo.
                if (qtdGrupos == 1 && idRebanhoLeiteiro == null)
                {
                    return true;
                }

                int somaAnimais = 0;
                if (idRebanhoLeiteiro == null)
                {
                    // Without an ID, numeroAnimais is subtracted from the controlled total.
                    // Example: herds of 40 and 30 with groups totalling 60 and numeroAnimais 20
                    // give 70-20 = 50 < 60, so the result is false.
                    somaAnimais = listaRebanhoLeiteiro.Where(x => x.controleLeiteiro == true).Sum(y => y.NumeroAnimais) - numeroAnimais;
                }
                else
                {
                    // With an ID, that herd is left out and numeroAnimais stands in for it.
                    // Example: the 40-animal herd is edited to 25, the other herd has 30 and the
                    // groups total 60. Then 30+25 = 55 < 60 gives false, while editing it to 30
                    // reaches 60 and passes.
                    somaAnimais = listaRebanhoLeiteiro.Where(x => x.controleLeiteiro == true && x.IDRebanhoLeiteiro != idRebanhoLeiteiro).Sum(y => y.NumeroAnimais) + numeroAnimais;
                }
                if (somaGrupos > somaAnimais)
                {
                    return false;
                }
            }
            // An empty vistoria has no groups to compare, so it passes.
            return true;
        }

        public static bool VerificaSeNumeroLactantesMenorQuePlantel(long idVistoriaRebanhoLeiteiro)
        {
            var listaRebanhoLeiteiro = rebanhoLeiteiroDAO.SelectPorIDVistoriaRebanhoLeiteiro(idVistoriaRebanhoLeiteiro, "");
            decimal somaGrupos = 0;
            if (listaRebanhoLeiteiro.Any())
            {
                foreach (var rebanhoLeiteiro in listaRebanhoLeiteiro.Where(x => x.controleLeiteiro == true))
                {
                    var listaGrupos = RegraRebanhoLactantes.GetPorIDRebanhoLeiteiro(rebanhoLeiteiro.IDRebanhoLeiteiro);
                    if (listaGrupos.Any())
                    {
                        somaGrupos += listaGrupos.Sum(x => x.NumeroAnimais);
                    }

                }
                // True only when the groups' total is strictly below the controlled herds' total,
                // such as 50 against 70. Equal totals or an empty vistoria return false.
                if (somaGrupos < listaRebanhoLeiteiro.Where(x => x.controleLeiteiro == true).Sum(y => y.NumeroAnimais))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes the herd with the given ID through rebanhoLeiteiroDAO; a false from the
        /// repository is reported as "Registro não encontrado".
        /// </summary>
        public static Tuple<bool, string> Excluir(long IDRebanhoLactantes)
        {
            try
            {
                var retorno = rebanhoLeiteiroDAO.Excluir(IDRebanhoLactantes);
                return new Tuple<bool, string>(retorno, retorno ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir de RebanhoLeiteiroRepository");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }
    }

}
