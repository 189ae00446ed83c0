/*
 * Saves, looks up and flags for deletion travel expense records in one of two places, chosen per
 * call by emMemoria: the shared ViagemRepository, or the expense list held on the current trip in
 * RegraViagem.viagem. In memory, new records get ids from DralaTra and are marked novo, edited
 * ones replace their list entry and are marked alterado, and deletions only set excluido, so the
 * list itself carries the pending changes. Each method catches exceptions, reports them through
 * DCUtils.EnviaInsights and returns a success flag with a message instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.arquitetura.regras.viagem;

namespace com.pelnedex.crm.arquitetura.regras.despesaviagem
{
    public class RegraDespesaViagem
    {
        /// <summary>
        /// Single repository instance used by every database-path call in this class.
        /// </summary>
        static ViagemRepository viagemRep = ViagemRepository.Instance;

        public static string strAuxiliar { get; set; }

        /// <summary>
        /// Returns (true, null) on success or (false, exception message) on failure, and writes any
        /// newly assigned id back into despesaViagem.idDespesaViagem.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(DespesaViagem despesaViagem, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    // An id of 0 marks a record that has not been stored yet.
                    if (despesaViagem.idDespesaViagem == 0)
                    {
                        // The trip id comes from RegraViagem.viagem, not from the record. If the
                        // repository returns null, the id stays 0, so the next save inserts again.
                        despesaViagem.idDespesaViagem = 
                            viagemRep.insertDespesaViagem(
                              despesaViagem.idDespesa,
                              despesaViagem.numeroDocumento,
                              despesaViagem.quantidade,
                              despesaViagem.fornecedor,
                              despesaViagem.valor,
                              despesaViagem.data,
                              (long)RegraViagem.viagem.idViagem,
                              despesaViagem.observacao,
                              despesaViagem.kmAtual,
                              despesaViagem.moeda,
                              despesaViagem.cambio,
                              despesaViagem.rateioManual,
                              despesaViagem.novoFornecedor,
                              despesaViagem.idFornecedor,
                              despesaViagem.idCidade).GetValueOrDefault();                       
                    }
                    else
                    {
                        viagemRep.updateDespesaViagem(
                            despesaViagem.idDespesa, despesaViagem.numeroDocumento, despesaViagem.quantidade,
                            despesaViagem.fornecedor, despesaViagem.valor, despesaViagem.data, despesaViagem.observacao, 
                            despesaViagem.kmAtual, despesaViagem.idDespesaViagem,
                            despesaViagem.moeda, despesaViagem.cambio,
                            despesaViagem.rateioManual,despesaViagem.novoFornecedor,
                            despesaViagem.idFornecedor,despesaViagem.idCidade);
                    }
                    // Runs after both insert and update, using the record's own idViagem.
                    ViagemRepository.Instance.corrigeValor(despesaViagem.idViagem);
                    
                }
                else
                {
                    if (despesaViagem.idDespesaViagem == 0)
                    {
                        // Gives the new record a unique id before any database insert, so later
                        // in-memory finds and updates can match it.
                        despesaViagem.idDespesaViagem = DralaTra.getInstance().getNextID("DESPESAVIAGEM");
                        despesaViagem.novo = true;
                        if (RegraViagem.viagem.listDespesaViagem == null)
                        {
                            RegraViagem.viagem.listDespesaViagem = new List<DespesaViagem>() { despesaViagem };
                        }
                        else
                        {
                            RegraViagem.viagem.listDespesaViagem.Add(despesaViagem);
                        }
                    }
                    else
                    {
                        despesaViagem.alterado = true;

                        // If no entry matches, Remove(null) returns false without throwing, so the
                        // record is still appended.
                        RegraViagem.viagem.listDespesaViagem.Remove(
                            RegraViagem.viagem.listDespesaViagem.Where(s => s.idDespesaViagem == despesaViagem.idDespesaViagem).FirstOrDefault());

                        RegraViagem.viagem.listDespesaViagem.Add(despesaViagem);
                        RegraViagem.viagem.listDespesaViagem = RegraViagem.viagem.listDespesaViagem.OrderBy(s => s.idDespesaViagem).ToList();
                    }

                    // OrderBy is stable, so entries with equal dates keep the id order from the
                    // previous sort. For example, ids 3 and 1 on the same day end as 1, 3.
                    RegraViagem.viagem.listDespesaViagem = RegraViagem.viagem.listDespesaViagem.OrderBy(d => d.data).ToList();
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return Tuple.Create(false, ex.Message);
            }
            return Tuple.Create(true, (string)null);
        }

        /// <summary>
        /// Returns (record, found, message), with "Registro não encontrado" when nothing matches
        /// and no exception occurred.
        /// </summary>
        public static Tuple<DespesaViagem, bool, string> FindDespesaViagem(long idDespesaViagem, bool emMemoria = false)
        {
            string errorMessage = "Registro não encontrado";
            DespesaViagem despesaViagem = null;

            try
            {
                if (!emMemoria)
                {
                    despesaViagem = viagemRep.findDespesaViagem(idDespesaViagem);
                }
                else if (RegraViagem.viagem.listDespesaViagem != null)
                {
                    // Returns a clone, so edits to the result leave the list entry unchanged until
                    // SalvarOuAtualizar swaps it in.
                    despesaViagem = RegraViagem.viagem.listDespesaViagem.Where(s => s.idDespesaViagem == idDespesaViagem).FirstOrDefault()?.Clone() as DespesaViagem;
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindDespesaViagem");
                return Tuple.Create(despesaViagem, false, ex.Message);
            }

            return Tuple.Create(despesaViagem, despesaViagem != null, despesaViagem != null ? null : errorMessage);

        }

        /// <summary>
        /// The database path reports whatever deleteDespesaViagem returns. The in-memory path
        /// succeeds only when the id is in the list.
        /// </summary>
        public static Tuple<bool, string> Excluir(long idDespesaViagem, bool emMemoria = false)
        {
            string errorMessage = "Registro não encontrado";

            bool ok = false;
            try
            {
                if (!emMemoria)
                {
                    ok = viagemRep.deleteDespesaViagem(idDespesaViagem);
                }
                else if (RegraViagem.viagem.listDespesaViagem != null)
                {
                    DespesaViagem despesaViagem = RegraViagem.viagem.listDespesaViagem.Where(s => s.idDespesaViagem == idDespesaViagem).FirstOrDefault();
                    ok = (despesaViagem != null);

                    // The entry stays in the list with its excluido flag set, rather than being
                    // removed.
                    if (ok) despesaViagem.excluido = true;                    
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return Tuple.Create(false, ex.Message);
            }

            return Tuple.Create(ok, ok ? null : errorMessage);

        }

    }
}
