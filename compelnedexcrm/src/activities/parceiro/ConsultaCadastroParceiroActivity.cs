/*
 * Searches partners through a REST web service by name and CPF or CNPJ, then shows the matches in
 * a paged list. One button switches between a filter panel and a results panel. While the filter
 * is visible, a press validates the input, checks the connection and runs the query; otherwise it
 * brings the filter back. PreencheListParceiros loads the first page through
 * SelecionaRegistrosAsync. When a full page of 50 comes back, it wraps the adapter in
 * InfinitoAdapterAsync, which gets SelecionaRegistrosAsync and parametros for later pages. Each
 * request reads the form fields and tipoPessoa again to build its URL.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.configuracao;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// Declaring rotation and size changes keeps Android from recreating the activity, so the
    /// panels, field values and loaded list stay as they are when the device turns.
    /// </summary>
    [Activity(Label = "ConsultaCadastroParceiroActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConsultaCadastroParceiroActivity : CRMActivity
    {
        /// <summary>
        /// Set by the radio group. 0 selects the CNPJ field, and the number itself is sent as a URL
        /// segment.
        /// </summary>
        private int tipoPessoa = 1; // Pessoa Física
        /// <summary>
        /// Set by SelecionaRegistrosAsync before each request. Index 0 is the start row.
        /// </summary>
        private object[] parametros;

        private ListView ovLV_Parceiros => FindViewById<ListView>(Resource.Id.ovLV_Parceiros);
        private EditText ovTXT_Nome => FindViewById<EditText>(Resource.Id.ovTXT_Nome);
        private TextView ovTV_Nome => FindViewById<TextView>(Resource.Id.ovTV_Nome);
        private EditText ovTXT_Cpf => FindViewById<EditText>(Resource.Id.ovTXT_Cpf);
        private EditText ovTXT_Cnpj => FindViewById<EditText>(Resource.Id.ovTXT_Cnpj);
        private TableRow ovTR_Cnpj => FindViewById<TableRow>(Resource.Id.ovTR_Cnpj);
        private TableRow ovTR_Cpf => FindViewById<TableRow>(Resource.Id.ovTR_Cpf);
        private RadioGroup ovRG_TipoPessoa => FindViewById<RadioGroup>(Resource.Id.ovRG_TipoPessoa);
        private Button ovBT_Consultar => FindViewById<Button>(Resource.Id.ovBT_Consultar);
        private LinearLayout ovLL_Filtro => FindViewById<LinearLayout>(Resource.Id.ovLL_Filtro);
        private LinearLayout ovLL_Resultados => FindViewById<LinearLayout>(Resource.Id.ovLL_Resultados);
        private LinearLayout ovLL_empty => FindViewById<LinearLayout>(Resource.Id.ovLL_empty);
        private TextView ovTXT_empty => FindViewById<TextView>(Resource.Id.ovTXT_empty);

        public ConsultaCadastroParceiroActivity() : base(Resource.String.ttl_parceiros, "", true, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ConsultaCadastroParceiroActivity);

            //trocando o  nome 
            Title = string.Format(GetString(Resource.String.ttl_parceiros), MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor_rural)));
            setCPF(ovTXT_Cpf, "");
            setCNPJ(ovTXT_Cnpj, "");
            ovTV_Nome.Text = string.Format(GetString(Resource.String.NomenclaturaProdutor), MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor_rural)));
            // With EmptyView set, the ListView itself shows ovLL_empty whenever its adapter is
            // null or has no items.
            ovLV_Parceiros.EmptyView = ovLL_empty;
            ovBT_Consultar.Click += ovBT_Consultar_Click;
            // Both document fields share one handler, so the keyboard's Search key runs the same
            // path as the button.
            ovTXT_Cpf.EditorAction += OvTXT_CpfCnpj_EditorAction;
            ovTXT_Cnpj.EditorAction += OvTXT_CpfCnpj_EditorAction;
            ovRG_TipoPessoa.CheckedChange += OvRG_TipoPessoa_CheckedChange;
        }

        private void OvRG_TipoPessoa_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            switch (e.CheckedId)
            {
                case Resource.Id.ovRB_PF:
                    tipoPessoa = 1;
                    ovTR_Cnpj.Visibility = ViewStates.Gone;
                    ovTR_Cpf.Visibility = ViewStates.Visible;
                    // Clears the field being hidden, so a value typed for the other person type
                    // does not come back when the user switches again.
                    ovTXT_Cnpj.Text = null;                  
                    break;
                case Resource.Id.ovRB_PJ:
                    tipoPessoa = 0;
                    ovTR_Cpf.Visibility = ViewStates.Gone;
                    ovTR_Cnpj.Visibility = ViewStates.Visible;
                    ovTXT_Cpf.Text = null;
                    break;
            }
        }

        private void OvTXT_CpfCnpj_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // The event args are passed as null because the click handler never reads them.
            if (e.ActionId == ImeAction.Search)
                ovBT_Consultar_Click(ovBT_Consultar, null);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            // Pegando o menu do XML
            MenuInflater.Inflate(Resource.Menu.menu_procurar_novo, menu);
            // The search option shows only when DroidUtils.VerificaMenuPermissaoView allows
            // DCPermissao.C_ME_PARCEIRO.
            menu.FindItem(Resource.Id.ovM_Busca).SetVisible(DroidUtils.VerificaMenuPermissaoView(DCPermissao.C_ME_PARCEIRO));

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovM_Busca)
            {
                var intentFiltro = new Intent(this, typeof(ConsultaParceiroActivity));
                StartActivityForResult(intentFiltro, 0);
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void ovBT_Consultar_Click(object sender, EventArgs e)
        {
            // The button works as a toggle, and which panel is visible decides what a press does.
            var isFiltro = ovLL_Filtro.Visibility == ViewStates.Visible;

            if (isFiltro)
            {
                var CpfCnpj = tipoPessoa == 0 ? ovTXT_Cnpj.Text?.Trim() : ovTXT_Cpf.Text?.Trim();
                // At least one of name or document must be filled. Only the document field
                // matching tipoPessoa counts, so the hidden field is ignored.
                if (DCExtension.IsNullOrEmpty(ovTXT_Nome.Text) && DCExtension.IsNullOrEmpty(CpfCnpj))
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.msg_preenchimentoFiltro), DCMessagePosition.Top);
                    return;
                }
                // A name that is given needs at least 3 characters after trimming. For example,
                // "Jo  " trims to 2 and is rejected.
                if (!DCExtension.IsNullOrEmpty(ovTXT_Nome.Text) && ovTXT_Nome.Text.Trim().Length < 3)
                {
                    DCUtils.MostraMensagem(string.Empty, string.Format(GetText(Resource.String.msg_tamanhominimonome), string.Format(GetString(Resource.String.NomenclaturaProdutor),
                            MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor_rural))), 3), DCMessagePosition.Top);
                    return;
                }

                // Checked last, so input errors are reported even when there is no connection.
                if (!DroidUtils.IsInternetConnected(this))
                {
                    DroidUtils.MostraMensagem(GetString(Resource.String.msg_NonetworkConnection));
                    return;
                }

                DroidUtils.EscondeTeclado(this);

                // The panels switch before the request, so the results panel shows while the data
                // loads.
                ovLL_Filtro.Visibility = ViewStates.Gone;
                ovLL_Resultados.Visibility = ViewStates.Visible;

                await PreencheListParceiros();

                ovBT_Consultar.Text = GetString(Resource.String.buscar);

                // Fixes the list height to the screen height minus two action bar heights, the
                // button height and DroidUtils.ToPixels(20). For example, a 1920 px screen with a
                // 112 px bar, a 120 px button and 40 for ToPixels gives 1920 − (224 + 120 + 40) =
                // 1536.
                var altura = Application.Context.Resources.DisplayMetrics.HeightPixels - (ActionBar.Height * 2 + ovBT_Consultar.Height + DroidUtils.ToPixels(20));
                ovLV_Parceiros.LayoutParameters.Height = altura;
            }
            else
            {
                // A second press brings the filter back and keeps the current field values.
                ovLL_Filtro.Visibility = ViewStates.Visible;
                ovLL_Resultados.Visibility = ViewStates.Gone;
                ovBT_Consultar.Text = GetString(Resource.String.buscar_filtro);
                DroidUtils.MostraTeclado(this);
            }
        }

        private async Task PreencheListParceiros()
        {
            try
            {
                ovBT_Consultar.Enabled = false;
                // Drops the old adapter and hides the empty panel, so stale results are not shown
                // while the new query runs.
                ovLV_Parceiros.Adapter = null;
                ovLL_empty.Visibility = ViewStates.Gone;

                ovBT_Consultar.Text = GetString(Resource.String.processando);
                SetProgressBarIndeterminateVisibility(true);

                var lista = await SelecionaRegistrosAsync();

                // Null means the configuration was missing or the request failed; a message has
                // already been shown. The adapter then stays null and the empty panel appears
                // below.
                if (lista != null)
                {
                    IListAdapter adapter = new ConsultaCadastroParceiroAdapter(this, lista);

                    // Fewer than 50 rows means the last page. A full page of 50, matching
                    // MaximumRows, gets the endless adapter so it can fetch more.
                    if (lista.Count > 49)
                        adapter = new InfinitoAdapterAsync<Parceiro>(adapter, 50, SelecionaRegistrosAsync, parametros);

                    ovLV_Parceiros.Adapter = adapter;
                }

                // ListView.Count is 0 both for a null adapter and for an empty result.
                if (ovLV_Parceiros.Count == 0)
                {
                    ovTXT_empty.Text = GetString(Resource.String.nenhumregistro);
                    ovLL_empty.Visibility = ViewStates.Visible;
                }

                ovBT_Consultar.Enabled = true;
                ovBT_Consultar.Text = GetString(Resource.String.buscar);
                SetProgressBarIndeterminateVisibility(false);
            }
            catch (Exception ex)
            {
                // Exceptions are reported through DCUtils.EnviaInsights, and the progress
                // indicator and button label are reset.
                SetProgressBarIndeterminateVisibility(false);
                ovBT_Consultar.Text = GetString(Resource.String.buscar);
                DCUtils.EnviaInsights(ex);
            }
        }

        private async Task<List<Parceiro>> SelecionaRegistrosAsync(params object[] param)
        {
            // The first load passes no arguments and starts at row 0. Otherwise the first argument
            // is taken as the start row.
            if (param == null || param.Length == 0)
                parametros = new object[] { 0 };
            else
                parametros = param;

            // Convert.ToInt32 accepts the boxed start row; the page size is fixed at 50.
            return await ConsultaParceiroWebService(Convert.ToInt32(parametros[0]), 50);
        }

        public async Task<List<Parceiro>> ConsultaParceiroWebService(int StartRowIndex, int MaximumRows)
        {
            try
            {
                // The base URL of the web service is read from local configuration.
                var configuracao = ((IConfiguracaoRepository)ConfiguracaoRepository.Instance).GetConfiguracao(DCConfiguracao.URL_WEBSERVICE_CADASTROCLIENTE);

                if (configuracao == null || string.IsNullOrEmpty(configuracao.valor))
                {
                    DroidUtils.MostraMensagem(GetString(Resource.String.msg_AguardandoConfiguracaoWSAPP));
                    return null;
                }

                //aqui eu adiciono o id do grupo empresarial ao webservice
                var CpfCnpj = tipoPessoa == 0 ? ovTXT_Cnpj.Text?.Trim() : ovTXT_Cpf.Text?.Trim();
                // An empty document becomes a single space, so the URL keeps all seven segments.
                // Otherwise it is reduced with RetornaApenasNumeros.
                CpfCnpj = (DCExtension.IsNullOrEmpty(CpfCnpj) ? " " : RetornaApenasNumeros(CpfCnpj));
                // The name gets the same single-space placeholder when blank.
                var nome = (DCExtension.IsNullOrEmpty(ovTXT_Nome.Text.Trim()) ? " " : ovTXT_Nome.Text.Trim());
                // The URL is written back into configuracao.valor as
                // base/tipo/grupo/nome/doc/start/max. For example, a CPF search by name "Maria" in
                // group 7 gives base + "/1/7/Maria/ /0/50".
                configuracao.valor = string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}", configuracao.valor, tipoPessoa, MobileContext.Instance.getIdGrupoEmpresarial(), nome, CpfCnpj, StartRowIndex, MaximumRows);

                //INICIO - WS quando para grupo empresarial, utilizar a mesma senha que utilizado no protocolo antigo.
                var senhaWSGrupoEmprearial = Criptografia.CodificaSenha("SENHA_WS_PLACEHOLDER");
                //FIM - WS quando para grupo empresarial, utilizar a mesma senha que utilizado no protocolo antigo.

                return await DCRestClient.GetData<List<Parceiro>>(configuracao.valor, MobileContext.Instance.getUsuarioLogin(),
                     senhaWSGrupoEmprearial);
            }
            catch (Exception)
            {
                // Any failure, including in the request or its conversion, shows one generic
                // message, and the method returns null.
                DroidUtils.MostraMensagem(GetString(Resource.String.msg_OcorreuProblemaAoBuscarNaWebService));
            }
            return null;
        }
    }
}
