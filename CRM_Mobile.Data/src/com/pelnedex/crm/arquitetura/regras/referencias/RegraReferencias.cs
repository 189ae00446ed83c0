/*
 * Saves, finds and deletes partner references, together with their optional bank and commercial
 * details. With emMemoria false, it works through three repositories. With emMemoria true, it
 * works on the listReferencia list of the partner held statically in parceiro.RegraParceiro. A
 * reference's bank and commercial parts share its id: on database save they are stamped with
 * Idreferencia, and the find methods query them by that same id. In memory, those parts are
 * reached only as properties of the matching Referencia. Every method catches exceptions, reports
 * them to DCUtils.EnviaInsights and returns a tuple with a success flag and a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using com.pelnedex.crm.domain.referencia;
using com.pelnedex.crm.arquitetura.repository.referencia;
using com.pelnedex.crm.domain.referenciabancaria;
using com.pelnedex.crm.arquitetura.repository.referenciabancaria;
using com.pelnedex.crm.domain.referenciacomercial;
using com.pelnedex.crm.arquitetura.repository.referenciacomercial;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.regras.referencias
{
    public class RegraReferencias
    {
		/// <summary>
		/// One singleton per table: reference, bank detail and commercial detail, used only in
		/// database mode.
		/// </summary>
		static ReferenciaRepository ReferenciasRep = ReferenciaRepository.Instance;
        static ReferenciaBancariaRepository ReferenciaBancariaRep = ReferenciaBancariaRepository.Instance;
        static ReferenciaComercialRepository ReferenciasComercialRep = ReferenciaComercialRepository.Instance;

		/// <summary>
		/// Método para adicionar a Referencia
		/// </summary>
		/// <param name="referencia">Referencia que será adicionada</param>
		/// <param name="emMemoria">Verificar se o mesmo está em memória, caso não esteja faz a ação no banco</param>
		/// <returns>Tuple<bool, string></returns>
		public static Tuple<bool, string> SalvarOuAtualizar(com.pelnedex.crm.domain.referencia.Referencia referencia, Boolean emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    // The reference is saved before its children, so each child copies whatever
                    // Idreferencia holds after this save.
                    ReferenciasRep.Salvar(referencia);
                    if (referencia.referenciabancaria != null)
                    {
                        // The bank detail takes the reference's id as its own key; for example,
                        // reference 42 saves its bank detail with Idreferenciabancaria 42. A null
                        // child is simply not saved.
                        referencia.referenciabancaria.Idreferenciabancaria = referencia.Idreferencia;
                        ReferenciaBancariaRep.Salvar(referencia.referenciabancaria);
                    }

                    if(referencia.referenciacomercial != null)
                    {
                        // Same id sharing for the commercial detail, which is what lets
                        // FindReferenciaComercial look it up by the reference id.
                        referencia.referenciacomercial.Idreferenciacomercial = referencia.Idreferencia;
                        ReferenciasComercialRep.Salvar(referencia.referenciacomercial);
                    }
                }
                else
                {
                    //Novo Registros
                    if (referencia.Idreferencia == 0)
                    {
                        //id banco = id generator
                        referencia.Idreferencia = DralaTra.getInstance().getNextID("REFERENCIA");
                        // novo flags the record as not yet stored. A later save of this same
                        // object has its id set, so it takes the update branch instead.
                        referencia.novo = true;

                        if (parceiro.RegraParceiro.parceiro.listReferencia == null)
                        {   
                            // A null list is created holding this reference as its only item.
                            parceiro.RegraParceiro.parceiro.listReferencia = new List<Referencia>() { referencia };
                        }
                        else
                        {
                            parceiro.RegraParceiro.parceiro.listReferencia.Add(referencia);
                        }
                    }
                    else
                    {
                        //Altera Registros
                        referencia.alterado = true;

                        // Replaces the entry with the same id by the passed instance. Unlike the
                        // consultancy rule, excluido is left as it was. A null list throws here,
                        // and the caller gets (false, message).
                        parceiro.RegraParceiro.parceiro.listReferencia.Remove(parceiro.RegraParceiro.parceiro.listReferencia.Where(s => s.Idreferencia == referencia.Idreferencia).FirstOrDefault());
                        parceiro.RegraParceiro.parceiro.listReferencia.Add(referencia);


                        // Restores id order after the append. ToList builds a new list, so code
                        // still holding the previous list object does not see later changes made
                        // through this property.
                        parceiro.RegraParceiro.parceiro.listReferencia = parceiro.RegraParceiro.parceiro.listReferencia.OrderBy(s => s.Idreferencia).ToList();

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
        /// Método para pesquisar uma referencia
        /// </summary>
        /// <param name="Idreferencia">Código da referencia</param>
        /// <param name="emMemoria">Verificar se o mesmo está em memória, caso não esteja faz a pesquisa no seu banco</param>
        /// <returns>Tuple<Referencia, bool, string></returns>
        public static Tuple<com.pelnedex.crm.domain.referencia.Referencia, bool, string> FindReferencia(long Idreferencia, Boolean emMemoria = false)
        {
            string strMsgErro = "Registro não encontrado";
            Referencia referencia = null;
            try
            {
                if (!emMemoria)
                {
                    // The result depends only on the repository lookup: a null result becomes
                    // (null, false, "Registro não encontrado").
                    referencia = ReferenciasRep.GetPorID(Idreferencia);
                }
                else if (parceiro.RegraParceiro.parceiro.listReferencia != null)
                {
                    referencia = parceiro.RegraParceiro.parceiro.listReferencia.Where(s => s.Idreferencia == Idreferencia).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindReferencia", null, null);
                return new Tuple<com.pelnedex.crm.domain.referencia.Referencia, bool, string>(referencia, false, ex.Message);
            }
            return new Tuple<Referencia, bool, string>(referencia, referencia != null, referencia != null ? null : strMsgErro);
        }

        /// <summary>
        /// Método para pesquisar uma referencia bancaria
        /// </summary>
        /// <param name="Idreferencia">Código da referencia</param>
        /// <param name="emMemoria">Verificar se o mesmo está em memória, caso não esteja faz a pesquisa no seu banco</param>
        /// <returns>Tuple<ReferenciaBancaria, bool, string></returns>
        public static Tuple<ReferenciaBancaria, bool, string> FindReferenciaBancaria(long Idreferencia, bool emMemoria = false)
        {
            string strMsgErro = "Registro não encontrado";
            ReferenciaBancaria referenciaBancaria = null;
            try
            {
                if (!emMemoria)
                {
                    referenciaBancaria = ReferenciaBancariaRep.GetPorID(Idreferencia);
                }
                else if (parceiro.RegraParceiro.parceiro.listReferencia != null)
                {
                    // The null-conditional covers two cases: no reference with that id, or a
                    // reference without bank details. For example, if reference 7 exists but has
                    // no bank detail, the result is (null, false, "Registro não encontrado").
                    referenciaBancaria = parceiro.RegraParceiro.parceiro.listReferencia.Where(s => s.Idreferencia == Idreferencia).FirstOrDefault()?.referenciabancaria;
                }
            }
            catch (Exception ex)
            {
                // This is logged under the FindReferencia label, so insight entries from all three
                // find methods share that message.
                DCUtils.EnviaInsights(ex, "Erro no método FindReferencia", null, null);
                return new Tuple<ReferenciaBancaria, bool, string>(referenciaBancaria, false, ex.Message);
            }
            return new Tuple<ReferenciaBancaria, bool, string>(referenciaBancaria, referenciaBancaria != null, referenciaBancaria != null ? null : strMsgErro);
        }

        /// <summary>
        /// Método para pesquisar uma referencia comercial
        /// </summary>
        /// <param name="Idreferencia">Código da referencia</param>
        /// <param name="emMemoria">Verificar se o mesmo está em memória, caso não esteja faz a pesquisa no seu banco</param>
        /// <returns>Tuple<ReferenciaComercial, bool, string></returns>
        public static Tuple<ReferenciaComercial, bool, string> FindReferenciaComercial(long Idreferencia, bool emMemoria = false)
        {
            string strMsgErro = "Registro não encontrado";
            ReferenciaComercial referenciaComercial = null;
            try
            {
                if (!emMemoria)
                {
                    // Queried by the reference id, matching the id copied onto the commercial
                    // detail when it is saved.
                    referenciaComercial = ReferenciasComercialRep.GetPorID(Idreferencia);
                }
                else if (parceiro.RegraParceiro.parceiro.listReferencia != null)
                {
                    // As with bank details, a missing reference and a reference without commercial
                    // data both give a null result and the not-found message.
                    referenciaComercial = parceiro.RegraParceiro.parceiro.listReferencia.Where(s => s.Idreferencia == Idreferencia).FirstOrDefault()?.referenciacomercial;
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindReferencia", null, null);
                return new Tuple<ReferenciaComercial, bool, string>(referenciaComercial, false, ex.Message);
            }
            return new Tuple<ReferenciaComercial, bool, string>(referenciaComercial, referenciaComercial != null, referenciaComercial != null ? null : strMsgErro);
        }

        /// <summary>
        /// Método para excluir uma Referencia
        /// </summary>
        /// <param name="Idreferencia">Código da Referencia</param>
        /// <param name="emMemoria">Verificar se o mesmo está em memória, caso não esteja faz a pesquisa no seu banco</param>
        /// <returns>Tuple<bool, string></returns>
        public static Tuple<bool, string> Excluir(long Idreferencia, bool emMemoria = false)
        {
            string strMsgErro = "Registro não encontrado";
            bool retorno = false;
            try
            {
                if (!emMemoria)
                {
                    // The outcome is the boolean returned by the reference repository; false
                    // yields the not-found message.
                    retorno = ReferenciasRep.Excluir(Idreferencia);
                }
                else if (parceiro.RegraParceiro.parceiro.listReferencia != null)
                {
                    // In-memory delete only sets excluido on the reference; it stays in the list
                    // along with its bank and commercial objects.
                    Referencia referencia = parceiro.RegraParceiro.parceiro.listReferencia.Where(s => s.Idreferencia == Idreferencia).FirstOrDefault();
                    retorno = referencia != null;
                    if (retorno)
                    {
                        referencia.excluido = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir", null, null);
                return new Tuple<bool, string>(false, ex.Message);
            }
            // A message is returned only on failure, so success always carries null.
            return new Tuple<bool, string>(retorno, retorno ? null : strMsgErro);
        }
    }
}
