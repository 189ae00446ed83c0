/*
 * Saves and deletes ParceiroAvalista guarantors, either through ParceiroAvalistaRepository or, in
 * memory mode, in the listAvalista of the partner held by RegraParceiro.parceiro. In memory mode a
 * new guarantor gets an ID from DralaTra and the novo flag, an edit gets alterado, and a deletion
 * only sets excluido. SalvarOuAtualizar and Excluir log any exception through
 * DCUtils.EnviaInsights and return (false, null), so callers receive no error text. ExcluirTodos
 * has no catch and lets exceptions reach its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.parceiroavalista;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.parceiroavalista;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.regras.parceiroavalista
{
    public class RegraParceiroAvalista
    {
        private static ParceiroAvalistaRepository avalistaRep = ParceiroAvalistaRepository.Instance;

        public static Tuple<bool, string> SalvarOuAtualizar(ParceiroAvalista Avalista, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    // Reads the ATIVAR_RUC setting and passes it to the repository: a null valor
                    // gives 0 and a valor of "1" gives 1; a value that Convert.ToInt32 cannot
                    // convert throws and ends in (false, null).
                    int ativarRUC = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.ATIVAR_RUC).valor != null ? Convert.ToInt32(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.ATIVAR_RUC).valor) : 0;
                    avalistaRep.Salvar(Avalista, ativarRUC);
                }
                else
                {
                    if (Avalista.IDParceiroAvalista == 0)
                    {
                        // The zero ID marks an unsaved guarantor; the generated ID lets later
                        // edits and deletions find it in the list.
                        Avalista.IDParceiroAvalista = DralaTra.getInstance().getNextID("PARCEIROAVALISTA");
                        Avalista.novo = true;
                        if (RegraParceiro.parceiro.listAvalista == null)
                        {
                            RegraParceiro.parceiro.listAvalista = new System.Collections.Generic.List<ParceiroAvalista> { Avalista };
                        }
                        else
                        {
                            RegraParceiro.parceiro.listAvalista.Add(Avalista);
                        }

                    }
                    else
                    {
                        Avalista.alterado = true;
                        // Replaces the entry with the same ID by the passed object, then re-sorts
                        // by ascending ID into a new list that is assigned back to the partner.
                        RegraParceiro.parceiro.listAvalista.Remove(RegraParceiro.parceiro.listAvalista.Where(s => s.IDParceiroAvalista == Avalista.IDParceiroAvalista).FirstOrDefault());
                        RegraParceiro.parceiro.listAvalista.Add(Avalista);
                        RegraParceiro.parceiro.listAvalista = RegraParceiro.parceiro.listAvalista.OrderBy(s => s.IDParceiroAvalista).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, null);
            }

            return new Tuple<bool, string>(true, null);
        }

        public static Tuple<bool, string> Excluir(long idavalista, bool emMemoria = false)
        {
            try
            {
                if (emMemoria == false)
                {
                    avalistaRep.Excluir(idavalista);
                }
                else
                {
                    // If no guarantor has this ID, FirstOrDefault yields null, the assignment
                    // throws, and the catch returns (false, null).
                    RegraParceiro.parceiro.listAvalista.Where(av => av.IDParceiroAvalista == idavalista).FirstOrDefault().excluido = true;
                }

            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, null);
            }

            return new Tuple<bool, string>(true, null);
        }

        public static void ExcluirTodos(List<ParceiroAvalista> listAvalista)
        {
            foreach (ParceiroAvalista avalista in listAvalista)
            {
                // Flags each listed guarantor, found by ID in the partner's list. An ID not
                // present there throws and stops the loop, and the guarantors flagged before it
                // stay flagged.
                RegraParceiro.parceiro.listAvalista.Where(av => av.IDParceiroAvalista == avalista.IDParceiroAvalista).FirstOrDefault().excluido = true;
            }
        }
        
    }
}
