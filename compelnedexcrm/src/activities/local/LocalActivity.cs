/*
 * Lets the user create or edit one location record (Local) of a partner. OnCreate reads the
 * idLocal and idParceiro extras, wires pickers for state, city, branch, region and reference
 * location, and attaches phone and CEP masks unless configuration turns them off. PreencheDados
 * then either loads the record into the form or defaults the branch for a new one. Whether the
 * region field is shown depends on a configuration flag and on the rule that RegiaoBO returns for
 * the chosen city, which AjustaRegiaoVisibilidade rechecks after each state or city change. Saving
 * goes through SalvarOuAtualizar, which validates, copies the form into the Local and hands it to
 * RegraLocal; AlterouRegistro decides whether a save or a back-press prompt is needed. IniciaGps
 * fills the coordinates from CRM_GPS, polling every five seconds until a fix exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.parceiro;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.contracts.vendedorlocal;
using com.pelnedex.crm.contracts.local;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.contracts.unidadefederativa;
using com.pelnedex.crm.arquitetura.repository.unidadefederativa;
using com.pelnedex.crm.contracts.cidade;
using com.pelnedex.crm.arquitetura.repository.cidade;
using com.pelnedex.crm.domain.unidadefederativa;
using com.pelnedex.crm.arquitetura.repository.vendedorlocal;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.repository.tecnicodoprodutor;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.contracts.tecnicodoprodutor;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.arquitetura.regras.local;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.configuracao;

using CRM.Regras.regras;
using CRM.Entidades.entidades;
using UnidadeFederativa = com.pelnedex.crm.domain.unidadefederativa.UnidadeFederativa;
using Local = com.pelnedex.crm.domain.local.Local;
using Filial = com.pelnedex.crm.domain.filial.Filial;
using Environment = System.Environment;
using Cidade = com.pelnedex.crm.domain.cidade.Cidade;
using com.pelnedex.crm.arquitetura.repository.local;
using TipoParceiro = CRM.Entidades.entidades.Tipoparceiro;

namespace com.pelnedex.crm.activities.local
{
    /// <summary>
    /// Because orientation and screen-size changes are declared as handled here, Android does not
    /// recreate the activity on rotation, so the loaded record, picker selections and the GPS timer
    /// survive it.
    /// </summary>
    [Activity(Label = "LocalActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class LocalActivity : CRMActivity
    {
        public LocalActivity() : base(Resource.String.local, "Local", false, false) { }
        ILocalRepository localRep = LocalRepository.Instance;
        IVendedorLocalRepository vendedorLocalRep = VendedorLocalRepository.Instance;
        IUnidadeFederativaRepository unidadeFederativaRepo = UnidadeFederativaRepository.Instance;
        ICidadeRepository cidadeRepo = CidadeRepository.Instance;
        ITecnicoDoProdutorRepository tecnicoDoProdutorRep = TecnicoDoProdutorRepository.Instance;

        /// <summary>
        /// Stays 0 unless the idParceiro extra is present; SalvarOuAtualizar writes it into every
        /// saved Local.
        /// </summary>
        private long idParceiro = 0;
        /// <summary>
        /// A null id means a new record; PreencheDados branches on it.
        /// </summary>
        long? idLocal = null;
        /// <summary>
        /// Null until an existing record loads successfully or the first save creates one;
        /// OnBackPressed only prompts when this is non-null.
        /// </summary>
        Local local = null;

        /// <summary>
        /// Current picker selections. cidade drives every region lookup, and the state and city are
        /// saved as ids only when both are set.
        /// </summary>
        Cidade cidade = null;
        Filial filial = null;
        Regiao regiao = null;
        Local LocalReferencia = null;
        /// <summary>
        /// Set when the user confirms the coordinate update; OnCreate starts the GPS only if it is
        /// true at that point.
        /// </summary>
        bool atualizarCoordenadas = false;
        /// <summary>
        /// When true, SalvarOuAtualizar refuses to save without both latitude and longitude.
        /// </summary>
        bool coletaPontoObrigatorio = false;
        /// <summary>
        /// Altitude has no form field, so it is held here, coming either from the loaded record or
        /// from the last GPS fix.
        /// </summary>
        string altitude = null;
        private bool DesabilitaMaskaraTelefone { get; set; }
        private bool DesabilitaMaskaraCep { get; set; }
        UnidadeFederativa unidadeFederativa = null;
        /// <summary>
        /// Stays false until PreencheDados has finished, so the mask handlers do not reformat
        /// values while they are being loaded.
        /// </summary>
        bool dadosCarregados = false;
        /// <summary>
        /// Keeps the GPS-disabled warning to one per coordinate request; AtualizarCoordenadas
        /// resets it.
        /// </summary>
        bool abriuAvisoGps = false;
        /// <summary>
        /// Created once and reused; timerGpsInit records whether it is currently running so
        /// IniciaGps never starts it twice.
        /// </summary>
        System.Timers.Timer timerGps = null;
        bool timerGpsInit = false;
        /// <summary>
        /// Region rule passed to RegraLocal on save. AjustaRegiaoVisibilidade overwrites it: with
        /// the rule value when the region field is shown, otherwise 1 for the simple rule and 3 for
        /// anything else.
        /// </summary>
        private int regraConsultaRegioes = 3;

        /// <summary>
        /// Each of these properties calls FindViewById on every access instead of caching the view,
        /// and they only resolve after SetContentView in OnCreate.
        /// </summary>
        private CustomFormEditText ovTXT_Descricao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Descricao);
        private CustomFormEditText ovTXT_Fone => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Fone);
        private ImageButton ovIB_Fone => FindViewById<ImageButton>(Resource.Id.ovIB_Fone);
        private CustomFormEditText ovTXT_Endereco => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Endereco);
        private CustomFormEditText ovTXT_Estado => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Estado);
        private CustomFormEditText ovTXT_Cidade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cidade);
        private CustomFormEditText ovTXT_Bairro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Bairro);
        private CustomFormEditText ovTXT_Email => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Email);
        private CustomFormEditText ovTXT_InscricaoEstadual => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_InscricaoEstadual);
        private CustomFormEditText ovTXT_Cep => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cep);
        private CustomFormEditText ovTXT_Filial => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Filial);
        private CustomFormEditText ovTXT_LocalReferencia => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_LocalReferencia);
        private TextView ovLBL_Filial => FindViewById<TextView>(Resource.Id.ovLBL_Filial);
        private CustomFormEditText ovTXT_Latitude => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Latitude);
        private CustomFormEditText ovTXT_Longitude => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Longitude);
        private TableRow ovStatusGPS => FindViewById<TableRow>(Resource.Id.ovStatusGPS);
        private TextView ovTXT_StatusGPS => FindViewById<TextView>(Resource.Id.ovTXT_StatusGPS);
        private ImageView ovIV_StatusGPS_ic => FindViewById<ImageView>(Resource.Id.ovIV_StatusGPS_ic);
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private ProgressBar ovTR_LatitudeLongitude => FindViewById<ProgressBar>(Resource.Id.ovTR_LatitudeLongitude);
        private ProgressBar ovPB_Latitude => FindViewById<ProgressBar>(Resource.Id.ovPB_Latitude);
        private ProgressBar ovPB_Longitude => FindViewById<ProgressBar>(Resource.Id.ovPB_Longitude);
        private CheckBox ovCB_Bloqueado => FindViewById<CheckBox>(Resource.Id.ovCB_Bloqueado);
        private CheckBox ovCB_FaturamentoEntrega => FindViewById<CheckBox>(Resource.Id.ovCB_FaturamentoEntrega);
        private CheckBox ovCB_Cobranca => FindViewById<CheckBox>(Resource.Id.ovCB_Cobranca);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao);
        private TextView ovLBL_Regiao => FindViewById<TextView>(Resource.Id.ovLBL_Regiao);
        private CustomFormEditText ovTXT_Regiao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Regiao);
        private LinearLayout ovLL_Regiao => FindViewById<LinearLayout>(Resource.Id.ovLL_Regiao);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // If FechandoActivity reports true, none of the layout, handlers or data loading below
            // is set up.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.acLocal);

            // Convert.ToInt64 throws on a non-numeric extra, so callers must pass the id as a
            // decimal string.
            if (!Intent.GetStringExtra("idLocal").IsNullOrEmpty())
                idLocal = Convert.ToInt64(Intent.GetStringExtra("idLocal"));

            if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            // Any non-empty value of this extra opens the confirmation dialog. The flag itself
            // only changes when the user confirms.
            if (!Intent.GetStringExtra("atualizarCoordenadas").IsNullOrEmpty())
                AtualizarCoordenadas();

            // The label text can carry a placeholder, which is replaced with the configured name
            // for a branch, falling back to the filial string resource.
            if (ovLBL_Filial.Text.Contains("{{NOMENCLATURA_FILIAL}}"))
            {
                ovLBL_Filial.Text = ovLBL_Filial.Text.Replace("{{NOMENCLATURA_FILIAL}}", MobileContext.Instance.getNomenclaturaFilial(this.Resources.GetString(Resource.String.filial)));
            }

            DesabilitaMaskaraTelefone = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.DESABILITAR_MASCARA_TELEFONE, "1");
            DesabilitaMaskaraCep = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.DESABILITAR_MASCARA_CEP, "1");

            #region Eventos

            ovTXT_Estado.Click += ovTXT_Estado_Click;
            ovTXT_Cidade.Click += ovTXT_Cidade_Click;
            ovTXT_Filial.Click += ovTXT_Filial_Click;
            ovTXT_Regiao.Click += ovTXT_Regiao_Click;

            ovTXT_LocalReferencia.Click += ovTXT_LocalReferencia_Click;

            // The masks are attached only when not disabled. With the CEP mask off, the field also
            // switches to plain text input so unformatted values can be typed.
            if (!DesabilitaMaskaraTelefone)
                ovTXT_Fone.AfterTextChanged += ovTXT_Fone_AfterTextChanged;

            if (!DesabilitaMaskaraCep)
                ovTXT_Cep.AfterTextChanged += ovTXT_Cep_AfterTextChanged;
            else
                ovTXT_Cep.InputType = InputTypes.ClassText;


            ovIB_Fone.SetOnClickListener(new IntentClickListener(this, TipoIntent.TELEFONE, ovTXT_Fone));
            #endregion

            // Isso trata a obrigatoriedade de cidade e estado no local conforme parametro do ERP
            try
            {
                // The parameter is read for the current branch. Any failure is swallowed, leaving
                // city and state with whatever requirement the layout defines.
                string obrigatorioCidadeLocal = DataUtils.GetParameterValue("CIDADELOCAL_OBRIGATORIO", CRM.DAO.Contexto.Instance.IDFilial);
                if (obrigatorioCidadeLocal != null && obrigatorioCidadeLocal.Equals("1"))
                {
                    ovTXT_Cidade.attr_isRequired = true;
                    ovTXT_Estado.attr_isRequired = true;
                }
            }
            catch { }

            // PreencheDados is async void, so it hands control back to OnCreate at its first
            // incomplete await. For an existing record, the steps below may run before the fields
            // are filled.
            PreencheDados();

            try
            {
                // A missing parameter or an exception leaves the coordinate requirement off.
                coletaPontoObrigatorio = "1".Equals(DataUtils.GetParameterValue("COLETA_PONTO_LOCAL_OBRIGATORIO", CRM.DAO.Contexto.Instance.IDFilial));
            }
            catch { }

            if (atualizarCoordenadas)
            {
                IniciaGps();
            }

            // Validation covers every form element collected under ovTL_Parent and takes the
            // partner's edit lock into account. SalvarOuAtualizar later validates this same list.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, RegraParceiro.parceiro.bloquearEdicao);

            // Sets the initial region visibility; with no city chosen yet, the region rule is
            // looked up with a null city id.
            AjustaCamposDeAcordoComConfigLocal();
        }

        /// <summary>
        /// Sets the Enabled state of each field from the partner lock settings, which are loaded
        /// lazily into the static ParceiroActivity.ConfiguracoesBloqueio when that is null or
        /// empty. PossuiChaveERP tells BloquearCampos whether the record carries an ERP key. Estado
        /// and Cidade share one key, as do Latitude and Longitude. The Bloqueado checkbox and the
        /// region field are not touched here.
        /// </summary>
        private void ConfiguracoesParceiro(bool PossuiChaveERP)
        {
            if(ParceiroActivity.ConfiguracoesBloqueio == null || ParceiroActivity.ConfiguracoesBloqueio.Count == 0)
            {
                ParceiroActivity.ConfiguracoesBloqueio = RegraParceiro.GetConfiguracoesBloqueio();
            }

            ovTXT_Descricao.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALDESCRICAO", PossuiChaveERP);
            ovTXT_Estado.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALCIDADE", PossuiChaveERP);
            ovTXT_Cidade.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALCIDADE", PossuiChaveERP);
            ovTXT_Endereco.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALENDERECO", PossuiChaveERP);
            ovTXT_Bairro.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALBAIRRO", PossuiChaveERP);
            ovTXT_Cep.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALCEP", PossuiChaveERP);
            ovTXT_Email.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALEMAIL", PossuiChaveERP);
            ovTXT_Fone.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALTELEFONE", PossuiChaveERP);
            ovTXT_Latitude.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALLATITUDELONGITUDE", PossuiChaveERP);
            ovTXT_Longitude.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALLATITUDELONGITUDE", PossuiChaveERP);
            ovTXT_InscricaoEstadual.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALESTADUAL", PossuiChaveERP);
            ovTXT_Filial.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALFILIAL", PossuiChaveERP);
            ovTXT_LocalReferencia.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALLOCALREFERENCIA", PossuiChaveERP);
            ovCB_FaturamentoEntrega.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALFATURAMENTOENTREGA", PossuiChaveERP);
            ovCB_Cobranca.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALCOBRANCA", PossuiChaveERP);
            ovTXT_Observacao.Enabled = ParceiroActivity.BloquearCampos("PARCEIRO_EDICAOLOCALOBSERVACAO", PossuiChaveERP);

        }

        private void ovTXT_Filial_Click(object sender, EventArgs e)
        {
           
            // Only the branches linked to the logged-in user are offered. The item callback stores
            // the chosen Filial, and the last callback clears the selection and the text.
            var listFiliais = UsuarioRepository.Instance.findFiliaisDoUsuario(CRM.DAO.Contexto.Instance.IDUsuario);
            abreSeletorPopup<DBNull>(Resource.String.filial, listFiliais, (View)sender, (obj2, e1) =>
            {

                Java.Lang.Object obj = e1.Parent.GetItemAtPosition(e1.Position);
                filial = ObjectTypeHelper.Cast<Filial>(obj);
                ovTXT_Filial.Text = filial.descricaoLocal;
            } , () => DBNull.Value, null, (dlg, args) =>
            {

                filial = null;
                ovTXT_Filial.Text = null;
            });

        }
        /// <summary>
        /// Regions are fetched for the current city, or for a null id when no city is chosen. If
        /// the list is null or empty the picker does not open and nothing changes. The rule in
        /// Tupla.Item2 is not used here; AjustaRegiaoVisibilidade handles it.
        /// </summary>
        private async void ovTXT_Regiao_Click(object sender, EventArgs e)
        {
            var regiaoBO = new RegiaoBO();
            var Tupla = await regiaoBO.GetRegioesAsync(cidade?.idCidade); 

            var listRegioes = Tupla.Item1;
            if (listRegioes?.Count > 0)
            {
                abreSeletorPopup<DBNull>(Resource.String.regiao, listRegioes, (View)sender, (obj2, e1) =>
                {

                    Java.Lang.Object obj = e1.Parent.GetItemAtPosition(e1.Position);
                    regiao = ObjectTypeHelper.Cast<Regiao>(obj);
                    ovTXT_Regiao.Text = regiao.Nome;
                }, () => DBNull.Value, null, (dlg, args) =>
                {

                    regiao = null;
                    ovTXT_Regiao.Text = null;
                });
            }
        }
        /// <summary>
        /// Offers every reference location from the repository. Picking one stores the Local, and
        /// clearing sets both the selection and the text to null.
        /// </summary>
        private void ovTXT_LocalReferencia_Click(object sender, EventArgs e)
        {

            var listLocais = localRep.findLocaisReferencia();
            abreSeletorPopup<DBNull>(Resource.String.filial, listLocais , (View)sender, (obj2, e1) =>
            {

                Java.Lang.Object obj = e1.Parent.GetItemAtPosition(e1.Position);
                LocalReferencia = ObjectTypeHelper.Cast<Local>(obj);
                ovTXT_LocalReferencia.Text = LocalReferencia.descricao;
            }, () => DBNull.Value, null, (dlg, args) =>
            {

                LocalReferencia = null;
                ovTXT_LocalReferencia.Text = null;
            });
        }

        void ovTXT_Cep_AfterTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            // MascaraCep reformats the field in place; the dadosCarregados check keeps it off
            // until loading ends.
            if (dadosCarregados)
                new MascaraUtils().MascaraCep((EditText)sender);
        }

        void ovTXT_Fone_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            if (dadosCarregados)
                new MascaraUtils().MascaraTelefone((EditText)sender);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.MenuLocal, menu);

            // Save and coordinate update are hidden when the partner is locked for editing, while
            // the duplicate check stays available.
            menu.FindItem(Resource.Id.MenuLocal_Salvar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            menu.FindItem(Resource.Id.MenuLocal_Atualizar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            menu.FindItem(Resource.Id.MenuLocal_ValidarDuplicidade).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.MenuLocal_Salvar:
                    // The activity finishes only after a successful save. A failed validation or
                    // save keeps the form open with its data.
                    if (SalvarOuAtualizar())
                    {
                        DCUtils.MostraMensagem(string.Empty, this.GetString(Resource.String.registrosalvo));

                        this.Finish();
                    }

                    break;

                case Resource.Id.MenuLocal_Atualizar:
                    AtualizarCoordenadas();
                    break;

                case Resource.Id.MenuLocal_ValidarDuplicidade:
                    // The record is saved first, or left as is when unchanged. Whenever
                    // SalvarOuAtualizar returns true, local is non-null, so its id can be passed
                    // to the duplicate check as a string.
                    if (SalvarOuAtualizar())
                    {
                        Intent intentDuplicidade = new Intent(this, typeof(ConsultaRestricaoLocalParceiroActivity));
                        intentDuplicidade.PutExtra("idLocal", local.idLocal.ToString());
                        DroidUtils.AbreActivity(intentDuplicidade);
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void AtualizarCoordenadas()
        {
            // Only on confirmation does this arm the coordinate update. Resetting abriuAvisoGps
            // lets the GPS-disabled warning appear again for this new request.
            abreConfirmacao(Resource.String.atencao, GetString(Resource.String.local_atualiza_coordenadas), (s, a) =>
            {
                atualizarCoordenadas = true;

                abriuAvisoGps = false;
                IniciaGps();
            });
        }

        void ovTXT_Estado_Click(object sender, EventArgs e)
        {
            // Every state is offered. Picking one clears the city, because cities are chosen per
            // state, and then rechecks region visibility, which now runs with a null city.
            var listUnidade = unidadeFederativaRepo.findUnidadeFederativa().ToList<UnidadeFederativa>();
            abreSeletorPopup<DBNull>(Resource.String.unidadefederativa, listUnidade, (View)sender, (obj2, e1) =>
            {
                
                Java.Lang.Object obj = e1.Parent.GetItemAtPosition(e1.Position);
                unidadeFederativa = ObjectTypeHelper.Cast<UnidadeFederativa>(obj);
                ovTXT_Estado.Text = unidadeFederativa.sigla;
                ovTXT_Cidade.Text = null;
                cidade = null;

                var configProps = GetConfiguracoesCamposLocal();
                AjustaRegiaoVisibilidade(ovLBL_Regiao, ovTXT_Regiao, ovLL_Regiao, configProps["PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS"]);

            }, () => DBNull.Value, null, (dlg, args) =>
           {
               // Clearing the state also clears the city, for the same reason.
               unidadeFederativa = null;
               ovTXT_Estado.Text = null;
               ovTXT_Cidade.Text = null;
               cidade = null;

               var configProps = GetConfiguracoesCamposLocal();
               AjustaRegiaoVisibilidade(ovLBL_Regiao, ovTXT_Regiao, ovLL_Regiao, configProps["PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS"]);
           });
        }

        void ovTXT_Cidade_Click(object sender, EventArgs e)
        {
            // A state is required first, because cities are listed per state id; otherwise a
            // message is shown and focus moves to the state field.
            if (unidadeFederativa != null)
            {
                List<Cidade> cidadeList;
                cidadeList = cidadeRepo.GetPorUF(unidadeFederativa.idUnidadeFederativa);
                abreSeletorPopup<DBNull>(Resource.String.localidade, cidadeList, (View)sender, (obj2, e1) =>
                {
                    Java.Lang.Object obj = e1.Parent.GetItemAtPosition(e1.Position);
                    cidade = ObjectTypeHelper.Cast<Cidade>(obj);
                    ovTXT_Cidade.Text = cidade.descricao;

                    var configProps = GetConfiguracoesCamposLocal();
                    AjustaRegiaoVisibilidade(ovLBL_Regiao, ovTXT_Regiao, ovLL_Regiao, configProps["PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS"]);

                }, () => DBNull.Value, null, (dlg, args) =>
                {
                    // Clearing the city also clears the state, setting its text to an empty string
                    // rather than null. Both pickers must then be used again.
                    cidade = null;
                    ovTXT_Cidade.Text = null;
                    unidadeFederativa = null;
                    ovTXT_Estado.Text = "";

                    var configProps = GetConfiguracoesCamposLocal();
                    AjustaRegiaoVisibilidade(ovLBL_Regiao, ovTXT_Regiao, ovLL_Regiao, configProps["PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS"]);
                });
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, this.GetString(Resource.String.msgSelecionarLocalidadeAntesDaRegiao) + ": " + this.GetString(Resource.String.unidadefederativa));
                ovTXT_Estado.RequestFocus();
            }
        }

        async void PreencheDados()
        {
            // The observation length limit depends on the partner's types. The types are loaded
            // into RegraParceiro.parceiro.listTipoParceiro if still null, and the first type that
            // requires an observation stops the search and raises the limit from 1000 to 256000
            // characters.
            bool imprimirObservacao = false;
            if (RegraParceiro.parceiro.listTipoParceiro == null)
            {
                RegraParceiro.parceiro.listTipoParceiro = CRM_Mobile.Data.com.pelnedex.arquitetura.repository.tipoparceiro.TipoParceiroRepository.Instance.GetParceiroTipoParceiro(idParceiro);
            }

            if (RegraParceiro.parceiro.listTipoParceiro != null)
            {
                foreach (var item in RegraParceiro.parceiro.listTipoParceiro)
                {
                    TipoParceiro tp = new TipoParceiroBO().Get(item.IDTipoParceiro);
                    if (tp.ObrigatorioInformarObservacaoNoLocal)
                    {
                        imprimirObservacao = true;
                        break;
                    }
                }
            }

            if (imprimirObservacao)
            {
                ovTXT_Observacao.attr_maxLength = 256000;
            }
            else
            {
                ovTXT_Observacao.attr_maxLength = 1000;
            }
            // The limit is enforced as an Android length filter and then committed to the custom
            // field.
            ovTXT_Observacao.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(ovTXT_Observacao.attr_maxLength) });
            ovTXT_Observacao.Commit();

            if (idLocal != null)
            {

                await DroidUtils.ExecuteTask(() => RunOnUiThread(() =>
                {
                    // FindLocal returns the record, a success flag and a message. The message is
                    // shown either way, and on failure the method returns with local still null.
                    var process = RegraLocal.FindLocal((long)idLocal, true);
             
                    DCUtils.MostraMensagem(string.Empty, process.Item3);

                    if (!process.Item2)
                        return;

                    this.local = process.Item1;

                    // The city description is copied onto local.cidadeDescricao so that
                    // AlterouRegistro compares the city text against what the picker shows.
                    if (local.idUnidadeFederativa != null)
                    {
                       
                        cidade = cidadeRepo.GetPorID((long)local.idCidade);
                        unidadeFederativa = unidadeFederativaRepo.findUnidadeFederativa((decimal)local.idUnidadeFederativa);
                        local.cidadeDescricao = cidade.descricao;
                        ovTXT_Cidade.Text = cidade.descricao;
                        ovTXT_Estado.Text = unidadeFederativa.sigla;
                    }
                    // Flags are stored as decimals, with 1 for true. For example, bloqueado 1
                    // checks the box, while 0 or null leaves it unchecked.
                    ovCB_Bloqueado.Checked = this.local.bloqueado == Convert.ToDecimal(true);
                    ovTXT_Descricao.Text = this.local.DescricaoLocal;
                    ovTXT_Observacao.Text = this.local.observacao;
                    ovTXT_Fone.Text = this.local.telefone;
                    ovTXT_Endereco.Text = this.local.endereco;
                    ovTXT_Bairro.Text = this.local.bairro;
                    ovTXT_Email.Text = this.local.email;
                    ovTXT_InscricaoEstadual.Text = this.local.inscricaoEstadual;
                    ovTXT_Cep.Text = this.local.cep;
                    ovTXT_Latitude.Text = this.local.latitude;
                    ovTXT_Longitude.Text = this.local.longitude;
                    ovCB_FaturamentoEntrega.Checked = this.local.faturamentoEntrega != null && this.local.faturamentoEntrega == Convert.ToDecimal(true);
                    ovCB_Cobranca.Checked = this.local.cobranca != null && this.local.cobranca == Convert.ToDecimal(true);
                    altitude = this.local.altitude;
                    
                    // A null or zero branch id means no branch. Otherwise the branch is looked up
                    // among the user's branches, so filial can be null when it is not one of
                    // theirs, while the text still shows the stored description.
                    if ((this.local.idFilial ?? 0) != 0)
                    {
                        filial = UsuarioRepository.Instance.findFiliaisDoUsuario(CRM.DAO.Contexto.Instance.IDUsuario, this.local.idFilial).FirstOrDefault();
                        ovTXT_Filial.Text = this.local.descLocalFilial;

                    }

                    // The reference location is found by id in the repository list, and its
                    // description is also written to local.LocalReferencia so the change check
                    // compares like with like.
                    if ((this.local.idLocalReferencia ?? 0) != 0)
                    {
                        var listLocais = localRep.findLocaisReferencia();
                        LocalReferencia = listLocais.Where(x => x.idLocal == this.local.idLocalReferencia).FirstOrDefault();
                        ovTXT_LocalReferencia.Text = LocalReferencia.descricao;
                        this.local.LocalReferencia = LocalReferencia.descricao;
                    }
                    // Fields are locked according to whether the record already has an ERP key.
                    ConfiguracoesParceiro(!this.local.chaveerp.IsNullOrEmpty());

                }));
            }
            else
            {
                // A new record defaults to the current context branch and is treated as having no
                // ERP key.
                filial = new Filial
                {
                    idFilial = CRM.DAO.Contexto.Instance.IDFilial,
                    descricaoLocal = MobileContext.Instance.getFilialDescricao()
                };
                ovTXT_Filial.Text = filial.descricaoLocal;
                ConfiguracoesParceiro(false);
                atualizarCoordenadas = false;
            }
           
            // Set only after loading finishes, including the awaited load of an existing record,
            // so masks apply to user edits only.
            dadosCarregados = true;
        }

        /// <summary>
        /// Compares each field, trimmed, with the stored value, treating null as empty, and returns
        /// true at the first difference. For example, a null telefone and a field holding only
        /// spaces count as equal. Null bloqueado, faturamentoEntrega and cobranca count as 0. The
        /// region pick and altitude are not compared. local must be non-null.
        /// </summary>
        private bool AlterouRegistro()
        {
            bool bloqueado = ovCB_Bloqueado.Checked;
            if ((this.local.bloqueado ?? 0) != (bloqueado ? 1 : 0))
                return true;

            if (!ovTXT_Descricao.Text.Trim().Equals(this.local.DescricaoLocal ?? string.Empty))
                return true;

            if (!ovTXT_Observacao.Text.Trim().Equals(this.local.observacao ?? string.Empty))
                return true;

            if (!ovTXT_Fone.Text.Trim().Equals(this.local.telefone ?? string.Empty))
                return true;

     
            if (!ovTXT_Cidade.Text.Trim().Equals(this.local.cidadeDescricao ?? string.Empty))
                return true;

            if (!ovTXT_Cep.Text.Trim().Equals(this.local.cep ?? string.Empty))
                return true;

            if (!ovTXT_Endereco.Text.Trim().Equals(this.local.endereco ?? string.Empty))
                return true;

            if (!ovTXT_Bairro.Text.Trim().Equals(this.local.bairro ?? string.Empty))
                return true;

            if (!ovTXT_Email.Text.Trim().Equals(this.local.email ?? string.Empty))
                return true;

            if (!ovTXT_InscricaoEstadual.Text.Trim().Equals(this.local.inscricaoEstadual ?? string.Empty))
                return true;
       
            if (!ovTXT_Filial.Text.Trim().Equals(this.local.descLocalFilial ?? string.Empty))
                return true;

            if (!ovTXT_Latitude.Text.Trim().Equals(this.local.latitude ?? string.Empty))
                return true;

            if (!ovTXT_Longitude.Text.Trim().Equals(this.local.longitude ?? string.Empty))
                return true;

            if (!ovTXT_LocalReferencia.Text.Trim().Equals(this.local.LocalReferencia ?? string.Empty))
                return true;

            if (!((this.local.faturamentoEntrega ?? 0) == (ovCB_FaturamentoEntrega.Checked ? 1 : 0)))
                return true;

            if (!((this.local.cobranca ?? 0) == (ovCB_Cobranca.Checked ? 1 : 0)))
                return true;

            return false;
        }

        private bool SalvarOuAtualizar()
        {
            // Convert.ToInt32(true) is 1; it is used below when the record has no ativo value.
            int AtivoParceiroLocal = Convert.ToInt32(true);
            if (!fv.Validate(FormElements))
            {
                return false;
            }

            // Nothing is saved when validation passes on an existing, unchanged record; the method
            // still returns true.
            if (local == null || AlterouRegistro())
            {
                local = local ?? new Local();

                // Empty coordinates become null, so the mandatory-point check below sees them as
                // missing.
                local.longitude = !string.IsNullOrEmpty(ovTXT_Longitude.Text.Trim()) ? ovTXT_Longitude.Text.Trim() : null;
                local.latitude = !string.IsNullOrEmpty(ovTXT_Latitude.Text.Trim()) ? ovTXT_Latitude.Text.Trim() : null;
                local.altitude = !string.IsNullOrEmpty(altitude) ? altitude : null;

                // This check runs after the coordinates and the new Local object are assigned, so
                // a rejected save still leaves those values on local.
                if (coletaPontoObrigatorio && (string.IsNullOrEmpty(local.latitude) || string.IsNullOrEmpty(local.longitude)))
                {
                    DCUtils.MostraMensagem(string.Empty, this.GetString(Resource.String.localSemPontoMensagem) + Environment.NewLine + this.GetString(Resource.String.msgSelecioneAOMenosUm));
                    return false;
                }

                local.idParceiro = idParceiro;
                local.bloqueado = ovCB_Bloqueado.Checked ? Convert.ToDecimal(true) : Convert.ToDecimal(false);

                local.DescricaoLocal = ovTXT_Descricao.Text.Trim();
                local.descricao = ovTXT_Descricao.Text.Trim();
                local.observacao = ovTXT_Observacao.Text.Trim();

                local.descricaoOriginal = this.local.DescricaoLocal;
                local.telefone = ovTXT_Fone.Text.Trim();
                local.idCidade = cidade == null ? (long?)null : cidade.idCidade;

                // cidadeDescricao is assigned twice; the later value, taken from the city field
                // text, is the one kept.
                local.cidadeDescricao = cidade != null ? cidade.descricao : null;
                local.endereco = ovTXT_Endereco.Text.Trim();
                local.cidadeDescricao = ovTXT_Cidade.Text.Trim();
                local.bairro = ovTXT_Bairro.Text.Trim();
                local.email = ovTXT_Email.Text.Trim();
                local.inscricaoEstadual = ovTXT_InscricaoEstadual.Text.Trim();
                local.cep = ovTXT_Cep.Text.Trim();
                local.ativo = local.ativo == null ? AtivoParceiroLocal : (decimal)local.ativo; // Todo parceiro local sendo ativo pois as vezes no campo ativo vem como nulo da api nao deixando os parceiro local ativo.

                // The state id is kept only when both a state and a city are chosen; a state alone
                // saves as null.
                local.idUnidadeFederativa = (unidadeFederativa == null || cidade == null ? (long?)null : unidadeFederativa.idUnidadeFederativa);
                local.idFilial = filial == null ? (long?)null : filial.idFilial;
                local.descLocalFilial = filial != null ? filial.descricaoLocal : null;
                local.idLocalReferencia = LocalReferencia == null ? (long?)null : LocalReferencia.idLocal;
                local.LocalReferencia = LocalReferencia != null ? LocalReferencia.descricao : null;
                local.faturamentoEntrega = ovCB_FaturamentoEntrega.Checked ? Convert.ToDecimal(true) : Convert.ToDecimal(false);
                local.cobranca = ovCB_Cobranca.Checked ? Convert.ToDecimal(true) : Convert.ToDecimal(false);
                // Restrictions are taken from the static RegraLocal.local rather than from this
                // form.
                local.listLocalRestricao = RegraLocal.local.listLocalRestricao;
                local.RegraConsultaRegiao = regraConsultaRegioes;
                // The region id is copied only under the mandatory rule and when a region is
                // chosen; otherwise RegiaoRegiaoLocal is left untouched.
                if(regraConsultaRegioes == (int)RegraConsultaRegiaoLocal.Obrigatorio && regiao != null)
                {
                    local.RegiaoRegiaoLocal = regiao.IDRegiao;
                }

                // RegraLocal returns a success flag and a message. The message is always shown and
                // the flag becomes this method's result.
                Tuple<bool, string> process = RegraLocal.SalvarOuAtualizar(this.local, true, null, regraConsultaRegioes);

                DCUtils.MostraMensagem(string.Empty, process.Item2);
                return process.Item1;
            }

            return true;
        }

        /// <summary>
        /// Runs both from the UI and from the timer thread, so view updates go through
        /// RunOnUiThread. When a fix exists it fills the fields and stops polling; otherwise it
        /// warns once, starts a 5-second polling timer if one is not running, and shows the
        /// progress bars.
        /// </summary>
        private void IniciaGps()
        {
            ovStatusGPS.Visibility = ViewStates.Visible;

            if (CRM_GPS.coordenadas != null)
            {
              
                RunOnUiThread(() =>
                {
                    ovPB_Latitude.Visibility = ViewStates.Gone;
                    ovPB_Longitude.Visibility = ViewStates.Gone;
                    // Replacing the comma keeps the stored value dot-separated under comma-decimal
                    // cultures. For example, a latitude of -23.55 that formats as "-23,55" is
                    // stored as "-23.55".
                    ovTXT_Latitude.Text = CRM_GPS.coordenadas?.Latitude.ToString().Replace(",", ".");
                    ovTXT_Longitude.Text = CRM_GPS.coordenadas?.Longitude.ToString().Replace(",", ".");
                    this.altitude = CRM_GPS.coordenadas?.Altitude?.ToString().Replace(",", ".");

                    if(timerGps != null)
                    {
                        timerGps.Stop();
                        timerGpsInit = false;
                    }
                });
            }
            else if (CRM_GPS.GPS_ativo == false || CRM_GPS.coordenadas == null)
            {
                if (!abriuAvisoGps)
                {
                    abreConfirmacao(Resource.String.atencao, Resource.String.Msg_GPSDesativado);
                    abriuAvisoGps = true;
                }

                // A System.Timers.Timer repeats by default, so the timer keeps calling IniciaGps
                // until a fix arrives and stops it.
                if(timerGpsInit == false)
                {
                    if (timerGps == null)
                    {
                        timerGps = new System.Timers.Timer();
                        timerGps.Interval = 5000;
                        timerGps.Elapsed += TimerGps_Elapsed;
                    }
                    
                    timerGps.Start();
                    timerGpsInit = true;
                }

                RunOnUiThread(() =>
                {
                    ovPB_Latitude.Visibility = ViewStates.Visible;
                    ovPB_Longitude.Visibility = ViewStates.Visible;
                });
            }
        }

        /// <summary>
        /// Elapsed fires on a thread-pool thread, not the UI thread; each tick simply retries
        /// IniciaGps.
        /// </summary>
        private void TimerGps_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            IniciaGps();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (FechandoActivity())
                return;

            // CRM_GPS receives this activity again on every resume, unless the activity is
            // closing.
            CRM_GPS.SetControles(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // The result is not used; the call is made only for whatever FechandoActivity does
            // when the activity pauses.
            FechandoActivity();
        }

        public override void OnBackPressed()
        {
            // A new record that was never saved has a null local and leaves without a prompt.
            // Choosing yes saves and leaves only if the save succeeded; choosing no leaves without
            // saving.
            if (local != null && AlterouRegistro())
            {
                abreConfirmacao(Resource.String.atencao, "Gostaria de Salvar este Local?", (s, a) =>
                {
                    if (SalvarOuAtualizar())
                        base.OnBackPressed();
                }, (s, a) => base.OnBackPressed());
            }
            else
                base.OnBackPressed();
        }

        private void AjustaCamposDeAcordoComConfigLocal()
        {
            // Reads the region configuration and applies it together with the region rule for the
            // current city.
            var configProps = GetConfiguracoesCamposLocal();
            AjustaRegiaoVisibilidade(ovLBL_Regiao, ovTXT_Regiao, ovLL_Regiao, configProps["PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS"]);
        }

        /// <summary>
        /// Maps each configuration key to its stored value. When the configuration or its value is
        /// null, the default from the switch is used: "0" for the region flag, and an empty string
        /// for any key without a case. Callers index the dictionary by the literal key, so the
        /// DCConfiguracao constant must have that same text.
        /// </summary>
        private Dictionary<string, string> GetConfiguracoesCamposLocal()
        {
            ConfiguracaoRepository configRepo = ConfiguracaoRepository.Instance;
            Dictionary<string, string> props = new Dictionary<string, string>();

            string[] configKeys = new string[]
            {
                DCConfiguracao.PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS
            };

            foreach (var config in configKeys)
            {
                string defaultValue = string.Empty;

                switch (config)
                {
                    case "PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS":
                        defaultValue = "0";
                        break;
                }

                string value = configRepo.GetConfiguracao(config)?.valor ?? defaultValue;
                props.Add(config, value);
            }

            return props;
        }

        /// <summary>
        /// The region field is shown only when the flag equals PARAMETRO_SIM and the rule for the
        /// city is not 1. For example, flag yes with rule 2 shows it and sets the rule to 2, flag
        /// yes with rule 1 hides it and sets 1, and flag "0" with rule 2 hides it and sets 3.
        /// Hiding also clears the chosen region. As async void, overlapping calls can finish in any
        /// order, and the last to finish wins.
        /// </summary>
        private async void AjustaRegiaoVisibilidade(TextView ovLBL,
                                                            CustomFormEditText ovTXT,
                                                            LinearLayout ovLL,
                                                            string config)
        {
            Task<Tuple<List<Regiao>, int>> task = new RegiaoBO().GetRegioesAsync(cidade?.idCidade);
            await task;
            // Result is read only after the await, so it does not block.
            bool RegraSimples = task.Result.Item2 == 1;
            if (config == DCConstantes.PARAMETRO_SIM && RegraSimples == false)
            {
                ovLL.Visibility = ViewStates.Visible;
                ovLBL.Visibility = ViewStates.Visible;
                ovTXT.Visibility = ViewStates.Visible;
                this.regraConsultaRegioes = task.Result.Item2;
            }
            else
            {
                regiao = null;
                ovTXT.Text = null;
                ovLL.Visibility = ViewStates.Gone;
                ovLBL.Visibility = ViewStates.Gone;
                ovTXT.Visibility = ViewStates.Gone;
                this.regraConsultaRegioes = RegraSimples ? 1 : 3;
            }   
        }
    }
}
