/*
 * Runs the filter pickers of the planned-activities listing: each picker opens a popup list, and a
 * small scope object captures the tapped EditText together with the filter state so that its item
 * and clear handlers can write back to both. The filters form a cascade. Choosing or clearing a
 * plan resets month, Parceiro, Cultura, Dor and Atividade, and choosing or clearing a month resets
 * the four below it, while Parceiro, Cultura, Dor and Atividade each touch only their own field.
 * The month picker will not open until a plan is set, and a separate predicate class matches
 * realized activities to the filtered month.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.container.POMarketing;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Refractored.Controls;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RealizarAtividaedsPlanejadas
{
    public partial class RealizarAtividadesPlanejadasListagemActivity : CRMActivity
    {

        private sealed partial class CamposFiltros
        {

            /// <summary>
            /// Opens the plan picker; the selected item is handled by PlanejamentoSelecionado, and
            /// the clear button goes through a scope object built for this call.
            /// </summary>
            public async void AbrirSeletorPlanejamento(
          object sender)
            {
                // A fresh scope per call binds the clear handler to the EditText that was tapped
                // this time.
                SeletorPlanejamentoEscopo escopo = new SeletorPlanejamentoEscopo();
                escopo.escopo = this;
                escopo.sender = sender;
                // Plans in FINALIZADO state are dropped and the rest are sorted by Ano descending,
                // so plans with Ano 5, 3 and 4 are listed as 5, 4, 3; the BO is built with null
                // transaction and controller arguments.
                List<ContainerPOMarketingListagem> list = new POMarketingBO((CRM.DAO.interfaces.ITransactionDB)null, (CRM.DAO.DralaTraController)null).GetListagemPOMarketing().Where(x => x.Situacao != MarketingSituacao.FINALIZADO).OrderByDescending<ContainerPOMarketingListagem, int>(x => x.Ano).ToList<ContainerPOMarketingListagem>();
                // The item handler is created once and cached in planejamentoSelecionadoHandler, so reopening the selector
                // reuses the same delegate. The clear button resets the plan and everything below
                // it.
                estado.activity.abreSeletorPopup<DBNull>(TZ.TXT_PLANEJAMENTO(), (IList)list, (View)escopo.sender, planejamentoSelecionadoHandler ?? (planejamentoSelecionadoHandler = new EventHandler<AdapterView.ItemClickEventArgs>(PlanejamentoSelecionado)), (Func<DBNull>)(() => DBNull.Value), (EventHandler<DialogClickEventArgs>)null, new EventHandler<DialogClickEventArgs>(escopo.LimparPlanejamento), (List<Item>)null, true, false);
            }

            /// <summary>
            /// Opens the month picker, which depends on a plan already being chosen because the
            /// month list is generated from the current filters.
            /// </summary>
            public async void AbrirSeletorMes(
          object sender)
            {
                SeletorMesEscopo escopo = new SeletorMesEscopo();
                escopo.escopo = this;
                escopo.sender = sender;
                // Without IDPOMarketing the user gets a "select a plan" message and no popup
                // opens.
                if (!estado.filtros.IDPOMarketing.HasValue)
                {
                    DroidUtils.MostraMensagem(TZ.TXT_S2_SELECIONE_UM() + " " + TZ.TXT_PLANEJAMENTO() + ".", GravityFlags.Center);
                    return;
                }
                List<EntidadeGenerica> meses = RealizarAtividadesPlanejadasListagemActivity.GeraListaDeMesesParaFiltros(estado.filtros);
                // The month already selected is left out of the list; when Mes is null the lifted
                // comparison against null is true for every entry, so all generated months are
                // offered.
                List<EntidadeGenerica> mesesOferecidos = meses.Where<EntidadeGenerica>(x => (Meses)x.Chave != estado.filtros.Mes).ToList<EntidadeGenerica>();
                estado.activity.abreSeletorPopup<DBNull>(TZ.TXT_MES(), (IList)mesesOferecidos, (View)escopo.sender, new EventHandler<AdapterView.ItemClickEventArgs>(escopo.MesSelecionado), (Func<DBNull>)(() => DBNull.Value), (EventHandler<DialogClickEventArgs>)null, new EventHandler<DialogClickEventArgs>(escopo.LimparMes), (List<Item>)null, true, false);
            }
        }

        /// <summary>
        /// Captures the plan field and the CamposFiltros that owns the other fields, so that
        /// clearing the plan can cascade to them.
        /// </summary>
        private sealed class SeletorPlanejamentoEscopo
        {
            /// <summary>
            /// Expected to be the plan EditText; the handlers cast it without checking.
            /// </summary>
            public object sender;
            public CamposFiltros escopo;

            internal void LimparPlanejamento(
          object s1,
          DialogClickEventArgs e1)
            {
                // Throws InvalidCastException if the popup was opened from a view that is not an
                // EditText.
                EditText editText = (EditText)sender;
                ((TextView)editText).Text = (string)null;
                // Each level clears both its ID and its object so that the two never disagree.
                escopo.estado.filtros.IDPOMarketing = new long?();
                escopo.estado.filtros.POMarketing = (ContainerPOMarketingListagem)null;
                ((TextView)escopo.ovTXT_Mes).Text = (string)null;
                // Month and every level below it depend on the plan, so they are emptied along
                // with it.
                escopo.estado.filtros.Mes = new Meses?();
                ((TextView)escopo.ovTXT_Parceiro).Text = (string)null;
                escopo.estado.filtros.IDParceiro = new long?();
                escopo.estado.filtros.Parceiro = (Parceiro)null;
                ((TextView)escopo.ovTXT_Cultura).Text = (string)null;
                escopo.estado.filtros.IDCultura = new long?();
                escopo.estado.filtros.Cultura = (Cultura)null;
                ((TextView)escopo.ovTXT_Dor).Text = (string)null;
                escopo.estado.filtros.IDDor = new long?();
                escopo.estado.filtros.Dor = (Dor)null;
                ((TextView)escopo.ovTXT_Atividade).Text = (string)null;
                escopo.estado.filtros.IDAtividade = new long?();
                escopo.estado.filtros.Atividade = (Servico)null;
            }
        }

        /// <summary>
        /// Applies a plan chosen from the popup: it records the selection, reloads plans through
        /// the activity and then empties the dependent filters, all behind a progress dialog.
        /// </summary>
        private sealed class AplicacaoPlanejamento
        {
            /// <summary>
            /// Click arguments of the popup; the selected item is read from their parent adapter at
            /// their position.
            /// </summary>
            public Android.Widget.AdapterView.ItemClickEventArgs e1;
            public CamposFiltros campos;

            /// <summary>
            /// Async void, so callers cannot await it; errors inside the try are shown to the user
            /// rather than rethrown.
            /// </summary>
            internal async void Aplicar()
            {
                // The dialog blocks interaction while the awaited search runs.
                TransparentProgressDialog progressDialog = new TransparentProgressDialog(this.campos.estado.activity, 2131165882);
                progressDialog.Show();
                try
                {
                    try
                    {
                        ContainerPOMarketingListagem tzItem = ObjectTypeHelper.Cast<ContainerPOMarketingListagem>(this.e1.Parent.GetItemAtPosition(this.e1.Position));
                        // ID and object are set together before the search so BuscaPlanejamentos
                        // receives the new plan.
                        this.campos.estado.filtros.IDPOMarketing = new long?(tzItem.IDPOMarketing);
                        this.campos.estado.filtros.POMarketing = tzItem;
                        // The field displays the plan's Ano rather than a description.
                        this.campos.ovTXT_Planejamento.Text = tzItem.Ano.ToString();
                        // The search runs before the lower filters are cleared, so it still sees
                        // any month, Parceiro, Cultura, Dor or Atividade set earlier.
                        await this.campos.estado.activity.BuscaPlanejamentos(this.campos.estado.filtros);
                        ((TextView)this.campos.ovTXT_Mes).Text = (string)null;
                        // Reached only when the search succeeds; if it throws, the catch skips
                        // this clearing and the earlier lower-level values stay set.
                        this.campos.estado.filtros.Mes = new Meses?();
                        ((TextView)this.campos.ovTXT_Parceiro).Text = (string)null;
                        this.campos.estado.filtros.IDParceiro = new long?();
                        this.campos.estado.filtros.Parceiro = (Parceiro)null;
                        ((TextView)this.campos.ovTXT_Cultura).Text = (string)null;
                        this.campos.estado.filtros.IDCultura = new long?();
                        this.campos.estado.filtros.Cultura = (Cultura)null;
                        ((TextView)this.campos.ovTXT_Dor).Text = (string)null;
                        this.campos.estado.filtros.IDDor = new long?();
                        this.campos.estado.filtros.Dor = (Dor)null;
                        ((TextView)this.campos.ovTXT_Atividade).Text = (string)null;
                        this.campos.estado.filtros.IDAtividade = new long?();
                        this.campos.estado.filtros.Atividade = (Servico)null;
                    }
                    catch (Exception ex)
                    {
                        // Only the exception message is shown, centered; nothing else is rolled
                        // back, so the plan ID and text assigned above remain.
                        DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                    }
                }
                finally
                {
                    // Runs on success and on failure, so the dialog is never left open.
                    progressDialog.Dismiss();
                }
            }
        }

        /// <summary>
        /// Captures the month EditText and the shared CamposFiltros so that a month change can
        /// clear the levels below it.
        /// </summary>
        private sealed class SeletorMesEscopo
        {
            public object sender;
            public CamposFiltros escopo;

            /// <summary>
            /// Records the chosen month and resets Parceiro, Cultura, Dor and Atividade, but leaves
            /// the plan untouched.
            /// </summary>
            internal async void MesSelecionado(
          object s1,
          AdapterView.ItemClickEventArgs e1)
            {
                EntidadeGenerica tzItem = ObjectTypeHelper.Cast<EntidadeGenerica>(e1.Parent.GetItemAtPosition(e1.Position));
                // Chave holds the Meses value, and ValorString is the label written into the
                // field.
                this.escopo.estado.filtros.Mes = new Meses?((Meses)tzItem.Chave);
                ((TextView)(EditText)this.sender).Text = tzItem.ValorString;
                ((TextView)this.escopo.ovTXT_Parceiro).Text = (string)null;
                // The lower filters are reset because a value chosen for the previous month may
                // not apply to the new one.
                this.escopo.estado.filtros.IDParceiro = new long?();
                this.escopo.estado.filtros.Parceiro = (Parceiro)null;
                ((TextView)this.escopo.ovTXT_Cultura).Text = (string)null;
                this.escopo.estado.filtros.IDCultura = new long?();
                this.escopo.estado.filtros.Cultura = (Cultura)null;
                ((TextView)this.escopo.ovTXT_Dor).Text = (string)null;
                this.escopo.estado.filtros.IDDor = new long?();
                this.escopo.estado.filtros.Dor = (Dor)null;
                ((TextView)this.escopo.ovTXT_Atividade).Text = (string)null;
                this.escopo.estado.filtros.IDAtividade = new long?();
                this.escopo.estado.filtros.Atividade = (Servico)null;
            }

            /// <summary>
            /// Same cascade as a selection, except the month itself becomes null; the plan is kept.
            /// </summary>
            internal void LimparMes(
          object s1,
          DialogClickEventArgs e1)
            {
                EditText editText = (EditText)this.sender;
                ((TextView)editText).Text = (string)null;
                this.escopo.estado.filtros.Mes = new Meses?();
                ((TextView)this.escopo.ovTXT_Parceiro).Text = (string)null;
                this.escopo.estado.filtros.IDParceiro = new long?();
                this.escopo.estado.filtros.Parceiro = (Parceiro)null;
                ((TextView)this.escopo.ovTXT_Cultura).Text = (string)null;
                this.escopo.estado.filtros.IDCultura = new long?();
                this.escopo.estado.filtros.Cultura = (Cultura)null;
                ((TextView)this.escopo.ovTXT_Dor).Text = (string)null;
                this.escopo.estado.filtros.IDDor = new long?();
                this.escopo.estado.filtros.Dor = (Dor)null;
                ((TextView)this.escopo.ovTXT_Atividade).Text = (string)null;
                this.escopo.estado.filtros.IDAtividade = new long?();
                this.escopo.estado.filtros.Atividade = (Servico)null;
            }

            public SeletorMesEscopo() { }
        }

        /// <summary>
        /// Holds EstadoFiltros directly instead of CamposFiltros, so it has no access to other
        /// fields and its handlers never cascade.
        /// </summary>
        private sealed class SeletorParceiroEscopo
        {
            public object sender;
            public EstadoFiltros estado;

            internal async void ParceiroSelecionado(
              object s1,
              AdapterView.ItemClickEventArgs e1)
            {
                Parceiro tzItem = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                // Selecting a Parceiro changes only its own ID, object and text; Cultura, Dor and
                // Atividade keep their values.
                this.estado.filtros.IDParceiro = new long?(tzItem.IDParceiro);
                this.estado.filtros.Parceiro = tzItem;
                ((TextView)(EditText)this.sender).Text = tzItem.nome;
            }

            /// <summary>
            /// Clears only the Parceiro filter and field.
            /// </summary>
            internal void LimparParceiro(
          object s1,
          DialogClickEventArgs e1)
            {
                EditText editText = (EditText)this.sender;
                ((TextView)editText).Text = (string)null;
                this.estado.filtros.IDParceiro = new long?();
                this.estado.filtros.Parceiro = (Parceiro)null;
            }

            public SeletorParceiroEscopo() { }
        }

        /// <summary>
        /// Same pattern as the Parceiro scope, applied to the Cultura filter.
        /// </summary>
        private sealed class SeletorCulturaEscopo
        {
            public object sender;
            public EstadoFiltros estado;

            internal async void CulturaSelecionada(
          object s1,
          AdapterView.ItemClickEventArgs e1)
            {
                // The field shows Descricao, and the filter stores IDCultura.
                Cultura tzItem = ObjectTypeHelper.Cast<Cultura>(e1.Parent.GetItemAtPosition(e1.Position));
                this.estado.filtros.IDCultura = new long?(tzItem.IDCultura);
                this.estado.filtros.Cultura = tzItem;
                ((TextView)(EditText)this.sender).Text = tzItem.Descricao;
            }

            /// <summary>
            /// Clears only the Cultura filter and field.
            /// </summary>
            internal void LimparCultura(
          object s1,
          DialogClickEventArgs e1)
            {
                EditText editText = (EditText)this.sender;
                ((TextView)editText).Text = (string)null;
                this.estado.filtros.IDCultura = new long?();
                this.estado.filtros.Cultura = (Cultura)null;
            }

            public SeletorCulturaEscopo() { }
        }

        /// <summary>
        /// Same pattern applied to the Dor filter.
        /// </summary>
        private sealed class SeletorDorEscopo
        {
            public object sender;
            public EstadoFiltros estado;

            internal async void DorSelecionada(
          object s1,
          AdapterView.ItemClickEventArgs e1)
            {
                Dor tzItem = ObjectTypeHelper.Cast<Dor>(e1.Parent.GetItemAtPosition(e1.Position));
                // The entity's ID property is spelled IdDor, unlike the IDDor filter property it
                // is copied into.
                this.estado.filtros.IDDor = new long?(tzItem.IdDor);
                this.estado.filtros.Dor = tzItem;
                ((TextView)(EditText)this.sender).Text = tzItem.Descricao;
            }

            /// <summary>
            /// Clears only the Dor filter and field.
            /// </summary>
            internal void LimparDor(
          object s1,
          DialogClickEventArgs e1)
            {
                EditText editText = (EditText)this.sender;
                ((TextView)editText).Text = (string)null;
                this.estado.filtros.IDDor = new long?();
                this.estado.filtros.Dor = (Dor)null;
            }

            public SeletorDorEscopo() { }
        }

        /// <summary>
        /// Same pattern applied to the Atividade filter, whose entity type is Servico.
        /// </summary>
        private sealed class SeletorAtividadeEscopo
        {
            public object sender;
            public EstadoFiltros estado;

            internal async void AtividadeSelecionada(
          object s1,
          AdapterView.ItemClickEventArgs e1)
            {
                Servico tzItem = ObjectTypeHelper.Cast<Servico>(e1.Parent.GetItemAtPosition(e1.Position));
                // The Servico id is stored as IDAtividade, and Descricao is shown in the field.
                this.estado.filtros.IDAtividade = new long?(tzItem.idservico);
                this.estado.filtros.Atividade = tzItem;
                ((TextView)(EditText)this.sender).Text = tzItem.Descricao;
            }

            /// <summary>
            /// Clears only the Atividade filter and field.
            /// </summary>
            internal void LimparAtividade(
          object s1,
          DialogClickEventArgs e1)
            {
                EditText editText = (EditText)this.sender;
                ((TextView)editText).Text = (string)null;
                this.estado.filtros.IDAtividade = new long?();
                this.estado.filtros.Atividade = (Servico)null;
            }

            public SeletorAtividadeEscopo() { }
        }


        /// <summary>
        /// Pairs a planned activity with the activity to build a predicate over realized records
        /// for the filtered month.
        /// </summary>
        private sealed class AtividadeRealizadaNoMes
        {
            public POMarketingPlanejamentoDeAtividade item;
            public RealizarAtividadesPlanejadasListagemActivity activity;
            public Func<POMarketingPlanejamentoDeAtividadeRealizada, bool> filtroRealizada;

            /// <summary>
            /// Matches a realized record when its month equals the filter month and its IDAtividade
            /// equals the item's IDAtividadeParaMes; for example, with the filter on month M and
            /// IDAtividadeParaMes 12, only records of month M with IDAtividade 12 match.
            /// </summary>
            internal bool Corresponde(
          POMarketingPlanejamentoDeAtividadeRealizada x)
            {
                // Mes.Value throws InvalidOperationException when no month is selected, so callers
                // need Filtros.Mes set first.
                return x.Mes == this.activity.Filtros.Mes.Value && x.IDAtividade == this.item.IDAtividadeParaMes;
            }

            public AtividadeRealizadaNoMes() { }
        }
    }
}
