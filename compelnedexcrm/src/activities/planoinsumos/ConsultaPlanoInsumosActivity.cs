/*
 * Lists the plans held on the current attendance record, filtered by six status toggles, and lets
 * the user create a plan, open one for editing or long-press one to build a PDF report. The plan
 * list is loaded from the repository once and cached on the static RegraAtendimento.atendimento.
 * Each later rebuild filters that cached list in memory. Every toggle change and every returning
 * child activity calls preencheListaPlanoInsumos, so the screen always reflects the six current
 * toggle states. Report generation goes through a confirmation dialog whose checkbox decides
 * whether a signature is collected first or the report is built directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.planoinsumos;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.planoinsumos;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.utils;
using Android.Graphics;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.activities.PlanoDeInsumo;
using Android.Content.Res;

namespace com.pelnedex.crm.activities.planoinsumos
{
    /// <summary>
    /// Rotation, keyboard and screen-size changes are declared as handled, so Android does not
    /// recreate the activity and the toggle states and bound list survive them.
    /// </summary>
    [Activity(Label = "ConsultaPlanoInsumosActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaPlanoInsumosActivity : CRMActivity
    {
        /// <summary>
        /// These view properties call FindViewById on every access, so they only work after
        /// SetContentView in OnCreate.
        /// </summary>
        private ToggleButton ovCB_EmAberto => FindViewById<ToggleButton>(Resource.Id.ovCB_EmAberto);
        private ToggleButton ovCB_Pendente => FindViewById<ToggleButton>(Resource.Id.ovCB_Pendente);
        private ToggleButton ovCB_Aprovado => FindViewById<ToggleButton>(Resource.Id.ovCB_Aprovado);
        private ToggleButton ovCB_FaturadoTotal => FindViewById<ToggleButton>(Resource.Id.ovCB_FaturadoTotal);
        private ToggleButton ovCB_Cancelado => FindViewById<ToggleButton>(Resource.Id.ovCB_Cancelado);
        private ToggleButton ovCB_Bloqueado => FindViewById<ToggleButton>(Resource.Id.ovCB_Bloqueado);
        private ListView ovLV_PlanoDeInsumo => FindViewById<ListView>(Resource.Id.ovLV_PlanoDeInsumo);
        /// <summary>
        /// Holds the filtered subset currently bound to the adapter; it is replaced on every
        /// rebuild.
        /// </summary>
        private List<PlanoDeInsumoParceiro> listaPlanoDeInsumoParceiro;
        PlanoDeInsumoParceiroRepository planoDeInsumoParceiroDAO = PlanoDeInsumoParceiroRepository.Instance;
        AssinaturaPlanoDeInsumoParceiroRepository assinaturaPlanoDeInsumoParceiroDAO = AssinaturaPlanoDeInsumoParceiroRepository.Instance;
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        /// <summary>
        /// Evaluated once, when the activity is constructed, from the static attendance at that
        /// moment; it only controls whether the create menu item is visible.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaPlanoInsumosActivity()
            : base(Resource.String.titulo_consulta_plano_de_insumos, string.Empty, true, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When the base class reports the activity is closing, setup stops before the layout
            // is set, so none of the view properties are touched.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ConsultaPlanoInsumos);

            // The first fill uses the toggles' initial checked states from the layout; the
            // handlers are attached afterwards, so this fill does not go through aplicarFiltro.
            preencheListaPlanoInsumos();

            // All six toggles share one handler, which ignores which toggle changed and rebuilds
            // from all six states.
            ovCB_EmAberto.CheckedChange += aplicarFiltro;
            ovCB_Pendente.CheckedChange += aplicarFiltro;
            ovCB_Aprovado.CheckedChange += aplicarFiltro;
            ovCB_FaturadoTotal.CheckedChange += aplicarFiltro;
            ovCB_Cancelado.CheckedChange += aplicarFiltro;
            ovCB_Bloqueado.CheckedChange += aplicarFiltro;

            ovLV_PlanoDeInsumo.ItemClick += ovLV_PlanoDeInsumo_ItemClick;
            ovLV_PlanoDeInsumo.ItemLongClick += ovLV_PlanoDeInsumo_ItemLongClick;
        }

        private void aplicarFiltro(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            preencheListaPlanoInsumos();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.opt_planoinsumo, menu);
            // The create item stays hidden unless retroactive editing of the attendance is
            // permitted.
            menu.FindItem(Resource.Id.optCriarNovoPlanoInsumo).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent newActivity = null;

            switch (item.ItemId)
            {

                case Resource.Id.optCriarNovoPlanoInsumo:

                    // Even with the item visible, the plan rule is checked again; when it refuses,
                    // MostrarMensagens is called instead of opening the editor.
                    if (RegraPlanoDeInsumoParceiro.permiteAdicionarOuEditarPlanoDeInsumo())
                    {
                        newActivity = new Intent(this, typeof(PlanoDeInsumoParceiroActivity));
                        // Request code 0 is not inspected; OnActivityResult refreshes the list for
                        // any code.
                        StartActivityForResult(newActivity, 0);
                    }
                    else
                    {
                        MostrarMensagens();
                    }

                    break;
            }

            // The base handler runs for every item, including the one handled above.
            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_PlanoDeInsumo_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Permission is checked before the tapped row is read, so a refused user never reaches
            // the editor from the list either.
            if (!RegraPlanoDeInsumoParceiro.permiteAdicionarOuEditarPlanoDeInsumo())
            {
                MostrarMensagens();
                return;
            }

            PlanoDeInsumoParceiro plano = ObjectTypeHelper.Cast<PlanoDeInsumoParceiro>(e.Parent.GetItemAtPosition(e.Position));

            // PENDENTE plans first show their status and export message in a popup, and the editor
            // opens only from its OK button; plans in any other status open the editor directly.
            // Both paths pass the plan ID as a string extra.
            if (plano.Situacao == "PENDENTE")
            {
                AbrePopupString(
                GetString(Resource.String.situacao_plano), plano.Situacao, plano.MensagemExportacao,
                (s2, e2) =>
                {

                    var editPlano = new Intent(this, typeof(PlanoDeInsumoParceiroActivity));
                    editPlano.PutExtra("IDPlanoDeInsumoParceiro", plano.IDPlanoDeInsumoParceiro.ToString());
                    DroidUtils.AbreActivity(editPlano);

                });
            }
            else
            {
                var editPlano = new Intent(this, typeof(PlanoDeInsumoParceiroActivity));
                editPlano.PutExtra("IDPlanoDeInsumoParceiro", plano.IDPlanoDeInsumoParceiro.ToString());
                DroidUtils.AbreActivity(editPlano);
                
            }
        }

        private void ovLV_PlanoDeInsumo_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            PlanoDeInsumoParceiro plano = ObjectTypeHelper.Cast<PlanoDeInsumoParceiro>(e.Parent.GetItemAtPosition(e.Position));

            // Cancelled plans cannot produce a report, so the dialog is never shown for them.
            if ("CANCELADO".Equals(plano.Situacao))
            {
                DCUtils.MostraMensagem(string.Empty, "Plano de Insumos " + plano.Situacao + "! Não pode ser gerado o Relatório.");
                return;
            }

            var assinatura = assinaturaPlanoDeInsumoParceiroDAO.GetPorIDPlanoDeInsumoParceiro(plano.IDPlanoDeInsumoParceiro);
            // True when there is no signature record, or its signature bytes are null or an empty
            // array.
            var semAssinatura = assinatura == null || assinatura.Assinatura == null || assinatura.Assinatura.Length == 0;

            EventHandler<DialogClickEventArgs> abreAssinatura = (s, args) =>
            {
                // The checkbox is read from the dialog at click time, which works because the
                // positive-button handler receives the dialog as its sender.
                var ass = ((AlertDialog)s).FindViewById<CheckBox>(Resource.Id.dialog_checkbox);

                // Example: no stored signature and checkbox checked starts signature collection
                // with request code 201. A stored signature with the box checked instead builds
                // the report with exibirAssinatura true, and an unchecked box builds it with
                // false.
                if (semAssinatura && ass.Checked)
                {
                    var coletarAssinatura = new Intent(this, typeof(PlanoDeInsumoColetarAssinaturaActivity));
                    coletarAssinatura.PutExtra("fromConsultaPlanoDeInsumo", true);
                    coletarAssinatura.PutExtra("IDPlanoDeInsumoParceiro", plano.IDPlanoDeInsumoParceiro.ToString());
                    StartActivityForResult(coletarAssinatura, 201);
                }
                else
                {
                    gerarRelatorio(plano, ass.Checked);
                }
            };

            // The dialog cannot be dismissed by back or outside touch and has no cancel button.
            // The No button only closes it. The checkbox label is changed to the collect-signature
            // text only when no signature exists.
            abreConfirmacaoCustom(
                GetString(Resource.String.situacao_plano),
                GetString(Resource.String.gerar_relatorio),
                abreAssinatura,
                null,
                false,
                false,
                semAssinatura
                );
        }

        /// <summary>
        /// Builds a yes/no dialog on Start.currentActivity with a checkbox view inflated from this
        /// activity's LayoutInflater. With no handlers it shows a single close button. Otherwise
        /// the caller's handlers run after the built-in close logic.
        /// </summary>
        public void abreConfirmacaoCustom(string Title, string Mensagem, EventHandler<DialogClickEventArgs> eventoSim, EventHandler<DialogClickEventArgs> eventoNao, bool permitirFechar = false, bool exibirCancelar = false, bool permitirAssinar = false)
        {
            var alertBuilder = new AlertDialog.Builder(Start.currentActivity);
            alertBuilder.SetCancelable(permitirFechar);
            alertBuilder.SetTitle(Title);
            alertBuilder.SetMessage(Mensagem);

            using (View view = LayoutInflater.Inflate(Resource.Layout.dialog_checkbox, null))
            {
                if (permitirAssinar)
                    view.FindViewById<CheckBox>(Resource.Id.dialog_checkbox).Text = GetString(Resource.String.coletar_assinatura);

                alertBuilder.SetView(view);

                // With neither handler supplied, only a close button is shown.
                if (eventoSim == null && eventoNao == null)
                {
                    alertBuilder.SetPositiveButton(Resource.String.Fechar, (sender, args) =>
                    {
                        ((AlertDialog)sender).Dismiss();
                        alertBuilder = null;
                    });
                }
                else
                {
                    if (exibirCancelar)
                    {
                        alertBuilder.SetNeutralButton(Resource.String.Cancelar, (sender, args) =>
                        {
                            ((AlertDialog)sender).Dismiss();
                            alertBuilder = null;
                        });
                    }

                    // Delegate combination runs fecharSim before eventoSim with the same sender.
                    // It disables the opposite button and dismisses first, then the caller's
                    // handler still reads views from the dismissed dialog.
                    EventHandler<DialogClickEventArgs> fecharSim = (sender, args) =>
                    {
                        ((AlertDialog)sender).GetButton((int)DialogButtonType.Negative).Enabled = false;
                        ((AlertDialog)sender).Dismiss();
                        alertBuilder = null;
                    };
                    alertBuilder.SetPositiveButton(Resource.String.Sim, fecharSim + eventoSim);

                    EventHandler<DialogClickEventArgs> fecharNao = (sender, args) =>
                    {
                        ((AlertDialog)sender).GetButton((int)DialogButtonType.Positive).Enabled = false;
                        ((AlertDialog)sender).Dismiss();
                        alertBuilder = null;
                    };
                    // When eventoNao is null, combining leaves just fecharNao, so No only closes
                    // the dialog.
                    alertBuilder.SetNegativeButton(Resource.String.Nao, fecharNao + eventoNao);
                }

                alertBuilder.Create().Show();
            }
        }

        /// <summary>
        /// Reads all six toggles, lazily loads the cached list, then keeps plans whose status
        /// matches any checked toggle and drops those flagged excluido. Example: only Pendente and
        /// Aprovado checked keeps a non-excluded APROVADO plan but drops a CANCELADO one and an
        /// excluded APROVADO one. With every toggle unchecked, the result is empty.
        /// </summary>
        private void preencheListaPlanoInsumos()
        {
            bool emAberto = ovCB_EmAberto.Checked;
            bool pendente = ovCB_Pendente.Checked;
            bool aprovado = ovCB_Aprovado.Checked;
            bool faturadoTotal = ovCB_FaturadoTotal.Checked;
            bool cancelado = ovCB_Cancelado.Checked;
            bool bloqueado = ovCB_Bloqueado.Checked;


            // The repository is queried only while the cached list is null, so later filter
            // changes never hit the database again for the same attendance.
            if (RegraAtendimento.atendimento.listPlanoDeInsumoParceiro == null)
                RegraAtendimento.atendimento.listPlanoDeInsumoParceiro = planoDeInsumoParceiroDAO.getPlanosDeInsumosPorParceiroEData(RegraAtendimento.atendimento.idParceiro);

            listaPlanoDeInsumoParceiro = RegraAtendimento.atendimento.listPlanoDeInsumoParceiro
                                        .Where(x => (emAberto ? x.Situacao == "EM ABERTO" : false)
                                                 || (pendente ? x.Situacao == "PENDENTE" : false)
                                                 || (aprovado ? x.Situacao == "APROVADO" : false)
                                                 || (faturadoTotal ? x.Situacao == "FATURADO TOTAL" : false)
                                                 || (cancelado ? x.Situacao == "CANCELADO" : false)
                                                 || (bloqueado ? x.Situacao == "BLOQUEADO" : false))

                                        .Where(x => !x.excluido).ToList();
            // An empty result shows the placeholder and detaches the adapter, so stale rows do not
            // stay visible.
            if (listaPlanoDeInsumoParceiro != null && listaPlanoDeInsumoParceiro.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_PlanoDeInsumo.Adapter = new PlanoDeInsumoParceiroAdapter(this, listaPlanoDeInsumoParceiro);
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
                ovLV_PlanoDeInsumo.Adapter = null;
            }
        }

        /// <summary>
        /// Any returning activity triggers a refresh from the cached list, whatever the request or
        /// result code, before RegraPlanoDeInsumoParceiro.limparMemoria is called.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            preencheListaPlanoInsumos();

            RegraPlanoDeInsumoParceiro.limparMemoria();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        /// <summary>
        /// Loads the plan data and signature record, then writes a PDF named after the plan ID and
        /// opens it with a viewer intent. Missing plan data stops with a message before any file is
        /// started.
        /// </summary>
        public void gerarRelatorio(PlanoDeInsumoParceiro plano, bool exibirAssinatura)
        {

            string title = Resources.GetString(Resource.String.banner);

            PlanoDeInsumoParceiroRepository.DadosInsumoParceiro dados = planoDeInsumoParceiroDAO.PlanoDeInsumoParceiro_GetDados(plano.IDPlanoDeInsumoParceiro);
            var assinatura = assinaturaPlanoDeInsumoParceiroDAO.GetPorIDPlanoDeInsumoParceiro(plano.IDPlanoDeInsumoParceiro);

            if (dados == null)
            {
                DCUtils.MostraMensagem(string.Empty, "Não foi possível recuperar os dados do PlanoDeInsumo selecionado. Por gentileza, entre em contato com o Administrador do Sistema.");
                return;
            }
           
            // The file name embeds the plan ID, so regenerating the report for the same plan
            // reuses the same name.
            RelatorioPlanoDeInsumo relatorioPlatano = new RelatorioPlanoDeInsumo(this, "PlanoDeInsumo_" + plano.IDPlanoDeInsumoParceiro + ".pdf");
            relatorioPlatano.BeginPDF();

            relatorioPlatano.DataBinding(dados, title.ToUpper());

            // Sections are written in a fixed order: header, partner header, inputs, receipts,
            // invoicing, summary, footer. Each band fetches its own data by plan ID.
            try
            {
                relatorioPlatano.CreateReportHeader();
                relatorioPlatano.CreateParceiroPlanoHeader();
                relatorioPlatano.CreateBandInsumos(planoDeInsumoParceiroDAO.PlanoDeInsumoParceiro_GetDadosInsumos(plano.IDPlanoDeInsumoParceiro));
                relatorioPlatano.CreaterBandRecebimento(planoDeInsumoParceiroDAO.PlanoDeInsumoParceiro_GetDadosRecebimento(plano.IDPlanoDeInsumoParceiro));
                relatorioPlatano.CreaterBandFaturamento(planoDeInsumoParceiroDAO.PlanoDeInsumoParceiro_GetDadosFaturamento(plano.IDPlanoDeInsumoParceiro));
                relatorioPlatano.CreaterBandResumo(planoDeInsumoParceiroDAO.PlanoDeInsumoParceiro_GetDadosResumo(plano.IDPlanoDeInsumoParceiro));
                // The footer receives the checkbox flag and the signature record, which may be
                // null when none was collected.
                relatorioPlatano.CreateFooter(exibirAssinatura, assinatura);
            }
            finally
            {
                // EndPDF runs in finally, so the document is closed even when a section throws;
                // that exception still propagates and the viewer is never started.
                relatorioPlatano.EndPDF();
            }

            try
            {
                // Any failure to start a viewer is caught and reported as a message instead of
                // ending the activity.
                StartActivity(relatorioPlatano.GetIntent());

            }
            catch (Exception)
            {
                DCUtils.MostraMensagem(string.Empty, "No Application Available to View PDF");
            }

        }

        /// <summary>
        /// Static, so it works through Start.currentActivity and marshals onto that activity's UI
        /// thread. The popup cannot be cancelled, so only its OK button, wired directly to
        /// eventoOK, closes it.
        /// </summary>
        public static void AbrePopupString(string titulo, string status, string motivo, EventHandler<DialogClickEventArgs> eventoOK)
        {
            Start.currentActivity.RunOnUiThread(() =>
            {
                var mensagem = new AlertDialog.Builder(Start.currentActivity).Create();
                var inflater = Start.currentActivity.LayoutInflater.Inflate(Resource.Layout.DialogMensagemStatus, null);
                mensagem.SetView(inflater);
                mensagem.SetTitle(titulo);
                mensagem.SetCancelable(false);


                var Status = inflater.FindViewById<EditText>(Resource.Id.txtSituacaoPlano);
                var MotivoStatus = inflater.FindViewById<EditText>(Resource.Id.txtMotivoStatus);

                Status.Text = status;
                MotivoStatus.Text = motivo;

                mensagem.SetButton(Start.currentActivity.GetString(Resource.String.OK), eventoOK);

                mensagem.Show();
            });
        }

    }
}
