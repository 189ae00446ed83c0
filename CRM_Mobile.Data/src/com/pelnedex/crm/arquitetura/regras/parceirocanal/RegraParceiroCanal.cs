/*
 * Saves and deletes partner channels (ParceiroCanal), either directly through ParceiroRepository
 * or, when emMemoria is true, inside listCanal of the partner held in RegraParceiro.parceiro. In
 * memory mode, new channels get an ID from DralaTra and are flagged novo, and edits are flagged
 * alterado. Deletions there only set excluido, so the list keeps each record along with its state.
 * Both methods wrap their whole body in a try, pass any exception to DCUtils.EnviaInsights and
 * return it as (false, message).
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.parceirocanal;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.regras.parceirocanal
{
    public class RegraParceiroCanal
    {
        #region[BANCO_SQLITE]
        /// <summary>
        /// Static repository shared by both methods for the database path.
        /// </summary>
        static ParceiroRepository parceiroRep = ParceiroRepository.Instance;
        #endregion

        /// <summary>
        /// Salva/Atualiza o canal.
        /// </summary>
        /// <param name="entidade">Canal.</param>
        /// <param name="emMemoria"> True para salvar na memória; False para salvar na base.</param>
        /// <returns>(Salvou, FeedBack)</returns>
        public static Tuple<bool, string> SalvarOuAtualizar(ParceiroCanal entidade, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    // Database path: ID 0 inserts a row. A nonzero ID is updated only if
                    // GetParceiroCanalPorID finds it; otherwise nothing is written and the method
                    // still returns (true, null).
                    if (entidade.idParceiroCanal == 0)
                        parceiroRep.insertParceiroCanal(entidade);
                    else if (parceiroRep.GetParceiroCanalPorID(entidade.idParceiroCanal).Count > 0)
                        parceiroRep.updateParceiroCanal(entidade);
                }
                else
                {
                    // Memory path needs RegraParceiro.parceiro to be set; a null partner throws
                    // and is returned as failure.
                    if (entidade.idParceiroCanal == 0)
                    {
                        // ID secundário para controle dos registros offline
                        entidade.idParceiroCanal = DralaTra.getInstance().getNextID("PARCEIROCANAL");
                        entidade.novo = true;

                        if (RegraParceiro.parceiro.listCanal == null)
                            RegraParceiro.parceiro.listCanal = new List<ParceiroCanal>() { entidade };
                        else
                            RegraParceiro.parceiro.listCanal.Add(entidade);
                    }
                    else
                    {
                        // Clearing excluido means re-saving a channel that was marked deleted
                        // brings it back.
                        entidade.alterado = true;
                        entidade.excluido = false;

                        // Replaces the entry with the same ID. With no match, Remove(null) removes
                        // nothing and the entity is simply appended. A null listCanal throws here.
                        RegraParceiro.parceiro.listCanal.Remove(RegraParceiro.parceiro.listCanal.Where(s => s.idParceiroCanal == entidade.idParceiroCanal).FirstOrDefault());
                        RegraParceiro.parceiro.listCanal.Add(entidade);
                        // Re-sorts by ID into a new list: IDs 3,5 become 5,3 after editing 3, then
                        // 3,5 again.
                        RegraParceiro.parceiro.listCanal = RegraParceiro.parceiro.listCanal.OrderBy(s => s.idParceiroCanal).ToList();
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
        /// Exclui o canal do parceiro.
        /// </summary>
        /// <param name="idParceiroCanal">Id do canal.</param>
        /// <param name="emMemoria"> True para excluir na memória; False para excluir na base.</param>
        /// <returns>(Excluiu, FeedBack)</returns>
        public static Tuple<bool, string> Excluir(long idParceiroCanal, bool emMemoria = false)
        {
            string feedback = "Registro não encontrado";
            bool retorno = false;

            try
            {
                if (!emMemoria)
                {
                    // An ID with no stored row counts as already deleted and returns success;
                    // otherwise success needs at least one deleted row.
                    if (parceiroRep.GetParceiroCanalPorID(idParceiroCanal).Count > 0)
                        retorno = parceiroRep.deleteParceiroCanal(idParceiroCanal) > 0;
                    else
                        retorno = true;
                }
                else
                {
                    if (RegraParceiro.parceiro.listCanal != null)
                    {
                        var canal = RegraParceiro.parceiro.listCanal.Where(s => s.idParceiroCanal == idParceiroCanal).FirstOrDefault();

                        retorno = canal != null;

                        // Soft delete keeps the channel in the list. A null list or an unknown ID
                        // leaves retorno false and returns the not-found feedback.
                        if (retorno)
                            canal.excluido = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, ex.Message);
            }

            return new Tuple<bool, string>(retorno, retorno ? null : feedback);
        }
    }
}
