/*
 * Creates, updates, looks up and flags for deletion BemPatrimonial records, either through the
 * BemPatrimonialRepository singleton or, when emMemoria is true, only inside listBemPatrimonial of
 * the shared RegraParceiro.parceiro object. In memory, changes are kept as the novo, alterado and
 * excluido flags on each record rather than written anywhere. Every method catches any exception,
 * passes it to DCUtils.EnviaInsights and reports failure through its tuple, so callers check the
 * bool and read the string for the message instead of catching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.bempatrimonial;
using com.pelnedex.crm.domain.bempatrimonial;

namespace com.pelnedex.crm.arquitetura.regras.bempatrimonial {
    public class RegraBemPatrimonial {

        private static BemPatrimonialRepository bemPatrimonialRep = BemPatrimonialRepository.Instance;

        /// <summary>
        /// Returns (true, null) on success or (false, exception message) on any error; the stored
        /// path never touches the partner list.
        /// </summary>
        public static Tuple<bool, String> SalvarOuAtualizar(BemPatrimonial bemPatrimonial, bool emMemoria = false) {
            try
            {
               if (!emMemoria)
                {
                    bemPatrimonialRep.Salvar(bemPatrimonial);
                }
                else
                {
                    // An id of 0 marks a record not yet known: it gets a fresh id from getNextID
                    // with the BEMPATRIMONIAL key, is flagged novo and is appended, with the list
                    // created if the partner has none yet.
                    if (bemPatrimonial.idBemPatrimonial == 0)
                    {
                        bemPatrimonial.idBemPatrimonial = DralaTra.getInstance().getNextID("BEMPATRIMONIAL");
                        bemPatrimonial.novo = true;
                        if (RegraParceiro.parceiro.listBemPatrimonial == null)
                        {
                            RegraParceiro.parceiro.listBemPatrimonial = new List<BemPatrimonial>() { bemPatrimonial };
                        }
                        else
                        {
                            RegraParceiro.parceiro.listBemPatrimonial.Add(bemPatrimonial);
                        }
                    }
                    else
                    {
                        // Replaces the entry with the same id and re-sorts by id; for example ids
                        // [3, 7] updating 3 become [7], then [7, 3], then [3, 7]. If no entry
                        // matches, Remove gets null and changes nothing, so the record is simply
                        // added. A null list here throws and ends as (false, message).
                        bemPatrimonial.alterado = true;
                        RegraParceiro.parceiro.listBemPatrimonial.Remove(RegraParceiro.parceiro.listBemPatrimonial.Where(s => s.idBemPatrimonial == bemPatrimonial.idBemPatrimonial).FirstOrDefault());
                        RegraParceiro.parceiro.listBemPatrimonial.Add(bemPatrimonial);
                        // OrderBy with ToList assigns a new List, so any reference held to the
                        // previous list no longer sees later changes.
                        RegraParceiro.parceiro.listBemPatrimonial = RegraParceiro.parceiro.listBemPatrimonial.OrderBy(s => s.idBemPatrimonial).ToList();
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
        /// Setting alterado reads from the partner list even when emMemoria is false, so the
        /// in-memory copy is returned instead of the stored one.
        /// </summary>
        public static Tuple<BemPatrimonial, bool, String> FindBemPatrimonial(long idBemPatrimonial, bool emMemoria = false, bool alterado = false) {
            string dsErro = "Registro não encontrado";
            BemPatrimonial bemPatrimonial = null;
            try
            {
                if (!emMemoria && !alterado)
                {
                    bemPatrimonial = bemPatrimonialRep.findBemPatrimonial(idBemPatrimonial);
                }
                else
                {
                    if (RegraParceiro.parceiro.listBemPatrimonial != null)
                    {
                        bemPatrimonial = RegraParceiro.parceiro.listBemPatrimonial.Where(s => s.idBemPatrimonial == idBemPatrimonial).FirstOrDefault();
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método FindBemPatrimonial");
                return new Tuple<BemPatrimonial, bool, String>(bemPatrimonial, false, e.Message);
            }
            // Found gives (record, true, null); a missing record or a null partner list gives
            // (null, false, "Registro não encontrado").
            return new Tuple<BemPatrimonial, bool, String>(bemPatrimonial, bemPatrimonial != null, (bemPatrimonial != null) ? null : dsErro);
        }

        /// <summary>
        /// In stored mode the result is the repository's delete result; in memory it is whether a
        /// matching record was found and flagged excluido. A false result carries "Registro não
        /// encontrado".
        /// </summary>
        public static Tuple<bool, String> Excluir(long idBemPatrimonial, bool emMemoria = false) {
            string dsErro = "Registro não encontrado";
            bool result = false;
            try
            {
                if (!emMemoria)
                {
                    result = bemPatrimonialRep.Excluir(idBemPatrimonial);
                    // When the partner list is loaded, a deleted asset is also flagged excluido
                    // there; the return value reflects the stored delete.
                    if (RegraParceiro.parceiro.listBemPatrimonial != null)
                    {
                        BemPatrimonial bemPatrimonial = RegraParceiro.parceiro.listBemPatrimonial.Where(s => s.idBemPatrimonial == idBemPatrimonial).FirstOrDefault();
                        if (result && bemPatrimonial != null)
                        {
                            bemPatrimonial.excluido = true;
                        }
                    }
                }
                else
                {
                    // In memory the record stays in the list with excluido set, and a null list
                    // leaves result false.
                    if (RegraParceiro.parceiro.listBemPatrimonial != null)
                    {
                        BemPatrimonial bemPatrimonial = RegraParceiro.parceiro.listBemPatrimonial.Where(s => s.idBemPatrimonial == idBemPatrimonial).FirstOrDefault();
                        result = bemPatrimonial != null;
                        if (result)
                        {
                            bemPatrimonial.excluido = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }
            return new Tuple<bool, string>(result, result ? null : dsErro);
        }
    }
}
