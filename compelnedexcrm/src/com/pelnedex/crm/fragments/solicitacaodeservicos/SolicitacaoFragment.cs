/*
 * Shows one service request loaded by its ID, lets the user edit diagnosis, cause, work done,
 * helper and travel vehicle, and saves it back inside a database transaction. OnCreateView
 * inflates the layout once, wires the vehicle and route handlers, and starts PreencheTelaAsync.
 * That method loads the request, fills the fields and the services list, then runs a callback that
 * prepares form validation and closes the spinner. Saving starts from the options menu: Salvar
 * copies field values into Solicitacao through AssociaValoresCampos, persists it with
 * SSSolicitacaoBO and closes the activity on success. The route row opens Google Maps or Waze at
 * the request location's coordinates.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.execucaodeservicos;
using com.pelnedex.crm.adapters.ExecucaoDeServicos;
using com.pelnedex.crm.com.pelnedex.crm.activities.execucaodeservicos;
using com.pelnedex.crm.com.pelnedex.crm.adapters.ExecucaoDeServicos;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using static com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using Uri = Android.Net.Uri;

namespace com.pelnedex.crm.com.pelnedex.crm.fragments.solicitacaodeservicos
{
    public class SolicitacaoFragment : CRMFragment
    {
        /// <summary>
        /// Inflated once and reused. Every element property below looks up its widget in this view
        /// on each access, so they can only be read after OnCreateView has inflated it.
        /// </summary>
        private View view;
        /// <summary>
        /// Casts the host from the base class, so the fragment must be hosted by
        /// SolicitacaoDeServicosPrincipalActivity or this throws InvalidCastException.
        /// </summary>
        private SolicitacaoDeServicosPrincipalActivity activity { get { return (SolicitacaoDeServicosPrincipalActivity)newActivity; } }
        private bool mudouTipoDocumento { get; set; }
        private string nomenclaturaParceiro { get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Parceiro)); } }

        #region Elementos
        EditText ovTXT_Diagnostico { get { return view.FindViewById<EditText>(Resource.Id.ovTXT_Diagnostico); } }
        EditText ovTXT_Causa { get { return view.FindViewById<EditText>(Resource.Id.ovTXT_Causa); } }
        EditText ovTXT_TrabalhoRealizado { get { return view.FindViewById<EditText>(Resource.Id.ovTXT_TrabalhoRealizado); } }

        TableLayout ovTL_Parent { get { return view.FindViewById<TableLayout>(Resource.Id.ovTL_Parent); } }
        TextView ovTXT_CodigoSolicicao { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_CodigoSolicicao); } }
        TextView ovTXT_DocOrigem { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_DocOrigem); } }
        TextView ovTXT_MaquinaParada { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_MaquinaParada); } }
        TextView ovTXT_Prioridade { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_Prioridade); } }
        TextView ovTXT_Parceiro { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro); } }
        TextView ovTXT_LocalAtendimento { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_LocalAtendimento); } }
        TextView ovTXT_Maquinario { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_Maquinario); } }
        TextView ovTXT_NSerie { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_NSerie); } }
        TextView ovTXT_AnoFabricacao { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_AnoFabricacao); } }
        TextView ovTXT_Potencia { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_Potencia); } }
        TextView ovTXT_DataTermino { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_DataTermino); } }
        TextView ovTXT_DataInicio { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_DataInicio); } }
        TextView ovTXT_TipoSolicitacao { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_TipoSolicitacao); } }
        TextView ovTXT_AjudanteAuxiliar { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_AjudanteAuxiliar); } }
        TextView ovTXT_DescricaoSolicitacao { get { return view.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoSolicitacao); } }

        ListView ovLV_Servicos { get { return view.FindViewById<ListView>(Resource.Id.ovLV_Servicos); } }
        CustomFormEditText ovTXT_VeiculoDeslocamento { get { return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_VeiculoDeslocamento); } }

        LinearLayout ovLL_MaquinaParada { get { return view.FindViewById<LinearLayout>(Resource.Id.ovLL_MaquinaParada); } }
        LinearLayout ovLL_Rota { get { return view.FindViewById<LinearLayout>(Resource.Id.ovLL_Rota); } }
        #endregion

        public IMenu iMenu { get { return SolicitacaoDeServicosPrincipalActivity.iMenu; } }
        public List<ItemForm> formElements { get; set; } = new List<ItemForm>();

        /// <summary>
        /// Set by PreencheTelaAsync and null until that load finishes. The route, list and save
        /// code dereference it, so they depend on the load having completed.
        /// </summary>
        internal SSSolicitacao Solicitacao;

        /// <summary>
        /// Vehicle written on save. It starts as the request's own vehicle, changes on a picker
        /// selection and becomes null in the picker's dialog button handler.
        /// </summary>
        private Veiculo VeiculoSelecionado;

        /// <summary>
        /// Comes from the constructor or, after the fragment is recreated, from the "IDSolicitacao"
        /// argument read in OnCreate.
        /// </summary>
        private long IDSolicitacao;

        /// <summary>
        /// Loaded once, when the fragment object is constructed. OnCreateView replaces a null
        /// result with a default instance.
        /// </summary>
        private ConfiguradorSolicitacaoServico ConfiguradorSolicitacaoServico { get; set; } = new ConfiguradorSolicitacaoServicoBO().GetConfiguradorByGrupoEmpresarial();

        public SolicitacaoFragment() { }

        /// <summary>
        /// The ID goes into the arguments bundle as well as the field. Android recreates fragments
        /// through the parameterless constructor and only the bundle survives, so OnCreate reads
        /// the ID back from it.
        /// </summary>
        public SolicitacaoFragment(long IDSolicitacao)
        {
            this.IDSolicitacao = IDSolicitacao;
            var args = new Bundle();
            args.PutLong("IDSolicitacao", IDSolicitacao);
            this.Arguments = args;
        }

        public async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Handles the parameterless constructor path, where there are no arguments and
            // IDSolicitacao stays 0.
            if (this.Arguments != null && this.Arguments.ContainsKey("IDSolicitacao"))
                this.IDSolicitacao = this.Arguments.GetLong("IDSolicitacao");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            TransparentProgressDialog tpd = new TransparentProgressDialog(activity, Resource.Drawable.spinner);
            // The spinner is shown only when the layout still has to be built. With a cached view
            // nothing loads, so nothing would dismiss it.
            if (view == null) tpd.Show();
            // MaquinaParada is read below, so a missing configuration is replaced with a default
            // object instead of throwing.
            if (ConfiguradorSolicitacaoServico == null)
            {
                ConfiguradorSolicitacaoServico = new ConfiguradorSolicitacaoServico();
            }
            try
            {
                // Later calls, such as returning to this tab, reuse the existing view with the
                // user's edits instead of inflating and reloading.
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.layout_ss_solicitacao, container, false);
                    ovTXT_VeiculoDeslocamento.Click += OvTXT_VeiculoDeslocamento_Click;
                    ovLL_Rota.Click += OvLL_Rota_Click;
                    // When the configuration says to hide the stopped-machine field, its whole row
                    // is removed from the layout.
                    if (ConfiguradorSolicitacaoServico.MaquinaParada == SSSolicitacao_Exibicao.Ocultar)
                    {
                        ovLL_MaquinaParada.Visibility = ViewStates.Gone;
                    }
                    // This callback runs from PreencheTelaAsync's finally block. Validation setup
                    // and dismissing the spinner therefore happen whether loading succeeded or
                    // failed.
                    PreencheTelaAsync((object callBack) =>
                    {
                        formElements = el.ItensMenu(ovTL_Parent, false);
                        // The second argument is true unless the activity's situation is Travado
                        // or Aguardando.
                        fv.PrepareValidation(formElements, activity.Situacao != SSSolicitacao_Situacao.Travado && activity.Situacao != SSSolicitacao_Situacao.Aguardando);
                        tpd.Dismiss();
                    });
                }

                return view;
            }
            catch (Exception ex)
            {
                // Errors while inflating or wiring handlers close the spinner, show the message at
                // the bottom and return no view.
                tpd.Dismiss();
                DCUtils.MostraMensagem((object)("Erro: " + ex.Message), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.DCMessagePosition_Bottom);
                return null;
            }
        }

        private async void OvLL_Rota_Click(object sender, EventArgs e)
        {
            // A request without a location makes the click do nothing.
            var local = Solicitacao.LocalEntidade;
            if (local != null)
            {
                string sCoordenadas = "";
                // Coordinates are used only when both latitude and longitude are non-null,
                // non-empty and not a lone ".".
                if ((local.Latitude != "" && local.Longitude != "" && local.Latitude != "." && local.Longitude != ".") && local.Latitude != null && local.Longitude != null)
                {
                    // Each value is cut to its first 11 characters and the pair is joined as
                    // "lat,long". For example, latitude "-23.550520123456" becomes "-23.5505201".
                    sCoordenadas = (local.Latitude.Length > 11 ? local.Latitude.Substring(0, 11) : local.Latitude) + "," + (local.Longitude.Length > 11 ? local.Longitude.Substring(0, 11) : local.Longitude);
                }
                if (string.IsNullOrEmpty(sCoordenadas))
                {
                    // Missing coordinates show an OK-only dialog and stop.
                    await activity.abreConfirmacaoAsync(Resource.String.ssAbrirMapa, GetString(Resource.String.ssCoordenadasNoEncontradas), false, false, false, true, null, GetString(Resource.String.ok));
                    return;
                }
                try
                {
                    // Offers a choice of map apps. Each option calls AbreIntentMapa with the same
                    // coordinate string and its own enum value.
                    activity.abreSeletorPopupMapsWase(GetString(Resource.String.ssSelecioneAplicativoMapa), async (a, args) => { await AbreIntentMapa(sCoordenadas, CRM.Entidades.enums.MapsWaseEnum.MAPS); }, async (object c, EventArgs args) => { await AbreIntentMapa(sCoordenadas, CRM.Entidades.enums.MapsWaseEnum.WAZE); });
                }
                catch (Exception ex)
                {
                    DroidUtils.MostraMensagem(ex.Message, Android.Views.GravityFlags.Center);
                }
            }
        }

        /// <summary>
        /// Builds the navigation URI for the chosen app and starts an ACTION_VIEW intent with it.
        /// Returns that URI, or null for an enum value other than MAPS or WAZE.
        /// </summary>
        private async Task<Uri> AbreIntentMapa(string sCoordenadas, MapsWaseEnum MapsWaseEnum)
        {
            Uri geoUri = null;

            switch (MapsWaseEnum)
            {
                case MapsWaseEnum.MAPS:
                    geoUri = Uri.Parse("google.navigation:q=" + sCoordenadas);
                    break;
                case MapsWaseEnum.WAZE:
                    geoUri = Uri.Parse("waze://?ll=" + sCoordenadas + "&z=14");
                    break;
            }
            try
            {
                var mapIntent = new Intent(Intent.ActionView, geoUri);
                StartActivity(mapIntent);
            }
            catch (ActivityNotFoundException)
            {
                // StartActivity throws ActivityNotFoundException when no installed app can handle
                // the URI, and the user gets a dialog instead.
                await activity.abreConfirmacaoAsync(Resource.String.ssAbrirMapa, GetString(Resource.String.ssAplicativoEspecificoNaoInstalado), false, false, false, true, null, GetString(Resource.String.ok));
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, Android.Views.GravityFlags.Center);
            }
            return geoUri;
        }

        private async void OvTXT_VeiculoDeslocamento_Click(object sender, EventArgs e)
        {
            // Loads the vehicle list through VeiculoBO and hands it to a popup selector anchored
            // on the tapped field.
            var veiculos = await DroidUtils.EditText<Veiculo>(() => new VeiculoBO().GetListVeiculos(), sender, true);
            activity.abreSeletorPopup(Resource.String.ssVeiculo, veiculos, (View)sender, (object s1, AdapterView.ItemClickEventArgs e1) =>
            {
                // The selected item becomes VeiculoSelecionado and is shown as its model and plate
                // joined by " - ".
                VeiculoSelecionado = ObjectTypeHelper.Cast<Veiculo>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = VeiculoSelecionado.Modelo + " - " + VeiculoSelecionado.Placa;
            }, () => System.DBNull.Value, null, (object s1, DialogClickEventArgs e1) =>
            {
                // The dialog button handler clears the selection; the field's text is left as it
                // was.
                VeiculoSelecionado = null;
            });
        }

        /// <summary>
        /// Loads the request by IDSolicitacao, copies its values into the widgets and fills the
        /// services list. Any exception is shown as a message, and CallBack(true) runs in every
        /// case.
        /// </summary>
        private async void PreencheTelaAsync(Action<object> CallBack)
        {
            try
            {
                // The loaded request is stored in a static property of
                // ControladorTimerExecucaoDeServicos, and the same reference is kept in
                // Solicitacao, so both work on one object.
                ControladorTimerExecucaoDeServicos.SSSolicitacao = await new SSSolicitacaoBO().GetAsync(IDSolicitacao);
                Solicitacao = ControladorTimerExecucaoDeServicos.SSSolicitacao;
                var usuarioCriou = await new UsuarioBO().GetAsync(MobileContext.Instance.getIdUsuario());

                // If the request is missing, every field stays empty and no error is shown.
                if (Solicitacao != null)
                {
                    ovTXT_CodigoSolicicao.Text = Solicitacao.Codigo.ToString();
                    // An empty or null origin document shows "N/D".
                    ovTXT_DocOrigem.Text = string.IsNullOrEmpty(Solicitacao.DocumentoDeOrigem) ? "N/D" : Solicitacao.DocumentoDeOrigem;
                    ovTXT_TipoSolicitacao.Text = Solicitacao.TiposDeSolicitacaoDeServicoEntidade.Descricao;
                    ovTXT_DataInicio.Text = Solicitacao.AgendaDataHoraInicio.ToShortDateString();
                    ovTXT_DataTermino.Text = Solicitacao.AgendaDataHoraFim.ToShortDateString();
                    ovTXT_MaquinaParada.Text = Solicitacao.MaquinaParada.GetEnumDescription().ToUpper();
                    ovTXT_Prioridade.Text = Solicitacao.Prioridade.GetEnumDescription().ToUpper();
                    ovTXT_DescricaoSolicitacao.Text = Solicitacao.DescricaoDaSolicitacao;
                    ovTXT_Parceiro.Text = Solicitacao.ParceiroEntidade.Descricao;
                    ovTXT_LocalAtendimento.Text = Solicitacao.LocalEntidade?.Descricao;
                    // A missing machine yields null through ?., so each machine field falls back
                    // to "N/D". For the year, the whole ToString chain is skipped.
                    ovTXT_NSerie.Text = Solicitacao.MaquinaEntidade?.Chassi ?? "N/D";
                    ovTXT_Potencia.Text = Solicitacao.MaquinaEntidade?.Potencia ?? "N/D";
                    ovTXT_Maquinario.Text = Solicitacao.MaquinaEntidade?.DescricaoProduto ?? "N/D";
                    ovTXT_AnoFabricacao.Text = Solicitacao.MaquinaEntidade?.Ano.ToString() ?? "N/D";
                    ovTXT_VeiculoDeslocamento.Text = Solicitacao.VeiculoEntidade?.ToString();
                    // Seeds the selection with the stored vehicle, so saving without touching the
                    // picker keeps it.
                    VeiculoSelecionado = Solicitacao.VeiculoEntidade;
                    ovTXT_AjudanteAuxiliar.Text = Solicitacao.AjudanteAuxiliar;
                    ovTXT_Diagnostico.Text = Solicitacao.Diagnostico;
                    ovTXT_Causa.Text = Solicitacao.Causa;
                    ovTXT_TrabalhoRealizado.Text = Solicitacao.TrabalhoRealizado;

                    PreencheListViewServicos();
                }
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, Android.Views.GravityFlags.Center);
            }
            finally
            {
                CallBack(true);
            }
        }

        /// <summary>
        /// Binds the request's services to a new adapter and resizes the list to fit them.
        /// </summary>
        internal void PreencheListViewServicos()
        {
            var AdapterServicos = new SSSolicitacaoSSServicoCronometroAdapter(activity, Solicitacao.SSServicoLista);
            // The list changes run on the UI thread via RunOnUiThread.
            activity.RunOnUiThread(delegate
            {
                ViewGroup.LayoutParams paramsi = ovLV_Servicos.LayoutParameters;
                // The height is fixed at 170 pixels per service; for example, 3 services give 510.
                paramsi.Height = (Solicitacao.SSServicoLista.Count * 170);
                ovLV_Servicos.LayoutParameters = paramsi;
                ovLV_Servicos.Adapter = AdapterServicos;
            });
        }

        /// <summary>
        /// Saving disables the menu item first, so further taps on it do nothing. On success it
        /// shows a message and finishes the activity.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_save)
            {
                item.SetEnabled(false);
                Salvar((salvou) =>
                {
                    if (salvou)
                    {
                        DroidUtils.MostraMensagem(GetString(Resource.String.sssalvarregistrosucesso), Android.Views.GravityFlags.Center);
                        activity.Finish();
                    }
                });


            }
            // Other menu items fall through to the base handling, and the save path reaches it
            // too.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Copies the form into Solicitacao, then saves it inside a new database transaction. On
        /// success it commits and calls callBack(true); on any exception it rolls back, shows the
        /// message and calls callBack(false).
        /// </summary>
        private async void Salvar(Action<bool> callBack)
        {
            if (!AssociaValoresCampos())
            {
                callBack(false);
                return;
            }

            var tpd = new TransparentProgressDialog(activity, Resource.Drawable.spinner);
            // using disposes the transaction object after the commit or rollback.
            using (var transactionDB = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
            {
                try
                {
                    transactionDB.BeginTransaction();
                    tpd.Show();
                    await new SSSolicitacaoBO(transactionDB).SalvarAsync(Solicitacao);
                    transactionDB.Commit();
                    callBack(true);
                }
                catch (Exception ex)
                {
                    // Rollback undoes whatever SalvarAsync wrote before it failed.
                    transactionDB.Rollback();
                    DroidUtils.MostraMensagem(ex.Message, Android.Views.GravityFlags.Center);
                    callBack(false);
                }
                finally
                {
                    // The spinner closes on both the success and failure paths.
                    tpd.Dismiss();
                }
            }
        }

        /// <summary>
        /// Copies the editable fields, the chosen vehicle's ID (null when none is chosen) and the
        /// activity's request ID onto Solicitacao. It returns true, so Salvar always proceeds.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            Solicitacao.Diagnostico = ovTXT_Diagnostico.Text;
            Solicitacao.Causa = ovTXT_Causa.Text;
            Solicitacao.TrabalhoRealizado = ovTXT_TrabalhoRealizado.Text;
            Solicitacao.IDVeiculo = VeiculoSelecionado?.idveiculo;
            Solicitacao.AjudanteAuxiliar = ovTXT_AjudanteAuxiliar.Text;
            Solicitacao.IDSSSolicitacao = activity.IDSolicitacao;

            return true;
        }
    }
}
