/*
 * Edits one guarantor (Avalista) record on an Android form, either loaded by id from the intent
 * extras or started blank. OnCreate wires each field to a pop-up picker whose handler writes
 * straight into the shared Avalista instance and the matching text field. SetTipoAvalista,
 * RequiredCamposConjuge and SelecionaTipoPessoa then set labels, required flags and row visibility
 * from that instance. Saving copies the fields back through AssociaValoresCampos, persists with
 * AvalistaBO inside a database transaction and updates
 * RegraParceiroNew.Parceiro.listParceiroAvalistas; deleting only flags the matching entry in that
 * list as Excluido.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Linq;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Drarator.Commom;
using static CRM.DAO.Contexto;
using com.pelnedex.crm.utils;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.consulta;
using DCUtils = com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// ScreenSize and Orientation are declared as handled configuration changes, so rotating the
    /// device does not recreate the activity and the loaded Avalista and typed field contents are
    /// kept.
    /// </summary>
    [Activity(Label = "PessoaActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class AvalistaActivity : CRMActivity
    {
        public AvalistaActivity() : base(2131558867, "", false, false)
        {
        }

        /// <summary>
        /// Each view property is expression-bodied, so every access calls FindViewById again;
        /// nothing is cached, and they only return the views after SetContentView has run in
        /// OnCreate.
        /// </summary>
        public CustomFormEditText ovTXT_Nome => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Nome);
        public CustomFormEditText ovTXT_Situacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Situacao);
        public CustomFormEditText ovTXT_CPF => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CPF);
        public CustomFormEditText ovTXT_Avalista_Numero_Matricula_Cooperado => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Avalista_Numero_Matricula_Cooperado);
        public CustomFormEditText ovTXT_Nome_Conjuge => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Nome_Conjuge);
        private Android.Widget.ImageButton ovBTN_LimparNome => FindViewById<Android.Widget.ImageButton>(Resource.Id.ovBTN_LimparNome);
        private Android.Widget.ImageButton ovBTN_SelecionarNome => FindViewById<Android.Widget.ImageButton>(Resource.Id.ovBTN_SelecionarNome);
        public CustomFormEditText ovTXT_CPF_Conjuge => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CPF_Conjuge);
        public CustomFormEditText ovTXT_Regime_Casamento => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Regime_Casamento);
        public CustomFormEditText ovTXT_Telefone => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Telefone);
        public CustomFormEditText ovTXT_Tipo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Tipo);
        public CustomFormEditText ovTXT_Estado_Civil => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Estado_Civil);
        public CustomFormEditText ovTXT_TipoPessoa => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoPessoa);
        public CustomFormEditText ovTXT_CNPJ => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CNPJ);
        private Android.Widget.TableLayout formulario => FindViewById<Android.Widget.TableLayout>(Resource.Id.formulario);
        public Android.Widget.TextView ovLBL_CPF => FindViewById<Android.Widget.TextView>(Resource.Id.ovLBL_CPF);
        public Android.Widget.TextView ovLBL_CPF_Conjuge => FindViewById<Android.Widget.TextView>(Resource.Id.ovLBL_CPF_Conjuge);
        public Android.Widget.TextView ovLBL_Nome => FindViewById<Android.Widget.TextView>(Resource.Id.ovLBL_Nome);
        public Android.Widget.TextView ovLBL_CNPJ => FindViewById<Android.Widget.TextView>(Resource.Id.ovLBL_CNPJ);
        public Android.Widget.TableRow ovTR_Estado_Civil => FindViewById<Android.Widget.TableRow>(Resource.Id.ovTR_Estado_Civil);
        public Android.Widget.TableRow ovTR_Nome_Conjuge => FindViewById<Android.Widget.TableRow>(Resource.Id.ovTR_Nome_Conjuge);
        public Android.Widget.TableRow ovTR_CPF_Conjuge => FindViewById<Android.Widget.TableRow>(Resource.Id.ovTR_CPF_Conjuge);
        public Android.Widget.TableRow ovTR_Regime_Casamento => FindViewById<Android.Widget.TableRow>(Resource.Id.ovTR_Regime_Casamento);
        public Android.Widget.TableRow ovTR_CNPJ => FindViewById<Android.Widget.TableRow>(Resource.Id.ovTR_CNPJ);
        public Android.Widget.TableRow ovTR_CPF => FindViewById<Android.Widget.TableRow>(Resource.Id.ovTR_CPF);

        /// <summary>
        /// Chooses update versus insert in SalvarOuAtualizar; OnCreate sets it true when both ids
        /// arrive in the intent and false otherwise.
        /// </summary>
        bool isEditandoAvalista = true;

        /// <summary>
        /// The record being edited: replaced by the loaded one in edit mode, and written to by
        /// every picker handler and by AssociaValoresCampos.
        /// </summary>
        public Avalista Avalista = new Avalista();
        public ParceiroAvalista ParceiroAvalista = new ParceiroAvalista();
        /// <summary>
        /// Stays -1 when no link id came in the intent; the delete handler uses that value to
        /// decide whether to look the list entry up by link id or by guarantor id.
        /// </summary>
        long IDParceiroAvalista = -1;

        public long IDParceiro;
        /// <summary>
        /// Read once in OnCreate and reused for both CPF labels and for the duplicate-document
        /// error in SalvarOuAtualizar.
        /// </summary>
        private string _CpfNomenclatura;

        /// <summary>
        /// Partner chosen in the name picker; the picker's clear callback resets it to null.
        /// </summary>
        private CRM.Entidades.entidades.Parceiro parceiroSelecionado { get; set; }

        
        public Estadocivil Estadocivil;

        


        /// <summary>
        /// async void, so exceptions from the awaited loads cannot reach the caller; the catch
        /// below handles them by reporting through DCUtils, showing the message and still running
        /// fv.PrepareValidation.
        /// </summary>
        protected async override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // Stops before the layout is set when FechandoActivity reports true, so none of
                // the view properties are touched.
                if (FechandoActivity())
                    return;

                // Must come before any view property is read, since each of them looks the view up
                // in the current content.
                SetContentView(Resource.Layout.parceiroavalista);

                // FormElements is built from the formulario table and is the set passed to every
                // fv call in this class.
                FormElements = el.ItensMenu(formulario, false, false, false);

                ovTXT_Regime_Casamento.Click += ovTXT_Regime_Casamento_Clicked;
                // The phone mask is applied again after every change to the phone text.
                ovTXT_Telefone.AfterTextChanged += (o, e) => {
                    new MascaraUtils().MascaraTelefone((Android.Widget.EditText)o);
                };
                ovTXT_Estado_Civil.Click += OvTXT_Estado_Civil_Click;
                ovTXT_Situacao.Click += OvTXT_Situacao_Click;
                ovTXT_TipoPessoa.Click += OvTXT_TipoPessoa_Click;
                ovBTN_LimparNome.Click += OvBTN_LimparNome_Click;
                ovBTN_SelecionarNome.Click += OvBTN_SelecionarNome_Click;

                _CpfNomenclatura = MobileContext.Instance.getNomenclaturaCPF();
                ovLBL_CPF.Text = _CpfNomenclatura;
                // With a nomenclature of "CPF", the spouse label reads "CPF Cônjuge".
                ovLBL_CPF_Conjuge.Text = $"{_CpfNomenclatura} Cônjuge";
                
                // The three document fields are set up with an empty value before any record is
                // loaded into them.
                setCPF(ovTXT_CPF, "");
                setCPF(ovTXT_CPF_Conjuge, "");
                setCNPJ(ovTXT_CNPJ, "");

                // Edit mode needs both extras to be present and non-empty; if only one arrives,
                // the form opens as a new guarantor. Non-numeric ids make Convert.ToInt64 throw,
                // which lands in the catch below.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("idparceiroavalista")) && !string.IsNullOrEmpty(Intent.GetStringExtra("idavalista")))
                {
                    IDParceiroAvalista = Convert.ToInt64(Intent.GetStringExtra("idparceiroavalista"));
                    var idAvalista = Convert.ToInt64(Intent.GetStringExtra("idavalista"));

                    // Replaces the default Avalista created by the field initializer with the
                    // stored one.
                    Avalista = await new AvalistaBO().GetAsync(idAvalista, true);

                    isEditandoAvalista = true;

                    // Awaited so that the fields and the marital-status entity are filled before
                    // the layout adjustments further down read them.
                    await PreencheCampos();
                }
                else
                {
                    this.isEditandoAvalista = false;
                    // A new guarantor keeps the default Avalista built by the field initializer.
                    await CarregaDadosAvalistaNovo();
                }

                // These three run in both modes and read the Avalista state set above;
                // SelecionaTipoPessoa also overwrites Avalista.CPFCNPJ from whichever document
                // field it shows.
                SetTipoAvalista();
                RequiredCamposConjuge();
                SelecionaTipoPessoa();

                fv.PrepareValidation(FormElements, false, true);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem("", $"ex.Message: {ex.Message}");
                fv.PrepareValidation(FormElements, false, true);
            }
        }

        private void OvTXT_TipoPessoa_Click(object sender, EventArgs e)
        {
            // Builds the picker list from TipoDePessoaEnum, leaving out the entry whose key equals
            // TipoDePessoaEnum.PESSOA_FISICA.
            EntidadeGenerica[] status = CRM.Entidades.DCUtils.GetListEnum<TipoDePessoaEnum>(true).Where(s => s.ChaveInt != (int)TipoDePessoaEnum.PESSOA_FISICA).ToArray();
            abreSeletorPopupLimitado(TZ.TXT_TIPOPESSOA(), status, (Android.Views.View)sender, (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position).Cast<EntidadeGenerica>();
                // The entry's key is the person type picked.
                Avalista.TipoPessoa = (TipoDePessoaEnum)item.ChaveInt;
                // The text shown comes from the record's description property, not from the list
                // item.
                ovTXT_TipoPessoa.Text = Avalista.TipoPessoaDescricao;
                SelecionaTipoPessoa();
                // Clears data copied from a previously chosen partner after the type changes.
                LimparParceiro(true);
            });
        }

        private void OvTXT_Situacao_Click(object sender, EventArgs e)
        {
            EntidadeGenerica[] status = CRM.Entidades.DCUtils.GetListEnum<StatusEnum>(true);
            abreSeletorPopupLimitado(TZ.TXT_SITUACAO(), status, (Android.Views.View)sender, (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position).Cast<EntidadeGenerica>();
                // Key 1 maps to Ativo; any other key maps to Inativo.
                Avalista.Situacao = item.ChaveInt == 1 ? StatusEnum.Ativo : StatusEnum.Inativo;
                ovTXT_Situacao.Text = Avalista.SituacaoDescricao;
            });
        }

        private async void OvBTN_SelecionarNome_Click(object sender, EventArgs e)
        {
            // Initial partner list for an empty search text; the search callback below replaces it
            // as the user types.
            var ContainerBuscaParceiro = new BuscaParceiroBO().SeletorParceiro("", 30, true, true);
            // Three callbacks follow: the selection handler, the search that rebuilds the list
            // from typed text, and a clear handler.
            abreSeletorPopupLimitado(MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.parceiro)), ContainerBuscaParceiro.ReturnListParceiro, (Android.Views.View)sender, async (s1, e1) =>
            {
                // Called with false so validation is not set up twice; fv.PrepareValidation runs
                // once at the end of this handler.
                LimparParceiro(false);
                parceiroSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<CRM.Entidades.entidades.Parceiro>();
                ovTXT_Nome.Text = parceiroSelecionado.nome;
                // The name stays locked while a partner is linked; LimparParceiro enables it
                // again.
                ovTXT_Nome.Enabled = false;
                // tipoPessoa 0 loads legal-entity data and 1 loads individual data; any other
                // value fills only the name and the registration number.
                if (parceiroSelecionado.tipoPessoa == 0)
                {
                    // When no record is found, the CNPJ and phone fields stay as LimparParceiro
                    // left them.
                    PessoaJuridica pessoaJuridica = await new PessoaJuridicaBO().GetAsyncPorParceiro(parceiroSelecionado.IDParceiro);
                    if (pessoaJuridica != null)
                    {
                        ovTXT_CNPJ.Text = pessoaJuridica.cnpj;
                        ovTXT_Telefone.Text = pessoaJuridica.NumeroTelefone;
                    }
                }
                else if (parceiroSelecionado.tipoPessoa == 1)
                {
                    PessoaFisica pessoaFisica = await new PessoaFisicaBO().GetAsyncPorParceiro(parceiroSelecionado.IDParceiro);
                    if (pessoaFisica != null)
                    {
                        ovTXT_CPF.Text = pessoaFisica.cpf;
                        
                            if (pessoaFisica != null)
                            {
                                // Marital data is copied only when the partner has a marital
                                // status id; the entity is stored on Avalista because
                                // RequiredCamposConjuge reads it from there.
                                if (pessoaFisica.idEstadoCivil != null)
                                {
                                    ovTXT_Estado_Civil.Text = pessoaFisica.estadoCivil;
                                    Avalista.IDEstadoCivil = pessoaFisica.idEstadoCivil;
                                    Avalista.EstadoCivilEntidade = await new EstadoCivilBO().GetAsync(pessoaFisica.idEstadoCivil.Value);
                                    // Only the first spouse link returned is used.
                                    pessoaFisica.conjuge = (await new ConjugeBO().GetListaVinculoPessoaConjugeAsync(parceiroSelecionado.IDParceiro)).FirstOrDefault();

                                    if (pessoaFisica.conjuge != null)
                                    {
                                        // Empty spouse values are skipped, leaving the fields
                                        // cleared by LimparParceiro.
                                        if (!string.IsNullOrEmpty(pessoaFisica.conjuge.cpf))
                                        {
                                            ovTXT_CPF_Conjuge.Text = pessoaFisica.conjuge.cpf;
                                        }
                                        if (!string.IsNullOrEmpty(pessoaFisica.conjuge.nome))
                                        {
                                            ovTXT_Nome_Conjuge.Text = pessoaFisica.conjuge.nome;
                                        }
                                    }
                                }
                            }
                    }

                }
                // The registration number is copied for every partner type.
                ovTXT_Avalista_Numero_Matricula_Cooperado.Text = parceiroSelecionado.matricula;
                fv.PrepareValidation(FormElements, false, true);
            },
            (string descricao) =>
            {
                // Reassigns the captured variable, so later reads of ContainerBuscaParceiro see
                // the latest search result.
                ContainerBuscaParceiro = new BuscaParceiroBO().SeletorParceiro(descricao, 30, true, true);
                return ContainerBuscaParceiro.ReturnListParceiro;
            },
            null, (ev, ar) => {
                // Clearing drops the selected partner and empties only the name field; other
                // copied fields keep their text.
                parceiroSelecionado = null;
                ovTXT_Nome.Text = "";
            });
        }

        private void OvBTN_LimparNome_Click(object sender, EventArgs e)
        {
            LimparParceiro();
        }

        private void OvTXT_Estado_Civil_Click(object sender, EventArgs e)
        {
            // Loaded once per click; the search callback filters this same list instead of
            // querying again.
            var estadoCivils = new EstadoCivilBO().GetListEstadosCivil();

            abreSeletorPopupLimitado(GetString(Resource.String.cadostro_estado_civil), estadoCivils, (Android.Views.View)sender, (s1, e1) =>
            {
                var estadoCivil = e1.Parent.GetItemAtPosition(e1.Position).Cast<Estadocivil>();
                Avalista.IDEstadoCivil = estadoCivil.idestadocivil;
                Avalista.EstadoCivilEntidade = estadoCivil;
                ovTXT_Estado_Civil.Text = estadoCivil.Descricao;

                // Required flags for the spouse fields follow the marital status just chosen.
                RequiredCamposConjuge();
            }, (string descricao) =>
            {
                // Case-insensitive substring match: typing "cas" keeps an entry described
                // "Casado".
                return estadoCivils.Where(ec => ec.Descricao.ToUpper().Contains(descricao.ToUpper())).ToList();
            }, null, (ev, ar) =>
            {
                // Clearing removes both the id and the entity, so RequiredCamposConjuge sees no
                // status and turns the spouse fields optional.
                Avalista.IDEstadoCivil = null;
                Avalista.EstadoCivilEntidade = null;
                ovTXT_Estado_Civil.Text = "";

                RequiredCamposConjuge();

            }, null);
        }

        // Eventos do Formulario

        private async void ovTXT_Regime_Casamento_Clicked(object sender, EventArgs e)
        {
            // The same array is both shown in the picker and indexed by the selected position
            // below.
            var RegimeCasamento = CRM.Entidades.DCUtils.GetListEnum<RegimeCasamentoEnum>(true);
            
                this.abreSeletorPopup<DBNull>(GetString(Resource.String.cadastro_regimecasamento), RegimeCasamento, (Android.Views.View)sender, (s1, e1) =>
                {
                    // The picker position indexes RegimeCasamento directly, so the list order
                    // shown must match the array.
                    var valor = e1.Position;
                    ((Android.Widget.EditText)sender).Text = RegimeCasamento[valor].ValorString;
                    ovTXT_Regime_Casamento.Text = RegimeCasamento[valor].ValorString;
                    // Maps ValorInt 0 to 4 onto the enum; for example ValorInt 1 sets
                    // ComunhaoParcial. Any other value leaves Avalista.RegimeCasamento unchanged.
                    switch (RegimeCasamento[valor].ValorInt)
                    {
                        case 0:
                            Avalista.RegimeCasamento = RegimeCasamentoEnum.ComunhaoUniversal;
                            break;
                        case 1:
                            Avalista.RegimeCasamento = RegimeCasamentoEnum.ComunhaoParcial;
                            break;
                        case 2:
                            Avalista.RegimeCasamento = RegimeCasamentoEnum.SeparacaoTotal;
                            break;
                        case 3:
                            Avalista.RegimeCasamento = RegimeCasamentoEnum.ParticipacaoNosAquestos;
                            break;
                        case 4:
                            Avalista.RegimeCasamento = RegimeCasamentoEnum.CasamentoNuncupativo;
                            break;

                        default:
                            break;
                    }
                }, () => DBNull.Value, null);
            

            
        }


        #region Metodos 
        

        /// <summary>
        /// Resets the partner-derived text fields and the Estadocivil field; it does not touch
        /// parceiroSelecionado, the registration number or the marital status stored on Avalista.
        /// </summary>
        private void LimparParceiro(bool validarForm = true)
        {
            ovTXT_Nome.Text = null;
            // Lets the user type a name by hand again after a linked partner is removed.
            ovTXT_Nome.Enabled = true;
            ovTXT_Telefone.Text = string.Empty;

            ovTXT_Estado_Civil.Text = "";
            Estadocivil = null;
            ovTXT_Nome_Conjuge.Text = string.Empty;
            ovTXT_CPF.Text = string.Empty;
            ovTXT_CPF_Conjuge.Text = string.Empty;
            ovTXT_CNPJ.Text = string.Empty;

            // Callers that re-run validation themselves pass false.
            if (validarForm)
                fv.PrepareValidation(FormElements, false, true);
        }

        private void RequiredCamposConjuge()
        {
            // Both spouse-related fields become required only when the stored marital status
            // description equals the text from TZ.TXT_AVALISTA_ESTADOCIVIL_CASADO(), ignoring
            // case. With no entity, the null-conditional gives null, the comparison is false and
            // the fields are optional.
            if (Avalista.EstadoCivilEntidade?.Descricao.ToUpper() == TZ.TXT_AVALISTA_ESTADOCIVIL_CASADO().ToUpper())
            {
                // Regime de casamento
                ovTXT_Regime_Casamento.attr_isRequired = true;

                // Nome do conjuge
                ovTXT_Nome_Conjuge.attr_isRequired = true;
            }
            else
            {
                // Regime de casamento
                ovTXT_Regime_Casamento.attr_isRequired = false;

                // Nome do conjuge
                ovTXT_Nome_Conjuge.attr_isRequired = false;
            }

            // Runs after the required flags are changed, so it sees their new values.
            fv.PrepareValidation(FormElements, false, true);

        }

        /// <summary>
        /// Copies a stored guarantor into the fields; the marital status is the only value that
        /// needs a second lookup.
        /// </summary>
        private async Task PreencheCampos()
        {

            ovTXT_Nome.Text = Avalista.Nome;
            ovTXT_Situacao.Text = Avalista.SituacaoDescricao;
            // The stored document goes into the CPF field whatever the person type.
            ovTXT_CPF.Text = Avalista.CPFCNPJ;
            ovTXT_Avalista_Numero_Matricula_Cooperado.Text = Avalista.NumeroMatricula;
            ovTXT_Nome_Conjuge.Text = Avalista.NomeConjuge;
            ovTXT_CPF_Conjuge.Text = Avalista.CpfConjuge;
            ovTXT_Regime_Casamento.Text = Avalista.RegimeCasamentoDescricao;
            ovTXT_Telefone.Text = Avalista.Telefone;

            if (Avalista.IDEstadoCivil != null)
            {
                // The id is known to be non-null here, so the cast to long cannot fail; the
                // description shown comes from the loaded entity.
                this.Avalista.EstadoCivilEntidade = await new EstadoCivilBO().GetAsync((long)Avalista.IDEstadoCivil);
                ovTXT_Estado_Civil.Text = Avalista.EstadoCivilEntidade?.Descricao;
            }

            ovTXT_TipoPessoa.Text = Avalista.TipoPessoaDescricao;
            // For a legal entity with a non-empty document, the same value is also shown in the
            // CNPJ field.
            if(Avalista.TipoPessoa == TipoDePessoaEnum.PessoaJuridica && Avalista.CPFCNPJ != null && Avalista.CPFCNPJ!="")
                ovTXT_CNPJ.Text = Avalista.CPFCNPJ;

        }

        private async Task CarregaDadosAvalistaNovo()
        {

            // A new guarantor shows the default type and status descriptions; the CNPJ row starts
            // hidden.
            ovTXT_TipoPessoa.Text = Avalista.TipoPessoaDescricao;
            ovTXT_Situacao.Text = Avalista.SituacaoDescricao;
            ovTR_CNPJ.Visibility = Android.Views.ViewStates.Gone;
        }

        private void SetTipoAvalista()
        {
            // The type field is display-only.
            ovTXT_Tipo.Enabled = false;

            // A non-empty ChaveERP shows TZ.TXT_AVALISTA(); an empty or null key, or a null
            // Avalista, shows the pre-guarantor text.
            if (this.Avalista?.ChaveERP.IsNullOrEmpty() == false)
                ovTXT_Tipo.Text = TZ.TXT_AVALISTA();
            else
                ovTXT_Tipo.Text = TZ.TXT_AVALISTA_PREAVALISTA();
        }

        public void SelecionaTipoPessoa()
        {
            // Only PessoaFisica shows the CPF and marital rows; every other type shows the CNPJ
            // row instead and hides the spouse rows.
            if(Avalista.TipoPessoa == TipoDePessoaEnum.PessoaFisica)
            {

                ovLBL_Nome.Text = "Nome";
                ovTR_CNPJ.Visibility = Android.Views.ViewStates.Gone;
                ovTR_CPF.Visibility = Android.Views.ViewStates.Visible;
                // Avalista.CPFCNPJ is taken from the document field of the type now shown, so the
                // stored document always follows the visible field.
                Avalista.CPFCNPJ = getCPF(ovTXT_CPF);

                ovTR_CPF_Conjuge.Visibility = Android.Views.ViewStates.Visible;
                ovTR_Nome_Conjuge.Visibility = Android.Views.ViewStates.Visible;
                ovTR_Regime_Casamento.Visibility = Android.Views.ViewStates.Visible;
                ovTR_Estado_Civil.Visibility = Android.Views.ViewStates.Visible;

            }
            else
            {
                // Legal entities are labelled by company name rather than person name.
                ovLBL_Nome.Text = "Razão Social";
                ovTR_CPF.Visibility = Android.Views.ViewStates.Gone;
                ovTR_CNPJ.Visibility = Android.Views.ViewStates.Visible;
                Avalista.CPFCNPJ = getCNPJ(ovTXT_CNPJ);

                ovTR_CPF_Conjuge.Visibility = Android.Views.ViewStates.Gone;
                ovTR_Nome_Conjuge.Visibility = Android.Views.ViewStates.Gone;
                ovTR_Regime_Casamento.Visibility = Android.Views.ViewStates.Gone;
                ovTR_Estado_Civil.Visibility = Android.Views.ViewStates.Gone;

            }

            // Runs after the visibility changes, so it sees the rows now shown.
            fv.PrepareValidation(FormElements, false, true);

        }



        #endregion 

        #region Menu

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            // When the activity is closing, no menu is inflated.
            if (FechandoActivity())
                return false;

            // Both save and delete are made visible for new and existing guarantors alike.
            MenuInflater.Inflate(Resource.Menu.item_salvar_excluir, menu);
            var item = menu.FindItem(Resource.Id.menu_salvar);
            item.SetVisible(true);

            var item1 = menu.FindItem(Resource.Id.menu_excluir);
            item1.SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            var idItem = item.ItemId;

            if (idItem == Resource.Id.menu_excluir)
            {
                abreConfirmacao(Resource.String.text_questao_excluir, Resource.String.text_confirm,
                    (s1, e1) => {
                        try
                        {
                            // Delete only flags the in-memory list entry; nothing is written to
                            // the database here. First throws when no entry matches, and the catch
                            // shows the message and keeps the activity open.
                            if (IDParceiroAvalista != -1)
                                RegraParceiroNew.Parceiro.listParceiroAvalistas.First(x => x.IDParceiroAvalista == IDParceiroAvalista).Excluido = true;
                            else
                                RegraParceiroNew.Parceiro.listParceiroAvalistas.First(x => x.IDAvalista == Avalista.IDAvalista).Excluido = true;

                            SetResult(Result.Ok);
                            Finish();
                        }
                        catch (Exception ex)
                        {
                            DCUtils.MostraMensagem(ex.Message);
                        }
                    },
                    (s1, e1) =>
                    {
                        //cancelou a operação;
                    });
            }
            else if (idItem == Resource.Id.menu_salvar)
            {
                // The save runs on the UI thread because SalvarOuAtualizar reads view fields and
                // shows messages.
                RunOnUiThread(() =>
                {
                    if (SalvarOuAtualizar(isEditandoAvalista))
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                });
            }

            return base.OnOptionsItemSelected(item);
        }

        private bool SalvarOuAtualizar(bool isEdicaoAvalista = true)
        {
            // A failed form validation ends the save before anything is written.
            if (!AssociaValoresCampos())
                return false;


            // For any type other than legal entity, a guarantor document equal to the spouse
            // document is rejected before the transaction starts.
            if (Avalista.TipoPessoa != TipoDePessoaEnum.PessoaJuridica)
                if (Avalista.CPFCNPJ == Avalista.CpfConjuge)
                {
                    // The nomenclature fills both placeholders of the error text.
                    DroidUtils.MostraMensagem(string.Format(GetString(Resource.String.erro_cpf_invalido), _CpfNomenclatura, _CpfNomenclatura), Android.Views.GravityFlags.Center);
                    return false;
                }
            

            // Any exception inside the block rolls the transaction back, shows the message and
            // returns false, leaving the activity open.
            using (var tdb = Util.TransactionDBNewInstance())
            {
                try
                {
                    tdb.BeginTransaction();

                    if (isEdicaoAvalista)
                    {
                        var avalistaBO = new AvalistaBO();

                        avalistaBO.Salvar(Avalista);

                        // The existing link is found by guarantor id; if none exists, First throws
                        // and the catch rolls back. Its entry is replaced by a new object that
                        // keeps the old IDParceiro and IDParceiroAvalista.
                        var parceiroAvalistaAntigo = RegraParceiroNew.Parceiro.listParceiroAvalistas.First(x => x.IDAvalista == Avalista.IDAvalista);
                        RegraParceiroNew.Parceiro.listParceiroAvalistas[RegraParceiroNew.Parceiro.listParceiroAvalistas.FindIndex(x => x.IDAvalista == Avalista.IDAvalista)] = AtualizaDadosParceiroAvalista(Avalista, parceiroAvalistaAntigo.IDParceiro, parceiroAvalistaAntigo.IDParceiroAvalista);
                    }
                    else
                    {
                        var avalistaBO = new AvalistaBO();
                        avalistaBO.Salvar(Avalista);
                        // A new guarantor is added with -1 for both the partner id and the link
                        // id.
                        RegraParceiroNew.Parceiro.listParceiroAvalistas.Add(AtualizaDadosParceiroAvalista(Avalista, -1, -1));
                    }
                    // Commit happens only after both the BO save and the list update have
                    // succeeded.
                    tdb.Commit();

                    SetResult(Result.Ok);
                    Finish();

                    return true;

                }
                catch (Exception ex)
                {
                    tdb.Rollback();
                    DCUtils.MostraMensagem(ex.Message);

                    return false;
                }
            }
        }

        /// <summary>
        /// Builds a fresh link object rather than changing the old one; only these four properties
        /// are set.
        /// </summary>
        private ParceiroAvalista AtualizaDadosParceiroAvalista(Avalista avalista, long idparceiro, long idparceiroavalista)
        {
            return new ParceiroAvalista()
            {
                IDParceiroAvalista = idparceiroavalista,
                IDParceiro = idparceiro,
                IDAvalista = avalista.IDAvalista,
                AvalistaEntidade = avalista                
            };
        }

        

        private bool AssociaValoresCampos()
        {

            // Nothing is copied to Avalista when validation fails.
            if (!fv.Validate(FormElements))
                return false;

            this.Avalista.Nome = ovTXT_Nome.Text;
            // The CPF field is copied first; for a legal entity the next branch overwrites it with
            // the CNPJ field, so a CNPJ-type guarantor stores the CNPJ even if the hidden CPF
            // field still holds text.
            Avalista.CPFCNPJ = getCPF(ovTXT_CPF);
            Avalista.NumeroMatricula = ovTXT_Avalista_Numero_Matricula_Cooperado.Text;
            Avalista.NomeConjuge = ovTXT_Nome_Conjuge.Text;
            Avalista.CpfConjuge = getCPF(ovTXT_CPF_Conjuge);
            Avalista.Telefone = ovTXT_Telefone.Text;

            if(Avalista.TipoPessoa == TipoDePessoaEnum.PessoaJuridica)
                Avalista.CPFCNPJ = getCNPJ(ovTXT_CNPJ);

            return true;
        }

        #endregion 

    }
}
