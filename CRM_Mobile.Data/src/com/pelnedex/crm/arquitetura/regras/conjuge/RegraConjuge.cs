/*
 * Saves, finds and deletes spouse (Conjuge) records, choosing by an emMemoria flag between
 * ConjugeRepository and the RegraParceiro.parceiro.listConjuge list alone. In-memory saves give
 * new records an id from DralaTra and replace existing ones by id, keeping the list sorted by id.
 * In-memory deletes only set excluido. Each method returns a tuple with a success flag and a
 * message, and reports exceptions through DCUtils.EnviaInsights.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.conjuge;
using com.pelnedex.crm.domain.conjuge;

namespace com.pelnedex.crm.arquitetura.regras.conjuge
{
    public class RegraConjuge
    {
        static ConjugeRepository conjugeDAO = ConjugeRepository.Instance;

        /// <summary>
        /// Unlike the harvest rules, the repository path here does not update listConjuge; only the
        /// in-memory path changes the list.
        /// </summary>
        public static Tuple<bool, String> SalvarOuAtualizar(Conjuge conjuge, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    conjugeDAO.Salvar(conjuge);
                }
                else
                {
                    // An id of 0 marks a new record, so it gets the next "CONJUGE" id and is
                    // appended, and the list is created if it does not exist yet.
                    if (conjuge.idConjuge == 0)
                    {
                        conjuge.idConjuge = DralaTra.getInstance().getNextID("CONJUGE");
                        conjuge.novo = true;
                        if (RegraParceiro.parceiro.listConjuge == null)
                            RegraParceiro.parceiro.listConjuge = new List<Conjuge>() { conjuge };
                        else
                            RegraParceiro.parceiro.listConjuge.Add(conjuge);
                    }
                    else
                    {
                        conjuge.alterado = true;
                        RegraParceiro.parceiro.listConjuge.Remove(RegraParceiro.parceiro.listConjuge.Where(s => s.idConjuge == conjuge.idConjuge).FirstOrDefault());
                        RegraParceiro.parceiro.listConjuge.Add(conjuge);
                        // Re-sorting assigns a new list to the parceiro, ordered by idConjuge.
                        RegraParceiro.parceiro.listConjuge = RegraParceiro.parceiro.listConjuge.OrderBy(s => s.idConjuge).ToList();
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, e.Message);
            }

            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Returns (record, found, message) in the same way as FindColheita. In memory, entries
        /// flagged excluido are still returned.
        /// </summary>
        public static Tuple<Conjuge, bool, string> FindConjuge(long idConjuge, bool emMemoria = false)
        {
            const string msg_nao_encontrado = "Registro não encontrado";
            Conjuge conjuge = null;

            try
            {
                if (!emMemoria)
                {
                    conjuge = conjugeDAO.GetPorID(idConjuge);
                }
                else if (RegraParceiro.parceiro.listConjuge != null)
                {
                    conjuge = RegraParceiro.parceiro.listConjuge.Where(s => s.idConjuge == idConjuge).FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método FindConjuge");
                return new Tuple<Conjuge, bool, string>(conjuge, false, e.Message);
            }

            return new Tuple<Conjuge, bool, string>(conjuge, conjuge != null, conjuge != null ? null : msg_nao_encontrado);
        }

        public static Tuple<bool, string> Excluir(long idConjuge, bool emMemoria = false)
        {
            const string msg_nao_encontrado = "Registro não encontrado";
            bool found = false;
            try
            {
                if (!emMemoria)
                {
                    // On this path found is the repository result. In memory it shows whether the
                    // id was in the list, and the entry is only flagged, not removed.
                    found = conjugeDAO.Excluir(idConjuge);
                }
                else if (RegraParceiro.parceiro.listConjuge != null)
                {
                    var conjuge = RegraParceiro.parceiro.listConjuge.Where(s => s.idConjuge == idConjuge).FirstOrDefault();
                    found = (conjuge != null);
                    if (found)
                        conjuge.excluido = true;
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }

            return new Tuple<bool, string>(found, found ? null : msg_nao_encontrado);
        }
    }
}
