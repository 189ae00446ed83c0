/*
 * Shows a lead's timeline in a list and sends each row's edit, remove and third action to the
 * screen or removal call that fits the item's operation type. OnCreateView inflates the layout
 * once and asks the host LeadActivity to prepare its fragments. PreencheLinhaDoTempo reloads the
 * timeline from LeadLinhaDoTempoBO only while LeadController.AtualizarLinhaDoTempo is set, keeps
 * the result in LeadController.ContainerCadastroLead and binds the entries not marked deleted to a
 * new adapter. The three handlers reach the adapter as callbacks, and each confirmed removal calls
 * PreencheLinhaDoTempo again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.lead;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using com.pelnedex.crm.com.pelnedex.crm.activities.lead;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.com.pelnedex.crm.fragments.lead
{
    public class LinhaDoTempoFragment : CRMFragment
    {
        /// <summary>
        /// Kept across OnCreateView calls so the same inflated layout is returned when the
        /// fragment's view is created again.
        /// </summary>
        private View view;
        /// <summary>
        /// The cast throws InvalidCastException if the host stored in newActivity is not a
        /// LeadActivity.
        /// </summary>
        LeadActivity activity => (LeadActivity)this.newActivity;

        /// <summary>
        /// Looked up again on every access, so it needs view to have been inflated by OnCreateView
        /// first.
        /// </summary>
        private ListView ovLV_Listagem => view.FindViewById<ListView>(Resource.Id.ovLV_Listagem);

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                if (view == null)
                {
                    // attachToRoot is false because the fragment system adds the returned view to
                    // the container itself.
                    view = inflater.Inflate(Resource.Layout.oc_acao_crud_timeline, container, false);
                }

                // Runs on every view creation, including when the cached view is reused.
                activity.PreparaFragments();

                return view;
            }
            catch (Exception excecao)
            {
                // On failure the message is shown and null is returned, so the fragment shows no
                // content.
                DCUtils.MostraMensagem("Erro: " + excecao.Message);
                return null;
            }
        }

        public void PreencheLinhaDoTempo()
        {
            try
            {
                // Works as a dirty flag: when false, the list already cached in the container is
                // shown without a query.
                if (LeadController.AtualizarLinhaDoTempo)
                {
                    List<LeadLinhaDoTempo> leadLinhaDoTempos = new LeadLinhaDoTempoBO().GetLeadsLinhaDoTempoPorIdLead(LeadController.ContainerCadastroLead.Lead.IDLead);
                    // Turns the stored entities into ItemDCTimeLineLead rows and replaces the
                    // cached list; the flag is then cleared so later calls reuse this list.
                    LeadController.ContainerCadastroLead.LinhaDoTempo = new LeadLinhaDoTempoBO().AjustaLeadLinhaDoTempoParaItemDCLinhaDoTempoLead(leadLinhaDoTempos);
                    LeadController.AtualizarLinhaDoTempo = false;
                }

                // Soft-deleted rows (Excluido) are filtered out here, and a new adapter is built
                // on each call rather than the old one being refreshed.
                LeadLinhaDoTempoAdapter.LeadLinhaDoTempoAdapterProps leadLinhaDoTempoAdapterProps = new(_activity: activity,
                _leadLinhaDoTempoLead: LeadController.ContainerCadastroLead.LinhaDoTempo.Where(l => !l.Excluido).ToList(),
                _editarAcao: EditarAcao,
                _removerAcao: RemoverAcao,
                _terceiroAcao: TerceiroAcao);

                ovLV_Listagem.Adapter = new LeadLinhaDoTempoAdapter(leadLinhaDoTempoAdapterProps);
            }
            catch (Exception excessao)
            {
                excessao.Message.MostraMensagem(Android.Views.GravityFlags.Center);
            }
        }

        /// <summary>
        /// The checks are independent ifs, and types that match none of them do nothing. The
        /// attachment, note and product screens read the chosen id from LeadController, while
        /// service and agenda get it as intent extras. Notes use IdOrigem where the others use
        /// IdObjeto.
        /// </summary>
        private void EditarAcao(object s1, EventArgs e1, ItemDCTimeLineLead item)
        {
            if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_ANEXO)
            {
                LeadController.AnexoSelecionado = Convert.ToInt64(item.IdObjeto);

                Intent intent = new(activity, typeof(LeadAnexoActivity));

                StartActivityForResult(intent, 0);
            }

            if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_TIMELINE_NOTA)
            {
                LeadController.NotaSelecionada = Convert.ToInt64(item.IdOrigem);

                Intent intent = new(activity, typeof(LeadNotasActivity));

                StartActivityForResult(intent, 0);
            }

            if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_SERVICO_ATENDIMENTO)
            {
                Intent intent = new(activity, typeof(global::com.pelnedex.crm.activities.servicoatendimento.EditarServicoAtendimentoActivity));
                // EmFluxo and IDLead tell the service screen it was opened from the lead flow and
                // which lead it belongs to.
                intent.PutExtra("EmFluxo", true);
                intent.PutExtra("IDLead", item.IDLead.ToString());
                intent.PutExtra("idServicoAtendimento", Convert.ToInt64(item.IdObjeto));
                StartActivityForResult(intent, 0);
            }

            if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_AGENDA)
            {
                // Set before opening the agenda so the next PreencheLinhaDoTempo reloads the
                // timeline from storage.
                LeadController.AtualizarLinhaDoTempo = true;

                Intent intent = new(activity, typeof(global::com.pelnedex.crm.activities.agenda.AgendaActivity));
                intent.PutExtra("idAgenda", item.IdObjeto.ToString());
                StartActivityForResult(intent, 0);
            }

            if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_LEAD_PRODUTO)
            {
                // Cleared here, so the cached timeline is kept when the product screen returns.
                LeadController.AtualizarLinhaDoTempo = false;

                LeadController.ProdutoSelecionado = Convert.ToInt64(item.IdObjeto);

                Intent intent = new(activity, typeof(LeadProdutoActivity));

                StartActivityForResult(intent, 0);
            }
        }

        /// <summary>
        /// Each covered type asks for confirmation first and only deletes and refreshes in the
        /// confirm callback. Agenda rows have no removal branch.
        /// </summary>
        private void RemoverAcao(object s1, EventArgs e1, ItemDCTimeLineLead item)
        {
            if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_ANEXO)
            {
                activity.abreConfirmacao(Resource.String.TituloConfirmaExclusao, Resource.String.MsgConfirmaExclusao, async delegate
                {
                    try
                    {
                        LeadController.RemoverAnexo(Convert.ToInt64(item.IdObjeto));
                        PreencheLinhaDoTempo();
                    }
                    catch (Exception excecao)
                    {
                        throw excecao;
                    }
                }, delegate { }, false);
            }

            if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_TIMELINE_NOTA)
            {
                activity.abreConfirmacao(Resource.String.TituloConfirmaExclusao, Resource.String.MsgConfirmaExclusao, async delegate
                {
                    try
                    {
                        LeadController.RemoverNota(Convert.ToInt64(item.IdOrigem));
                        PreencheLinhaDoTempo();
                    }
                    catch (Exception excecao)
                    {
                        throw excecao;
                    }
                }, delegate { }, false);
            }

            if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_SERVICO_ATENDIMENTO)
            {
                activity.abreConfirmacao(Resource.String.TituloConfirmaExclusao, Resource.String.MsgConfirmaExclusao, async delegate
                {
                    try
                    {
                        RegraServicoAtendimento.Excluir(Convert.ToInt64(item.IdObjeto));
                        // The matching service rows are also taken out of the cached list, because
                        // PreencheLinhaDoTempo does not reload while the dirty flag is false.
                        LeadController.ContainerCadastroLead.LinhaDoTempo.RemoveAll(x => x.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_SERVICO_ATENDIMENTO && x.IdObjeto == item.IdObjeto);

                        PreencheLinhaDoTempo();
                    }
                    catch (Exception excecao)
                    {
                        throw excecao;
                    }
                }, delegate { }, false);
            }

            if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_LEAD_PRODUTO)
            {
                activity.abreConfirmacao(Resource.String.TituloConfirmaExclusao, Resource.String.MsgConfirmaExclusao, async delegate
                {
                    try
                    {
                        LeadController.RemoverProduto(Convert.ToInt64(item.IdObjeto));
                        PreencheLinhaDoTempo();
                    }
                    catch (Exception excecao)
                    {
                        throw excecao;
                    }
                }, delegate { }, false);
            }
        }

        /// <summary>
        /// For attachments it downloads the file, and for service items it opens the report screen
        /// for the current lead.
        /// </summary>
        private void TerceiroAcao(object s1, EventArgs e1, ItemDCTimeLineLead item)
        {
            if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_ANEXO)
            {
                // First throws if the lead's LeadAnexos holds no attachment whose IDLeadAnexo
                // equals the row's IdObjeto.
                LeadController.DownLoadAnexo(LeadController.ContainerCadastroLead.Lead.LeadAnexos.Where(x => x.IDLeadAnexo == Convert.ToInt64(item.IdObjeto)).First());
            }

            if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.TYPE_SERVICO_ATENDIMENTO)
            {
                Intent intent = new(activity, typeof(global::com.pelnedex.crm.activities.relatorio.SOLMERAActivity));
                // The report screen receives the lead id as a string under the key IDLEAD.
                intent.PutExtra("IDLEAD", LeadController.ContainerCadastroLead.Lead.IDLead.ToString());
                StartActivityForResult(intent, 0);
            }
        }
    }
}
