/*
 * Saves and deletes a partner's sócios (ParceiroSocio) through ParceiroRepository or, when
 * emMemoria is true, in listSocio of the partner held in RegraParceiro.parceiro. In memory mode,
 * new entries get an ID from DralaTra and novo, edits get alterado, and deletions only set
 * excluido. Both methods catch any exception, pass it to DCUtils.EnviaInsights and return (false,
 * message).
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.parceirosocio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.regras.parceirosocio
{
    public class RegraParceiroSocio
    {
        /// <summary>
        /// Static repository shared by both methods for the database path.
        /// </summary>
        static ParceiroRepository parceiroRep = ParceiroRepository.Instance;
        
        /// <summary>
        /// Salva/Atualiza o sócio.
        /// </summary>
        /// <param name="entidade">Sócio.</param>
        /// <param name="emMemoria"> True para salvar na memória; False para salvar na base.</param>
        /// <returns>(Salvou, FeedBack)</returns>
        public static Tuple<bool, string> SalvarOuAtualizar(ParceiroSocio entidade, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    // Database path: ID 0 inserts and any other ID updates, without checking that
                    // the row exists.
                    if (entidade.idParceiroSocio == 0)
                        parceiroRep.insertParceiroSocio(entidade);
                    else
                        parceiroRep.updateParceiroSocio(entidade);
                }
                else
                {
                    // Memory path requires RegraParceiro.parceiro to be set; a null partner throws
                    // and is returned as failure.
                    if (entidade.idParceiroSocio == 0)
                    {
                        // ID secundário para controle dos registros offline
                        entidade.idParceiroSocio = DralaTra.getInstance().getNextID("PARCEIROSOCIO");
                        entidade.novo = true;

                        if (RegraParceiro.parceiro.listSocio == null)
                            RegraParceiro.parceiro.listSocio = new List<ParceiroSocio>() { entidade };
                        else
                            RegraParceiro.parceiro.listSocio.Add(entidade);
                    }
                    else
                    {
                        // excluido is left as is, so editing a sócio already marked deleted keeps
                        // it deleted.
                        entidade.alterado = true;

                        // Replaces the entry with the same ID; with no match, Remove(null) removes
                        // nothing and the entity is appended. A null listSocio throws here and is
                        // returned as failure.
                        RegraParceiro.parceiro.listSocio.Remove(RegraParceiro.parceiro.listSocio.Where(s => s.idParceiroSocio == entidade.idParceiroSocio).FirstOrDefault());
                        RegraParceiro.parceiro.listSocio.Add(entidade);
                        // Rebuilt in ID order, so the edited entry does not stay at the end.
                        RegraParceiro.parceiro.listSocio = RegraParceiro.parceiro.listSocio.OrderBy(s => s.idParceiroSocio).ToList();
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
        /// Exclui o sócio do parceiro.
        /// </summary>
        /// <param name="idParceiroSocio">Id do sócio.</param>
        /// <param name="emMemoria"> True para excluir na memória; False para excluir na base.</param>
        /// <returns>(Excluiu, FeedBack)</returns>
        public static Tuple<bool, string> Excluir(long idParceiroSocio, bool emMemoria = false)
        {
            string feedback = "Registro não encontrado";
            bool retorno = false;

            try
            {
                if (!emMemoria)
                {
                    // A sócio missing from the database counts as already deleted and returns
                    // success; otherwise success needs at least one deleted row.
                    if (parceiroRep.GetParceiroSocioPorID(idParceiroSocio).Count > 0)
                        retorno = parceiroRep.deleteParceiroSocio(idParceiroSocio) > 0;
                    else
                        retorno = true;
                }
                else
                {
                    if (RegraParceiro.parceiro.listSocio != null)
                    {
                        var socio = RegraParceiro.parceiro.listSocio.Where(s => s.idParceiroSocio == idParceiroSocio).FirstOrDefault();

                        retorno = socio != null;

                        // Soft delete keeps the entry in listSocio, flagged excluido. A null list
                        // or an unknown ID returns the not-found feedback.
                        if (retorno)
                            socio.excluido = true;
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
