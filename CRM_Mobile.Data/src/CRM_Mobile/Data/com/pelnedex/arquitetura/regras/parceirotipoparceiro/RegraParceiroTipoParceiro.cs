/*
 * Saves and deletes the partner's ParceiroTipoParceiro links, either through
 * ParceiroTipoParceiroRepository or, in memory mode, in the listTipoParceiro of the partner held
 * by RegraParceiro.parceiro. In memory mode a link with ID 0 or -1 counts as new and gets an ID
 * from DralaTra and the novo flag. Any other link is flagged alterado and replaces its entry in
 * the list. Exceptions are logged through DCUtils.EnviaInsights and reported as (false, null).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.parceirotipoparceiro;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.regras.parceirotipoparceiro
{
    public class RegraParceiroTipoParceiro
    {
        private static ParceiroTipoParceiroRepository parceiroTipoParceiroRep = ParceiroTipoParceiroRepository.Instance;

        public static Tuple<bool, string> SalvarOuAtualizar(ParceiroTipoParceiro ParceiroTipoParceiro, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    parceiroTipoParceiroRep.Salvar(ParceiroTipoParceiro);
                }
                else
                {
                    // Both 0 and -1 count as unsaved, so either placeholder is replaced; for
                    // example, an ID of -1 becomes the next ID issued for PARCEIROTIPOPARCEIRO.
                    if (ParceiroTipoParceiro.IDParceiroTipoParceiro == 0 || ParceiroTipoParceiro.IDParceiroTipoParceiro == -1)
                    {
                        ParceiroTipoParceiro.IDParceiroTipoParceiro = Convert.ToInt64(DralaTra.getInstance().getNextID("PARCEIROTIPOPARCEIRO"));
                        ParceiroTipoParceiro.novo = true;
                        if (RegraParceiro.parceiro.listTipoParceiro == null)
                        {
                            RegraParceiro.parceiro.listTipoParceiro = new System.Collections.Generic.List<ParceiroTipoParceiro> { ParceiroTipoParceiro };
                        }
                        else
                        {
                            RegraParceiro.parceiro.listTipoParceiro.Add(ParceiroTipoParceiro);
                        }

                    }
                    else
                    {
                        ParceiroTipoParceiro.alterado = true;
                        // The entry to replace is matched by IDTipoParceiro, and the list is then
                        // re-sorted by ascending IDTipoParceiro into a new list, keeping one entry
                        // per type in order.
                        RegraParceiro.parceiro.listTipoParceiro.Remove(RegraParceiro.parceiro.listTipoParceiro.Where(s => s.IDTipoParceiro == ParceiroTipoParceiro.IDTipoParceiro).FirstOrDefault());
                        RegraParceiro.parceiro.listTipoParceiro.Add(ParceiroTipoParceiro);
                        RegraParceiro.parceiro.listTipoParceiro = RegraParceiro.parceiro.listTipoParceiro.OrderBy(s => s.IDTipoParceiro).ToList();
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

        public static Tuple<bool, string> Excluir(long IDParceiroTipoParceiro, bool emMemoria = false)
        {
            try
            {
                // `!emMemoria == true` is the same as `!emMemoria`, so the repository delete runs
                // only outside memory mode. Its outcome is not read, and the result is (true,
                // null) unless it throws.
                if (!emMemoria == true)
                {
                    parceiroTipoParceiroRep.Excluir(IDParceiroTipoParceiro);
                }

            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, null);
            }

            return new Tuple<bool, string>(true, null);
        }

        public static void ExcluirTodos(List<ParceiroTipoParceiro> listParceiroTipoParceiro)
        {
            foreach (ParceiroTipoParceiro parceiroTipoParceiro in listParceiroTipoParceiro)
            {
            }
        }
    }
}
