/*
 * Saves and deletes Originacao records, either through the plano-de-insumo repository or, in
 * memory mode, inside the listOriginacao of the matching PlanoDeInsumo held by
 * RegraAtendimento.atendimento. In memory mode a new record gets an ID from DralaTra and the novo
 * flag, and an edited record gets alterado. A deletion only sets excluido, so flagged items stay
 * in the list for later handling. Both methods catch every exception, report it through
 * DCUtils.EnviaInsights and return (false, message); success is (true, null).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.domain.planodeinsumo;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.regras.originacao
{
    public class RegraOriginacao
    {
        /// <summary>
        /// Shared repository instance, used by both methods only on the persisted path.
        /// </summary>
        private static global::com.pelnedex.crm.arquitetura.repository.planodeinsumo.PlanoDeInsumoRepository originacaoRep = PlanoDeInsumoRepository.Instance;

        public static Tuple<bool, string> SalvarOuAtualizar(CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao.Originacao originacao, bool emMemoria = false, bool? novo = null)
        {
            try
            {
                if (!emMemoria)
                {
                    // `??` binds looser than `==`, so an explicit novo decides and only a null
                    // novo falls back to the ID test. With novo null and ID 0 the record is
                    // inserted, with novo false and ID 0 it is updated, and with novo true and ID
                    // 5 it is inserted.
                    if (novo ?? originacao.IDOriginacao == 0)
                    {
                        originacaoRep.insertOriginacao(originacao);
                    }
                    else
                    {
                        originacaoRep.updateOriginacao(originacao);
                    }
                }
                else
                {
                    // If no plan has this ID, plano is null and the next dereference throws, which
                    // the catch turns into (false, message).
                    PlanoDeInsumo plano = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == originacao.IDPlanoInsumo).FirstOrDefault();

                    if (originacao.IDOriginacao == 0)
                    {
                        // Replaces the zero placeholder so that later edits and deletions can find
                        // the record by its ID.
                        originacao.IDOriginacao = DralaTra.getInstance().getNextID("ORIGINACAO");
                        originacao.novo = true;
                        if (plano.listOriginacao == null)
                        {
                            plano.listOriginacao = new System.Collections.Generic.List<CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao.Originacao> { originacao };
                        }
                        else { 
                            plano.listOriginacao.Add(originacao);
                        }

                    }
                    else { 
                        originacao.alterado = true;
                        // Swaps the old entry for the passed object and re-sorts by ID, so the
                        // plan's list keeps one entry per ID in ascending order; OrderBy builds a
                        // new list, which is assigned back to the plan.
                        plano.listOriginacao.Remove(plano.listOriginacao.Where(s => s.IDOriginacao == originacao.IDOriginacao).FirstOrDefault());
                        plano.listOriginacao.Add(originacao);
                        plano.listOriginacao = plano.listOriginacao.OrderBy(s => s.IDOriginacao).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }

            return new Tuple<bool, string>(true, null);
        }

        public static Tuple<bool, string> Excluir(long idPlanoDeInsumo, long idOriginacao, bool emMemoria = false)
        {
            string message = "Registro não encontrado";
            bool response = false;
            try
            {

                if (!emMemoria)
                {
                    response = originacaoRep.deleteOriginacao(idOriginacao);
                }
                else
                {
                    // Takes the originacao list of the first plan with this ID; if no plan
                    // matches, the list is null, the foreach throws, and the catch below handles
                    // it.
                    List<CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao.Originacao> listaOriginacao = RegraAtendimento.atendimento.listPlanoDeInsumo
                        .Where(w => w.idPlanoDeInsumo == idPlanoDeInsumo)
                        .Select(s => s.listOriginacao).FirstOrDefault();

                    foreach (CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao.Originacao originacaoItem in listaOriginacao)
                    {
                        if (originacaoItem.IDOriginacao == idOriginacao)
                        {
                            response = originacaoItem != null;

                            if (response == false)
                            {
                                break;
                            }

                            // Marks the item instead of removing it, so the list still holds it
                            // with the flag set.
                            originacaoItem.excluido = true;
                            break;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, ex.Message);
            }

            // When no item has the ID, response stays false and the default "Registro não
            // encontrado" message is returned; the persisted path reports the repository's bool
            // the same way.
            return new Tuple<bool, string>(response, response ? null : message);
        }
    }
}
