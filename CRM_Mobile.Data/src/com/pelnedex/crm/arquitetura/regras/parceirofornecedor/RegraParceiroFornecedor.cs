/*
 * Saves, looks up and deletes a partner's suppliers (ParceiroFornecedor), either through
 * ParceiroFornecedorRepository or, when emMemoria is true, within listFornecedor of the partner
 * held in RegraParceiro.parceiro. In memory mode, new suppliers get an ID from DralaTra, a novo
 * flag and today's date as DataCadastro; edits get alterado, and deletions only set excluido. Each
 * method wraps its body in a try, sends any exception to DCUtils.EnviaInsights and returns a
 * failure tuple carrying the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.parceirofornecedor;
using com.pelnedex.crm.domain.parceirofornecedor;


namespace com.pelnedex.crm.arquitetura.regras.parceirofornecedor
{
    public class RegraParceiroFornecedor
    {
        /// <summary>
        /// Static repository shared by all three methods on the database path.
        /// </summary>
        static ParceiroFornecedorRepository ParceiroFornecedorDAO = ParceiroFornecedorRepository.Instance;

        /// <summary>
        /// Salva/Atualiza o forncedor do parceiro.
        /// </summary>
        /// <param name="ParceiroFornecedor">Fornecedor do parceiro.</param>
        /// <param name="emMemoria"> True para salvar na memória; False para salvar na base.</param>
        /// <returns>(Salvou, FeedBack)</returns>
        public static Tuple<bool, string> SalvarOuAtualizar(ParceiroFornecedor ParceiroFornecedor, bool emMemoria = false)
        {
            try
            {
                // Database path hands both insert and update to the repository's Salvar, with no
                // ID check here.
                if (!emMemoria)
                {
                    // Salva ou atualiza o fornecedor
                    ParceiroFornecedorDAO.Salvar(ParceiroFornecedor);
                }
                else
                {
                    // Verifica se é insert
                    if (ParceiroFornecedor.IDParceiroFornecedor == 0)
                    {
                        // Numera o id para o offline
                        ParceiroFornecedor.IDParceiroFornecedor = DralaTra.getInstance().getNextID("PARCEIROFORNECEDOR");
                        ParceiroFornecedor.novo = true;
                        // DateTime.Today keeps only the date part, with the time at midnight.
                        ParceiroFornecedor.DataCadastro = DateTime.Today;

                        if (RegraParceiro.parceiro.listFornecedor == null)
                            RegraParceiro.parceiro.listFornecedor = new List<ParceiroFornecedor>() { ParceiroFornecedor };
                        else
                            RegraParceiro.parceiro.listFornecedor.Add(ParceiroFornecedor);
                    }
                    else
                    {
                        // Clearing excluido means re-saving a supplier marked deleted restores it.
                        ParceiroFornecedor.alterado = true;
                        ParceiroFornecedor.excluido = false;

                        // Altera a entidade
                        RegraParceiro.parceiro.listFornecedor.Remove(RegraParceiro.parceiro.listFornecedor.Where(s => s.IDParceiroFornecedor == ParceiroFornecedor.IDParceiroFornecedor).FirstOrDefault());
                        // If no entry had this ID, the preceding Remove got null and removed
                        // nothing, so this Add inserts the supplier. A null listFornecedor throws
                        // on the Remove and is returned as failure.
                        RegraParceiro.parceiro.listFornecedor.Add(ParceiroFornecedor);
                        // Rebuilds the list ordered by ID, so the edited supplier returns to its
                        // ID position instead of staying at the end.
                        RegraParceiro.parceiro.listFornecedor = RegraParceiro.parceiro.listFornecedor.OrderBy(s => s.IDParceiroFornecedor).ToList();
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
        /// Returns (supplier or null, found, feedback). The database path loads every supplier of
        /// RegraParceiro.parceiro.idParceiro and filters by ID, so a supplier of another partner is
        /// not found. In memory mode, a null list just yields not found.
        /// </summary>
        public static Tuple<ParceiroFornecedor, bool, string> FindFornecedor(long idparceirofornecedor, bool emMemoria = false)
        {
            string feedback = "Registro não encontrado";

            ParceiroFornecedor retorno = null;
            try
            {
                if (!emMemoria)
                    retorno = ParceiroFornecedorDAO.findFornecedoresParceiro(RegraParceiro.parceiro.idParceiro).Where(c => c.IDParceiroFornecedor == idparceirofornecedor).FirstOrDefault();
                else if (RegraParceiro.parceiro.listFornecedor != null)
                    retorno = RegraParceiro.parceiro.listFornecedor.Where(s => s.IDParceiroFornecedor == idparceirofornecedor).FirstOrDefault();
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método FindFornecedor");
                return new Tuple<ParceiroFornecedor, bool, string>(retorno, false, e.Message);
            }

            // Feedback is null when found and the not-found text otherwise; the exception path
            // above returns false even if retorno was set.
            return new Tuple<ParceiroFornecedor, bool, string>(retorno, retorno != null, retorno != null ? null : feedback);
        }

        /// <summary>
        /// Exclui o fornecedor do parceiro.
        /// </summary>
        /// <param name="idparceirofornecedor">Id do fornecedor.</param>
        /// <param name="emMemoria"> True para excluir na memória; False para excluir na base.</param>
        /// <returns>(Excluiu, FeedBack)</returns>
        public static Tuple<bool, string> Excluir(long idparceirofornecedor, bool emMemoria = false)
        {
            string feedback = "Registro não encontrado";
            bool retorno = false;

            try
            {
                if (!emMemoria)
                {
                    // Database path returns the repository's own result; false yields the
                    // not-found feedback.
                    retorno = ParceiroFornecedorDAO.Excluir(idparceirofornecedor);
                }
                else
                {
                    if (RegraParceiro.parceiro.listFornecedor != null)
                    {
                        var contato = RegraParceiro.parceiro.listFornecedor.Where(s => s.IDParceiroFornecedor == idparceirofornecedor).FirstOrDefault();

                        retorno = contato != null;

                        // Soft delete only: the supplier stays in listFornecedor, flagged
                        // excluido.
                        if (retorno)
                            contato.excluido = true;
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }

            return new Tuple<bool, string>(retorno, retorno ? null : feedback);
        }
    }
}
