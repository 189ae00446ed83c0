/*
 * Saves, updates and deletes partner consultancy records in one of two modes. With emMemoria
 * false, it goes straight to the partner repository. With emMemoria true, it edits the
 * listConsultoria list of the partner held statically in parceiro.RegraParceiro, so that partner
 * object must be set before any in-memory call. In memory, new records take an id from DralaTra's
 * "PARCEIROCONSULTORIA" sequence, and the novo, alterado and excluido flags record what changed.
 * Every method catches exceptions, reports them through DCUtils.EnviaInsights and returns a
 * success flag with a message instead of throwing.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.parceiroconsultoria;
using System;
using System.Linq;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.regras.parceiroconsultoria
{
    public class RegraParceiroConsultoria
    {
        /// <summary>
        /// Single repository instance used by every database-mode call of this class.
        /// </summary>
        static private ParceiroRepository parceiroRep = ParceiroRepository.Instance;

        /// <summary>
        /// Método para adicionar uma Consultoria
        /// </summary>
        /// <param name="entidade">Parceiro Consultoria que será adicionado</param>
        /// <param name="emMemoria">Verificar se o mesmo está em memória, caso não esteja faz a ação no banco</param>
        /// <returns>Tuple<bool, string></returns>
        public static Tuple<bool, string> SalvarOuAtualizar(ParceiroConsultoria entidade, Boolean emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    // Id 0 means the record was never stored, so it is inserted. A nonzero id is
                    // updated only if a row with that id exists; otherwise nothing is written and
                    // the method still returns (true, null).
                    if (entidade.idParceiroConsultoria == 0)
                    {
                        parceiroRep.insertParceiroConsultoria(entidade);
                    }
                    else if (parceiroRep.GetParceiroConsultoriaPorID(entidade.idParceiroConsultoria).Count > 0)
                    {
                        parceiroRep.updateParceiroConsultoria(entidade);
                    }
                }
                else
                {
                    if (entidade.idParceiroConsultoria == 0)
                    {
                        // The generated id lets later in-memory lookups and deletes find this
                        // record by id before it ever reaches the database.
                        entidade.idParceiroConsultoria = DralaTra.getInstance().getNextID("PARCEIROCONSULTORIA");
                        entidade.novo = true;

                        if (parceiro.RegraParceiro.parceiro.listConsultoria == null)
                        {   
                            parceiro.RegraParceiro.parceiro.listConsultoria = new List<ParceiroConsultoria>() { entidade };
                        }
                        else
                        {
                            parceiro.RegraParceiro.parceiro.listConsultoria.Add(entidade);
                        }                                   
                    }
                    else
                    {
                        // alterado marks the record for update. Clearing excluido means that
                        // saving a record previously marked deleted brings it back.
                        entidade.alterado = true;
                        entidade.excluido = false;

                        // Replaces by id: any entry with the same id is removed (Remove(null) just
                        // returns false when none matches), then the passed instance is added. If
                        // the list is null, this throws, and the caller gets (false, message).
                        parceiro.RegraParceiro.parceiro.listConsultoria.Remove(parceiro.RegraParceiro.parceiro.listConsultoria.Where(s => s.idParceiroConsultoria == entidade.idParceiroConsultoria).FirstOrDefault());
                        parceiro.RegraParceiro.parceiro.listConsultoria.Add(entidade);

                        // Re-sorting keeps the list in id order after the replaced item was
                        // appended at the end; ToList assigns a new list object.
                        parceiro.RegraParceiro.parceiro.listConsultoria = parceiro.RegraParceiro.parceiro.listConsultoria.OrderBy(s => s.idParceiroConsultoria).ToList();

                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar", null, null);
                return new Tuple<bool, string>(false, ex.Message);
            }
            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Método para excluir
        /// </summary>
        /// <param name="idParceiroConsultoria">Id a ser excluido</param>
        /// <param name="emMemoria">Verificar se o mesmo está em memória, caso não esteja faz a pesquisa no seu banco</param>
        /// <returns>Tuple<bool, string></returns>
        public static Tuple<bool, string> Excluir(long idParceiroConsultoria, bool emMemoria = false)
        {
            string strMsgErro = "Registro não encontrado";
            bool retorno = false;
            try
            {
                if (!emMemoria)
                {
                    // A missing row counts as already deleted and returns true. An existing row
                    // succeeds only if the delete reports more than zero affected rows.
                    if (parceiroRep.GetParceiroConsultoriaPorID(idParceiroConsultoria).Count > 0)
                    {
                        retorno = parceiroRep.deleteParceiroConsultoria(idParceiroConsultoria) > 0;
                    }
                    else
                    {
                        retorno = true;
                    }
                }
                else if (parceiro.RegraParceiro.parceiro.listConsultoria != null)
                {   
                    // In-memory delete is a soft mark: the item stays in the list with excluido
                    // set. A null list or an unmatched id leaves retorno false, giving "Registro
                    // não encontrado".
                    ParceiroConsultoria entidade = parceiro.RegraParceiro.parceiro.listConsultoria.Where(s => s.idParceiroConsultoria == idParceiroConsultoria).FirstOrDefault();
                    retorno = entidade != null;
                    if (retorno)
                    {
                        entidade.excluido = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir", null, null);
                return new Tuple<bool, string>(false, ex.Message);
            }
            return new Tuple<bool, string>(retorno, retorno ? null : strMsgErro);
        }
    }
}
