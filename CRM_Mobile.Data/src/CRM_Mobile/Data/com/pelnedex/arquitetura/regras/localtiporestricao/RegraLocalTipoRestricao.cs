/*
 * Saves and deletes local restriction-type records through the repository and mirrors each change
 * in the in-memory list held on RegraLocal.local. Both methods return a (success, message) tuple.
 * Exceptions are reported through DCUtils.EnviaInsights and come back as false with the exception
 * message.
 */
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.localtiporestricao;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.local;
using System.Collections.Generic;
using System.Linq;
using System;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.regras.localtiporestricao
{
    public class RegraLocalTipoRestricao
    {
        private static LocalTipoRestricaoRepository localTipoRestricaoDAO = LocalTipoRestricaoRepository.Instance;

        /// <summary>
        /// The repository save runs first. An ID of -1 then marks a new record: it takes the next
        /// "LOCALTIPORESTRICAO" ID, is flagged novo and is appended to the list, which is created
        /// if it is null. Any other ID flags the record alterado and replaces the list entry with
        /// that ID.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(LocalTipoRestricao localTipoRestricao, bool emMemoria = false)
        {
            try
            {
                localTipoRestricaoDAO.Salvar(localTipoRestricao);

                if (localTipoRestricao.IDLocalTipoRestricao == -1)
                {
                    localTipoRestricao.IDLocalTipoRestricao = DralaTra.getInstance().getNextID("LOCALTIPORESTRICAO");
                    localTipoRestricao.novo = true;

                    if (global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao == null)
                    {
                        global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao = new List<LocalTipoRestricao>() { localTipoRestricao };
                    }
                    else
                    {
                        global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao.Add(localTipoRestricao);
                    }
                }
                else
                {
                    localTipoRestricao.alterado = true;

                    // If no entry has this ID, Remove receives null, leaves the list unchanged,
                    // and the record is simply added. A null list throws here and ends in the
                    // catch, returning false.
                    global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao.Remove(global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao.Where(s => s.IDLocalTipoRestricao == localTipoRestricao.IDLocalTipoRestricao).FirstOrDefault());
                    global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao.Add(localTipoRestricao);
                    // Reassigns the list to a new sorted copy. For example, updating ID 3 in [3,7]
                    // gives [7,3] after Add and [3,7] after sorting. Any code holding the old list
                    // reference no longer sees changes.
                    global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao = global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao.OrderBy(s => s.IDLocalTipoRestricao).ToList();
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
        /// Returns (false, "Registro não encontrado") when the list is null, or when the repository
        /// reports failure or the ID is missing from the list.
        /// </summary>
        public static Tuple<bool, string> Excluir(long idLocalTipoRestricao, bool emMemoria = false)
        {
            string erro = "Registro não encontrado";
            bool ret = false;

            try
            {
                if (global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao != null)
                {
                    LocalTipoRestricao local = global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao.Where(s => s.IDLocalTipoRestricao == idLocalTipoRestricao).FirstOrDefault();

                    List<LocalTipoRestricao> lst = global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao.ToList();

                    // The repository delete runs even when the ID was not found in the in-memory
                    // list.
                    ret = localTipoRestricaoDAO.Excluir(idLocalTipoRestricao);

                    // The outcome rests on the flag returned by the repository and on the record
                    // being found in the list.
                    ret = ret && local != null;

                    if (ret)
                    {
                        // The list entry is removed only when both the repository and the lookup
                        // succeeded.
                        global::com.pelnedex.crm.arquitetura.regras.local.RegraLocal.local.listLocalRestricao.Remove(local);
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir", null, null);
                return new Tuple<bool, string>(false, ex.Message);
            }

            return new Tuple<bool, string>(ret, ret ? null : erro);
        }
    }
}
