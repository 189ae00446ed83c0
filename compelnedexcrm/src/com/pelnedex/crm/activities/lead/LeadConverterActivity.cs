/*
 * Shows a form that converts a lead. It fills the form from the converter container held by
 * LeadController and sets labels, visibility and required flags from the lead configurator.
 * OnCreate attaches the radio, mask and picker handlers before PreencherTela runs, so checking
 * radios while the form is filled already sets TipoConverter, TipoPessoa and the CPF/CNPJ mode of
 * the shared document field. Saving from the menu copies the form into the container, validates
 * it, and asks LeadController to merge and save the lead. After a successful save the screen
 * either finishes with Ok or offers a funnel picker that opens OportunidadeActivity for the saved
 * lead's partner.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Regras.regras;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Entidades;
using CRM.DAO;
using CRM.Entidades.container.Lead;
using Drarator.Commom;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.activities.oportunidade;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.lead
{
    [Activity(Label = "LeadConverterActivity")]

    public class LeadConverterActivity : CRMActivity

    {
        /// <summary>
        /// Assigned only in OnCreateOptionsMenu, which sets the save item's visibility on this
        /// menu.
        /// </summary>
        public IMenu iMenu;

        //ScreenFields
        #region screenFields
        TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);

        /// <summary>
        /// Each of these properties calls FindViewById on every read, so the view is looked up
        /// again each time. They can only return the layout's views after SetContentView in
        /// OnCreate has loaded it.
        /// </summary>
        RadioGroup ovRG_TipoParceiro => FindViewById<RadioGroup>(Resource.Id.ovRG_TipoParceiro);

        RadioButton ovRB_Prospect => FindViewById<RadioButton>(Resource.Id.ovRB_Prospect);

        RadioButton ovRB_Parceiro => FindViewById<RadioButton>(Resource.Id.ovRB_Parceiro);

        public TableRow ovTBR_Nome => FindViewById<TableRow>(Resource.Id.ovTBR_Nome);

        public DCTextView ovLBL_Nome => FindViewById<DCTextView>(Resource.Id.ovLBL_Nome);

        public CustomFormEditText ovTXT_Nome => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Nome);

        public TableRow ovTBR_Email => FindViewById<TableRow>(Resource.Id.ovTBR_Email);

        public DCTextView ovLBL_Email => FindViewById<DCTextView>(Resource.Id.ovLBL_Email);

        public CustomFormEditText ovTXT_Email => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Email);

        public TableRow ovTBR_HomePage => FindViewById<TableRow>(Resource.Id.ovTBR_HomePage);

        public DCTextView ovLBL_HomePage => FindViewById<DCTextView>(Resource.Id.ovLBL_HomePage);

        public CustomFormEditText ovTXT_HomePage => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_HomePage);

        public TableRow ovTBR_Facebook => FindViewById<TableRow>(Resource.Id.ovTBR_Facebook);

        public DCTextView ovLBL_Facebook => FindViewById<DCTextView>(Resource.Id.ovLBL_Facebook);

        public CustomFormEditText ovTXT_Facebook => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Facebook);

        public TableRow ovTBR_Instagram => FindViewById<TableRow>(Resource.Id.ovTBR_Instagram);

        public DCTextView ovLBL_Instagram => FindViewById<DCTextView>(Resource.Id.ovLBL_Instagram);

        public CustomFormEditText ovTXT_Instagram => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Instagram);

        public TableRow ovTBR_Linkedin => FindViewById<TableRow>(Resource.Id.ovTBR_Linkedin);

        public DCTextView ovLBL_Linkedin => FindViewById<DCTextView>(Resource.Id.ovLBL_Linkedin);

        public CustomFormEditText ovTXT_Linkedin => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Linkedin);

        RadioGroup ovRG_TipoPessoa => FindViewById<RadioGroup>(Resource.Id.ovRG_TipoPessoa);

        RadioButton ovRB_Fisica => FindViewById<RadioButton>(Resource.Id.ovRB_Fisica);

        RadioButton ovRB_Juridica => FindViewById<RadioButton>(Resource.Id.ovRB_Juridica);

        /// <summary>
        /// This one row and edit text hold either a CPF or a CNPJ. OvRB_TipoPessoa_CheckedChange
        /// swaps its label, text handler, validation tag and length limit, and
        /// AtualizaValoresContainer copies its text into both the CPF and the CNPJ of the
        /// container.
        /// </summary>
        public TableRow ovTBR_Cpf => FindViewById<TableRow>(Resource.Id.ovTBR_Cpf);

        public DCTextView ovLBL_Cpf => FindViewById<DCTextView>(Resource.Id.ovLBL_Cpf);

        public CustomFormEditText ovTXT_Cpf => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cpf);

        public TableRow ovTBR_Telefone => FindViewById<TableRow>(Resource.Id.ovTBR_Telefone);

        public DCTextView ovLBL_Telefone => FindViewById<DCTextView>(Resource.Id.ovLBL_Telefone);

        public CustomFormEditText ovTXT_Telefone => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Telefone);

        public TableRow ovTBR_Celular => FindViewById<TableRow>(Resource.Id.ovTBR_Celular);

        public DCTextView ovLBL_Celular => FindViewById<DCTextView>(Resource.Id.ovLBL_Celular);

        public CustomFormEditText ovTXT_Celular => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Celular);

        public TableRow ovTBR_Endereco => FindViewById<TableRow>(Resource.Id.ovTBR_Endereco);

        public DCTextView ovLBL_Endereco => FindViewById<DCTextView>(Resource.Id.ovLBL_Endereco);

        public CustomFormEditText ovTXT_Endereco => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Endereco);

        public TableRow ovTBR_Bairro => FindViewById<TableRow>(Resource.Id.ovTBR_Bairro);

        public DCTextView ovLBL_Bairro => FindViewById<DCTextView>(Resource.Id.ovLBL_Bairro);

        public CustomFormEditText ovTXT_Bairro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Bairro);

        public TableRow ovTBR_Cep => FindViewById<TableRow>(Resource.Id.ovTBR_Cep);

        public DCTextView ovLBL_Cep => FindViewById<DCTextView>(Resource.Id.ovLBL_Cep);

        public CustomFormEditText ovTXT_Cep => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cep);
      
        public TableRow ovTBR_Cidade => FindViewById<TableRow>(Resource.Id.ovTBR_Cidade);

        public DCTextView ovLBL_Cidade => FindViewById<DCTextView>(Resource.Id.ovLBL_Cidade);

        public CustomFormEditText ovTXT_Cidade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cidade);

        public TableRow ovTBR_Regiao => FindViewById<TableRow>(Resource.Id.ovTBR_Regiao);

        public DCTextView ovLBL_Regiao => FindViewById<DCTextView>(Resource.Id.ovLBL_Regiao);

        public CustomFormEditText ovTXT_Regiao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Regiao);

        #endregion screenFields

        #region Adds
              
        /// <summary>
        /// Built in OnCreate from the items under ovTL_Parent, after PreencherTela has set the
        /// required flags and hidden rows. Salvar passes this same list to fv.Validate.
        /// </summary>
        public List<ItemForm> formElements { get; set; } = new List<ItemForm>();

        /// <summary>
        /// Evaluated on every read by asking MobileContext for the nomenclature, with the
        /// nome_conta string resource as the argument. It becomes the text of the partner radio
        /// button.
        /// </summary>
        string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.nome_conta)); 

        //indica se irá, ou não, realizar a validação do cpf/cnpj. Fora do repositório Trdz, caso exista algum cliente que não queira,
        //ela deverá inserir nos parâmetros gerais de empresa a configuração DESABILITAR_VALIDACAO_CPF_CNPJ para 1.
        //Essa configuração existe para solucionar/ajudar/contornar problemas em ambientes produção/treinamento de clientes que aceitem o CPF/CNPJ do modo que foi digitado,
        //em detrimento á validar o valor alvo.
        bool isValidacaoCPFCNPJDesabilitada = "1".Equals(DataUtils.GetParameterValue("DESABILITAR_VALIDACAO_CPF_CNPJ", Contexto.Instance.IDFilial));

        #endregion

        /// <summary>
        /// Tells the shared checked-change handler which radio raised the event. PROSPECT leads to
        /// TipoConverter 1 and PARCEIRO to 2.
        /// </summary>
        private enum TipoParceiroRadio
        {
            PROSPECT,
            PARCEIRO
        }

        /// <summary>
        /// FISICA leads to TipoPessoa 1 with CPF rules on the document field. JURIDICA leads to 2
        /// with CNPJ rules.
        /// </summary>
        private enum TipoPessoaRadio
        {
            FISICA,
            JURIDICA
        }

        /// <summary>
        /// Passes the act_leadconverter string resource, an empty string and two false flags to
        /// CRMActivity. All view setup waits for OnCreate, because views exist only after the
        /// layout is loaded there.
        /// </summary>
        public LeadConverterActivity() : base(Resource.String.act_leadconverter, string.Empty, false, false)
        {
        }

        #region events

        /// <summary>
        /// The order matters here: the handlers are attached before PreencherTela. The radios
        /// checked during filling then raise CheckedChange and write TipoConverter and TipoPessoa
        /// into the container. Without this order those values would keep whatever
        /// PreencheConverterContainer put there.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When FechandoActivity returns true, no layout is loaded and no handler is attached.
            // OnCreateOptionsMenu makes the same check.
            if (FechandoActivity())
            {
                return;
            }

            SetContentView(Resource.Layout.leadconverteractivity);
                       
            // Both radios share one handler, each passing its own enum value. The handler writes
            // only for the radio whose Checked is true.
            ovRB_Prospect.CheckedChange += delegate (object s1, CompoundButton.CheckedChangeEventArgs e1) { OvRB_TipoParceiro_CheckedChange(s1, e1, TipoParceiroRadio.PROSPECT); };
            ovRB_Parceiro.CheckedChange += delegate (object s1, CompoundButton.CheckedChangeEventArgs e1) { OvRB_TipoParceiro_CheckedChange(s1, e1, TipoParceiroRadio.PARCEIRO); };
          
            // The CEP mask runs after every text change, including the text set by AplicarValores.
            ovTXT_Cep.AfterTextChanged += ovTXT_Cep_AfterTextChanged;

            // Used only to read the phone mask setting below.
            ConfiguracoesBO configuracoesBO = new ConfiguracoesBO();

            ovRB_Fisica.CheckedChange += delegate (object s1, CompoundButton.CheckedChangeEventArgs e1) { OvRB_TipoPessoa_CheckedChange(s1, e1, TipoPessoaRadio.FISICA); };
            ovRB_Juridica.CheckedChange += delegate (object s1, CompoundButton.CheckedChangeEventArgs e1) { OvRB_TipoPessoa_CheckedChange(s1, e1, TipoPessoaRadio.JURIDICA); };
            
            // CPF mode is the starting state of the document field. CPF_TextChanged is replaced by
            // CNPJ_TextChanged only when the company radio becomes checked.
            ovTXT_Cpf.TextChanged += CPF_TextChanged;
            ovTXT_Cpf.attr_isRequired = true;

			//Se o telefone nao for configurado pra desabilitar a mascara entao segue com a mascara
			Configuracao configTelefone = configuracoesBO.GetConfiguracao(DCConfiguracao.DESABILIAR_MASCARA_TELEFONE);
			// A missing configuration counts the same as "0", so the masks stay on unless the
			// setting holds another value. For example, Valor "1" leaves both phone fields without
			// a mask.
			if (configTelefone == null || configTelefone.Valor == "0")
			{
				ovTXT_Celular.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
				ovTXT_Telefone.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
			}
            // City and region are picked from lists in popups, not typed. The picked entity and
            // its ID go into the container.
            ovTXT_Cidade.Click += OvTXT_Cidade_Click;
            ovTXT_Regiao.Click += OvTXT_Regiao_Click;

            // PreencherTela contains no await, so it runs to the end before the next line even
            // though it returns a Task. The validation list below is therefore built after labels,
            // visibility and required flags are set.
            PreencherTela();
            // The list built from ovTL_Parent is kept in formElements so that Salvar validates the
            // same items.
            formElements = el.ItensMenu(ovTL_Parent);
            // LeadController.IsVisualizar is also what hides the save menu item in
            // OnCreateOptionsMenu.
            fv.PrepareValidation(formElements, LeadController.IsVisualizar, true);

        }

        /// <summary>
        /// Any exception in these steps stops the remaining ones and is shown as a message. For
        /// example, a failure in ConfiguraInformacoesPrincipais leaves the form without values,
        /// because AplicarValores never runs.
        /// </summary>
        private async Task PreencherTela()
        {
            try
            {
                // Must come first, because every following step reads ContainerCadastroLead and
                // its ContainerConverterLead.
                LeadController.PreencheConverterContainer();
                ConfiguraInformacoesPrincipais();
                ConfiguraInformacoesPessoaFisicaJuridica();
                ConfiguraInformacoesDeEndereco();
                // Runs after the configure steps, so the person-type radios it checks fire their
                // handlers once the labels are already in place.
                AplicarValores();
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        /// <summary>
        /// Returning false when the activity is closing means Android shows no menu.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            iMenu = menu;

            MenuInflater.Inflate(Resource.Menu.leadconverterconfig_menu, menu);
            // In view mode the save item is hidden, so the save flow in OnOptionsItemSelected
            // cannot be started.
            menu.FindItem(Resource.Id.mnu_salvar).SetVisible(!LeadController.IsVisualizar);

            return base.OnCreateOptionsMenu(menu);

        }

        /// <summary>
        /// Only the save item starts work. The method then goes straight on to
        /// base.OnOptionsItemSelected and does not wait for Salvar, which runs in the async lambda.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mnu_salvar)
            {
				// Salvar must return true before the sales configuration is read. A failed
				// validation or save leaves the screen open with its message or field error.
				RunOnUiThread(async () =>
				{
					if (await Salvar())
					{
						ConfiguradorLeadBO configuradorBO = new ConfiguradorLeadBO();
						ConfiguradorLeadSales configConversao = configuradorBO.GetByIDGrupoEmpresarial();

						// Only SimNaoEnum.Sim asks about adding an opportunity. Any other value
						// finishes the activity with Ok at once.
						if (configConversao.ExibirMensagemAdicionarOportunidadeAoConverter == SimNaoEnum.Sim)
						{
							abreConfirmacao(TZ.TXT_OPORTUNIDADE(), TZ.MSG_DESEJA_ADICIONAR_OPORTUNIDADE_AO_LEAD_CONVERTIDO(),
								delegate (object s1, DialogClickEventArgs e1)
								{
									// The activity stays open here. The funnel dialog either opens
									// OportunidadeActivity or, through its other button, finishes
									// with Ok.
									AbrirSeletorFunil();
								},
								delegate (object s1, DialogClickEventArgs e1)
								{
									// Ok is set before Finish so the calling screen receives it as
									// the result.
									SetResult(Result.Ok);
									Finish();
								});
						}
						else
						{
							SetResult(Result.Ok);
							Finish();
						}
					}
				});
            }

            // Runs for every item, including the save item after its work has been queued.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Returns true only when every check passes and SalvarLead finishes without an exception.
        /// The progress dialog is dismissed in the finally block on every path, including the early
        /// returns.
        /// </summary>
        public async Task<bool> Salvar()
        {
            var tpd = new TransparentProgressDialog(this, Resource.Drawable.Progress);
            tpd.Show();


            try
            {
                // The first and broadest check. If fv.Validate reports a failure, nothing is
                // copied into the container and nothing is saved.
                if (!fv.Validate(formElements))
                {
                    return false;
                }

                // The error text uses the configured email nomenclature, or TZ.TXT_EMAIL() when
                // none is set, which is the same choice used for the field label.
                if (!CRM.Entidades.DCUtils.ValidaEmail(ovTXT_Email.Text))
                {
                    string campo = (LeadController.ContainerCadastroLead.ConfiguradorLead.EmailNomenclatura.IsNullOrEmpty()) ? TZ.TXT_EMAIL() : LeadController.ContainerCadastroLead.ConfiguradorLead.EmailNomenclatura;
                    ovTXT_Email.Error = campo + " " + TZ.TXT_INVALIDO_GENERICO() + ".";
                    ovTXT_Email.RequestFocus();
                    return false;
                }

                // Must run before the document checks, because they read CPF and CNPJ from the
                // container, not from the field.
                AtualizaValoresContainer();

                // The flag holds true when the parameter DESABILITAR_VALIDACAO_CPF_CNPJ is "1", so
                // this branch runs only when validation is not disabled. Any
                // other value, including a missing one, keeps the CPF/CNPJ check active.
                if (!isValidacaoCPFCNPJDesabilitada)
                {
                    //Valida os campos do CPF/CNPJ
                    if (LeadController.ContainerCadastroLead.ContainerConverterLead.TipoPessoa == 1)
                    {
                        //Caso esteja bloqueado edição do cpf/cnpj no cadastro do parceiro, inicializa essa variável como true, para não cair na validação do a seguir.
                        bool cpfValido = false;

                        //DESENVOLVIMENTO PARA PERU
                        if (LeadController.ContainerCadastroLead.BloquearEdicaoCPFCNPJ == 1)
                        {
                            cpfValido = true;
                        }
                        else
                        {
                            // UtilizaRUC 0 checks a CPF, 1 runs ValidaRUC, and 2 accepts the
                            // value. Any other value leaves cpfValido false, so the save is
                            // refused with the field error. For example, UtilizaRUC 3 stops the
                            // save.
                            switch (LeadController.ContainerCadastroLead.UtilizaRUC)
                            {
                                case 0:
                                    cpfValido = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.ValidarCPF(LeadController.ContainerCadastroLead.ContainerConverterLead.CPF);
                                    break;
                                case 1:
                                    cpfValido = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.ValidaRUC(LeadController.ContainerCadastroLead.ContainerConverterLead.CPF, 11);
                                    break;
                                case 2:
                                    cpfValido = true;//CE não cai na validação de cpf/cnpj.
                                    break;
                            }

                        }


                        // The error is set on the shared document field, labelled with the CPF
                        // nomenclature.
                        if (!cpfValido)
                        {
                            ovTXT_Cpf.Error = MobileContext.Instance.getNomenclaturaCPF() + " " + TZ.TXT_INVALIDO_GENERICO() + ".";
                            ovTXT_Cpf.RequestFocus();
                            return false;
                        }
                    }
                    else
                    {
                        // Unlike the person branch, cnpjValido starts true. A UtilizaRUC value
                        // outside 0 to 2 therefore lets the save continue.
                        bool cnpjValido = true;

                        switch (LeadController.ContainerCadastroLead.UtilizaRUC)
                        {
                            case 0:
                                cnpjValido = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.ValidarCNPJ(LeadController.ContainerCadastroLead.ContainerConverterLead.CNPJ);
                                break;
                            case 1:
                                cnpjValido = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.ValidaRUC(LeadController.ContainerCadastroLead.ContainerConverterLead.CNPJ, 11);
                                break;
                            case 2:
                                cnpjValido =true;
                                break;

                        }

                        // A company failure is reported as a message, not as a field error, but
                        // focus still moves to the shared document field.
                        if (!cnpjValido)
                        {
                            DroidUtils.MostraMensagem(MobileContext.Instance.getNomenclaturaCNPJ() + " " + "{TZ_MSG_INVALIDO}" + ".");
                            ovTXT_Cpf.RequestFocus();
                            return false;
                        }
                    }
                }

                // Reached only when every check above has passed or the document check is switched
                // off. If SalvarLead throws, the catch shows the message and returns false, so the
                // success message never appears.
                LeadController.AtualizaContainerLeadComConverter();
                
                await LeadController.SalvarLead(true);
                // Shown while the progress dialog is still up; the dialog is dismissed in finally.
                DroidUtils.MostraMensagem(TZ.MSG_CONVERTIDO_SUCESSO());
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
                return false;
            }

            finally
            {
                // Runs after the return value is chosen, so both the early returns and the
                // exception path close the progress dialog.
                tpd.Dismiss();
            }

            return true;
        }


        //Aplica os valores do back-end na tela.
        private void AplicarValores()
        {
            // The document field is not filled here. Checking a person-type radio below clears it
            // through OvRB_TipoPessoa_CheckedChange.
            ContainerConverterLead container = LeadController.ContainerCadastroLead.ContainerConverterLead;

            ovTXT_Nome.Text = container.Nome;
            ovTXT_Email.Text = container.Email;
            ovTXT_HomePage.Text = container.HomePage;
            ovTXT_Facebook.Text = container.Facebook;
            ovTXT_Instagram.Text = container.Instagram;
            ovTXT_Linkedin.Text = container.Linkedin;
            // Checking a radio raises CheckedChange when its state changes, so TipoPessoa 1 or 2
            // is written back by the handler and the document field switches mode. A TipoPessoa
            // that is neither 1 nor 2 checks neither radio, and the field keeps the CPF mode set
            // in OnCreate.
            ovRB_Fisica.Checked = container.TipoPessoa == 1;
            ovRB_Juridica.Checked = container.TipoPessoa == 2;
            ovTXT_Telefone.Text = container.Telefone;
            ovTXT_Celular.Text = container.Celular;
            ovTXT_Endereco.Text = container.Endereco;
            ovTXT_Bairro.Text = container.Bairro;
            // The city text is the description of the selected entity, or empty when there is
            // none.
            ovTXT_Cidade.Text = container.CidadeEntidade != null ? container.CidadeEntidade.Descricao : null;
            ovTXT_Cep.Text = container.CEP;
        }

        //Atualizados os valores no container do conversor.
        private void AtualizaValoresContainer()
        {
            LeadController.ContainerCadastroLead.ContainerConverterLead.Nome = ovTXT_Nome.Text;
            LeadController.ContainerCadastroLead.ContainerConverterLead.Email = ovTXT_Email.Text;
            LeadController.ContainerCadastroLead.ContainerConverterLead.HomePage = ovTXT_HomePage.Text;
            LeadController.ContainerCadastroLead.ContainerConverterLead.Facebook = ovTXT_Facebook.Text;
            LeadController.ContainerCadastroLead.ContainerConverterLead.Instagram = ovTXT_Instagram.Text;
            LeadController.ContainerCadastroLead.ContainerConverterLead.Linkedin = ovTXT_Linkedin.Text;
            // CPF and CNPJ both receive the same text from the shared field. Salvar chooses which
            // one to validate by TipoPessoa.
            LeadController.ContainerCadastroLead.ContainerConverterLead.CPF = ovTXT_Cpf.Text;
            LeadController.ContainerCadastroLead.ContainerConverterLead.CNPJ = ovTXT_Cpf.Text;
            LeadController.ContainerCadastroLead.ContainerConverterLead.Telefone = ovTXT_Telefone.Text;
            LeadController.ContainerCadastroLead.ContainerConverterLead.Celular = ovTXT_Celular.Text;
            LeadController.ContainerCadastroLead.ContainerConverterLead.Endereco = ovTXT_Endereco.Text;
            LeadController.ContainerCadastroLead.ContainerConverterLead.Bairro = ovTXT_Bairro.Text;
            LeadController.ContainerCadastroLead.ContainerConverterLead.CEP = ovTXT_Cep.Text;
        }


        #region ConfiguraInformacoesPrincipais - configura os componentes de acordo com o ConfiguradorLead
        /// <summary>
        /// Sets which conversion target can be chosen, the name field, and the rows for email and
        /// web profiles, all from ConfiguradorLead.
        /// </summary>
        private void ConfiguraInformacoesPrincipais()
        {
            ovRB_Parceiro.Text = nomenclaturaParceiro;

            // SomenteParceiro hides the prospect option and checks partner. SomenteProspect does
            // the reverse. Any other value shows both options with prospect checked. Each check
            // raises the radio handler, which sets TipoConverter to 2 or 1.
            switch (LeadController.ContainerCadastroLead.ConfiguradorLead.ConversoesPermitidas)
            {
                case ConversoesPermitidasLeadEnum.SomenteParceiro:
                    ovRB_Prospect.Visibility = ViewStates.Gone;
                    ovRB_Parceiro.Checked = true;
                    break;
                case ConversoesPermitidasLeadEnum.SomenteProspect:
                    ovRB_Parceiro.Visibility = ViewStates.Gone;
                    ovRB_Prospect.Checked = true;
                    break;
                default:
                    ovRB_Prospect.Checked = true;
                    ovRB_Parceiro.Checked = false;
                    break;
            }


            #region configura Nome

            // Every label in these methods follows one rule: a non-empty nomenclature replaces the
            // label, otherwise the layout's text stays.
            ovLBL_Nome.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.NomeNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.NomeNomenclatura : ovLBL_Nome.Text;

            //Nao tem opção para deixar esconder pois o nome sempre sera visivel.
            ovTXT_Nome.attr_isRequired = true;
            #endregion

            #region configura Email
            // Every Exibir setting follows the same rule. Esconder hides the whole row,
            // Obrigatorio makes the field required, and any other value shows it as optional. For
            // example, EmailExibir Obrigatorio sets attr_isRequired to true.
            if (LeadController.ContainerCadastroLead.ConfiguradorLead.EmailExibir != ConfiguracaoExibicaoSeletor.Esconder)
            {
                ovLBL_Email.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.EmailNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.EmailNomenclatura : ovLBL_Email.Text;
                ovTXT_Email.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.EmailExibir == ConfiguracaoExibicaoSeletor.Obrigatorio;
            }
            else
                ovTBR_Email.Visibility = ViewStates.Gone;
            #endregion

            #region configura HomePage
            if (LeadController.ContainerCadastroLead.ConfiguradorLead.HomePageExibir != ConfiguracaoExibicaoSeletor.Esconder)
            {
                ovLBL_HomePage.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.HomePageNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.HomePageNomenclatura : ovLBL_HomePage.Text;
                ovTXT_HomePage.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.HomePageExibir == ConfiguracaoExibicaoSeletor.Obrigatorio;
            }
            else
                ovTBR_HomePage.Visibility = ViewStates.Gone;
            #endregion

            #region configura Facebook
            if (LeadController.ContainerCadastroLead.ConfiguradorLead.FacebookExibir != ConfiguracaoExibicaoSeletor.Esconder)
            {
                ovLBL_Facebook.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.FacebookNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.FacebookNomenclatura : ovLBL_Facebook.Text;
                ovTXT_Facebook.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.FacebookExibir == ConfiguracaoExibicaoSeletor.Obrigatorio;
            }
            else
                ovTBR_Facebook.Visibility = ViewStates.Gone;
            #endregion

            #region configura Instagram
            if (LeadController.ContainerCadastroLead.ConfiguradorLead.InstagramExibir != ConfiguracaoExibicaoSeletor.Esconder)
            {
                ovLBL_Instagram.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.InstagramNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.InstagramNomenclatura : ovLBL_Instagram.Text;
                ovTXT_Instagram.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.InstagramExibir == ConfiguracaoExibicaoSeletor.Obrigatorio;
            }
            else
                ovTBR_Instagram.Visibility = ViewStates.Gone;
            #endregion

            #region configura Linkedin
            if (LeadController.ContainerCadastroLead.ConfiguradorLead.LinkedinExibir != ConfiguracaoExibicaoSeletor.Esconder)
            {
                ovLBL_Linkedin.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.LinkedinNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.LinkedinNomenclatura : ovLBL_Linkedin.Text;
                ovTXT_Linkedin.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.LinkedinExibir == ConfiguracaoExibicaoSeletor.Obrigatorio;
            }
            else
                ovTBR_Linkedin.Visibility = ViewStates.Gone;
            #endregion
        }
        #endregion

        #region ConfiguraInformacoesPessoaFisicaJuridica  - configura os componentes de acordo com o ConfiguradorLead
        /// <summary>
        /// The document field has no Exibir setting. It stays visible, and OnCreate makes it
        /// required.
        /// </summary>
        private void ConfiguraInformacoesPessoaFisicaJuridica()
        {
            // Matches the CPF mode the field starts in. The company radio's handler replaces this
            // label with the CNPJ nomenclature.
            ovLBL_Cpf.Text = MobileContext.Instance.getNomenclaturaCPF();

            #region configura telefone
            if (LeadController.ContainerCadastroLead.ConfiguradorLead.TelefoneExibir != ConfiguracaoExibicaoSeletor.Esconder)
            {
                ovLBL_Telefone.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.TelefoneNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.TelefoneNomenclatura : ovLBL_Telefone.Text;
                ovTXT_Telefone.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.TelefoneExibir == ConfiguracaoExibicaoSeletor.Obrigatorio;
            }
            else
                ovTBR_Telefone.Visibility = ViewStates.Gone;
            #endregion

            #region configura celular
            if (LeadController.ContainerCadastroLead.ConfiguradorLead.CelularExibir != ConfiguracaoExibicaoSeletor.Esconder)
            {
                ovLBL_Celular.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.CelularNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.CelularNomenclatura : ovLBL_Celular.Text;
                ovTXT_Celular.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.CelularExibir == ConfiguracaoExibicaoSeletor.Obrigatorio;
            }
            else
                ovTBR_Celular.Visibility = ViewStates.Gone;
            #endregion
        }
        #endregion

        #region ConfiguraInformacoesDeEndereco  - configura os componentes de acordo com o ConfiguradorLead
        /// <summary>
        /// Address, city and region have no Exibir setting and are always required. Neighbourhood
        /// and CEP follow the shared Esconder/Obrigatorio rule.
        /// </summary>
        private void ConfiguraInformacoesDeEndereco()
        {
            ovLBL_Endereco.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.EnderecoNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.EnderecoNomenclatura : ovLBL_Endereco.Text;
            ovTXT_Endereco.attr_isRequired = true;

            #region configura bairro
            if (LeadController.ContainerCadastroLead.ConfiguradorLead.BairroExibir != ConfiguracaoExibicaoSeletor.Esconder)
            {
                ovLBL_Bairro.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.BairroNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.BairroNomenclatura : ovLBL_Bairro.Text;
                ovTXT_Bairro.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.BairroExibir == ConfiguracaoExibicaoSeletor.Obrigatorio;
            }
            else
                ovTBR_Bairro.Visibility = ViewStates.Gone;
            #endregion

            #region configura cep
            if (LeadController.ContainerCadastroLead.ConfiguradorLead.CepExibir != ConfiguracaoExibicaoSeletor.Esconder)
            {
                ovLBL_Cep.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.CepNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.CepNomenclatura : ovLBL_Cep.Text;
                ovTXT_Cep.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.CepExibir == ConfiguracaoExibicaoSeletor.Obrigatorio;
            }
            else
                ovTBR_Cep.Visibility = ViewStates.Gone;
            #endregion

            // The region label has no nomenclature setting and keeps the layout text.
            ovLBL_Cidade.Text = !LeadController.ContainerCadastroLead.ConfiguradorLead.CidadeNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.CidadeNomenclatura : ovLBL_Cidade.Text;
            ovTXT_Cidade.attr_isRequired = true;
            ovTXT_Regiao.attr_isRequired = true;
        }
        #endregion

        /// <summary>
        /// Android raises CheckedChange both for the radio being unchecked and for the one being
        /// checked. Only the checked one writes, so TipoConverter ends as the newly picked option.
        /// The cast means these radios must be DCRadioButton in the layout, or the cast throws.
        /// </summary>
        private void OvRB_TipoParceiro_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e, TipoParceiroRadio tipoParceiro)
        {
            //Verifica se é tipo parceiro, e se o radiobutton está selecionado, e adiciona o valor ao container
            if (((DCRadioButton)sender).Checked && tipoParceiro == TipoParceiroRadio.PROSPECT)
            {
                LeadController.ContainerCadastroLead.ContainerConverterLead.TipoConverter = 1;
            }
            else if (((DCRadioButton)sender).Checked && tipoParceiro == TipoParceiroRadio.PARCEIRO)
            {
                LeadController.ContainerCadastroLead.ContainerConverterLead.TipoConverter = 2;
            }
        }

        /// <summary>
        /// Runs for both radios on every switch, once for the one being unchecked and once for the
        /// one being checked.
        /// </summary>
        private void OvRB_TipoPessoa_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e, TipoPessoaRadio tipoPessoa)
        {
            // Clears the field on every state change, so a document typed in one mode is dropped
            // when the person type changes.
            ovTXT_Cpf.Text = string.Empty;

            if (((DCRadioButton)sender).Checked && tipoPessoa == TipoPessoaRadio.JURIDICA)
            {
                // Removing the CPF handler before adding the CNPJ one means only the CNPJ handler
                // is attached afterwards.
                ovTXT_Cpf.TextChanged -= CPF_TextChanged;
                ovTXT_Cpf.TextChanged += CNPJ_TextChanged;
                ovLBL_Cpf.Text = MobileContext.Instance.getNomenclaturaCNPJ();
                ovTXT_Cpf.attr_validation = "cnpj";
                ovTXT_Cpf.attr_maxLength = 18;
                // SetFilters replaces the field's whole filter array with one length filter. This
                // allows 18 characters for a company and 14 for a person.
                ovTXT_Cpf.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(18) });
                ovTXT_Cpf.Commit();

                // TipoPessoa becomes 2 for a company here, the value AplicarValores checks for the
                // company radio. The save validation tests only for 1, so any value other than
                // 1 goes down the company branch.
                LeadController.ContainerCadastroLead.ContainerConverterLead.TipoPessoa = 2;
            }
            else if (((DCRadioButton)sender).Checked && tipoPessoa == TipoPessoaRadio.FISICA)
            {
                ovTXT_Cpf.TextChanged -= CNPJ_TextChanged;
                ovTXT_Cpf.TextChanged += CPF_TextChanged;
                ovLBL_Cpf.Text = MobileContext.Instance.getNomenclaturaCPF();
                ovTXT_Cpf.attr_validation = "cpf";
                ovTXT_Cpf.attr_maxLength = 14;
                ovTXT_Cpf.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(14) });
                ovTXT_Cpf.Commit();

                LeadController.ContainerCadastroLead.ContainerConverterLead.TipoPessoa = 1;
            }
        }

        /// <summary>
        /// A new MascaraUtils is created on each change and formats the edit text that raised the
        /// event.
        /// </summary>
        void ovTXT_Cep_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            MascaraUtils mascara = new MascaraUtils();
            mascara.MascaraCep((EditText)sender);
        }

        /// <summary>
        /// Shared by the phone and mobile fields. It is attached in OnCreate only when the phone
        /// mask is not switched off.
        /// </summary>
        void ovTXT_Fone_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            MascaraUtils mascara = new MascaraUtils();
            mascara.MascaraTelefone((EditText)sender);
        }

        /// <summary>
        /// The city list comes from CidadeBO().GetList() through DroidUtils.EditText. The result is
        /// shown in a popup titled with the configured city nomenclature, or TZ.TXT_CIDADE() when
        /// that equals String.Empty.
        /// </summary>
        private async void OvTXT_Cidade_Click(object sender, EventArgs e)
        {
            List<Cidade> vc = await DroidUtils.EditText(() => { return new CidadeBO().GetList(); }, sender);
            var descricao = LeadController.ContainerCadastroLead.ConfiguradorLead.CidadeNomenclatura != String.Empty ? LeadController.ContainerCadastroLead.ConfiguradorLead.CidadeNomenclatura : TZ.TXT_CIDADE();

            abreSeletorPopup(descricao, vc, sender, delegate (object s1, AdapterView.ItemClickEventArgs e1)
            {
                // Selecting a city stores the entity, its IDCidade and its description together.
                // The last delegate clears all three.
                LeadController.ContainerCadastroLead.ContainerConverterLead.CidadeEntidade = ObjectTypeHelper.Cast<Cidade>(e1.Parent.GetItemAtPosition(e1.Position));

                //seta no ID para futuramente salvar em IDCidade do lead.
                LeadController.ContainerCadastroLead.ContainerConverterLead.IDCidade = LeadController.ContainerCadastroLead.ContainerConverterLead.CidadeEntidade.IDCidade;
                ((EditText)sender).Text = LeadController.ContainerCadastroLead.ContainerConverterLead.CidadeEntidade.Descricao;
            }, () => { return DBNull.Value; }, null, delegate (object s1, DialogClickEventArgs e1)
            {
                LeadController.ContainerCadastroLead.ContainerConverterLead.CidadeEntidade = null;

                //seta no ID para futuramente salvar em IDCidade do lead.
                LeadController.ContainerCadastroLead.ContainerConverterLead.IDCidade = null;
                ((EditText)sender).Text = null;
            });
        }

        /// <summary>
        /// Only regions returned for the container's IDUsuario are offered. IDUsuario.Value
        /// requires IDUsuario to have a value, or it throws InvalidOperationException.
        /// </summary>
        private async void OvTXT_Regiao_Click(object sender, EventArgs e)
        {
            //Pega somente as regioes do vendedor
            List<Regiao> vc = await DroidUtils.EditText(() => { return new RegiaoBO().GetVigentesPorIDUsuario(LeadController.ContainerCadastroLead.ContainerConverterLead.IDUsuario.Value); }, sender);

            var descricao = TZ.TXT_REGIAO();
            abreSeletorPopup(descricao, vc, (View)sender, delegate (object s1, AdapterView.ItemClickEventArgs e1)
            {
                // The region entity, IDRegiao and the field text are set together on selection and
                // cleared together by the last delegate.
                LeadController.ContainerCadastroLead.ContainerConverterLead.RegiaoEntidade = ObjectTypeHelper.Cast<Regiao>(e1.Parent.GetItemAtPosition(e1.Position));
                //seta no ID para futuramente salvar em IDRegiao do lead.
                LeadController.ContainerCadastroLead.ContainerConverterLead.IDRegiao = LeadController.ContainerCadastroLead.ContainerConverterLead.RegiaoEntidade.IDRegiao;
                ((EditText)sender).Text = LeadController.ContainerCadastroLead.ContainerConverterLead.RegiaoEntidade.Descricao;
            }, () => { return DBNull.Value; }, null, delegate (object s1, DialogClickEventArgs e1)
            {
                LeadController.ContainerCadastroLead.ContainerConverterLead.RegiaoEntidade = null;

                //seta no ID para futuramente salvar em IDRegiao do lead.
                LeadController.ContainerCadastroLead.ContainerConverterLead.IDRegiao = null;
                ((EditText)sender).Text = null;
            });
        }

        /// <summary>
        /// Returns null on every path. Its caller in OnOptionsItemSelected does not use the result.
        /// </summary>
        private Task<ContainerCadastroLeadListagemFiltros> AbrirSeletorFunil()
        {
			// -1 means no funnel chosen. The lambdas below capture this local, so selecting or
			// clearing the funnel changes what the positive button sees.
			long IDFunil = -1;
			View filterView = null;
			try
			{
				using(var layoutInflater = LayoutInflater)
				using(filterView = layoutInflater.Inflate(Resource.Layout.layout_seletorfunillead, null))
				{
					var ovTXT_Funil = filterView.FindViewById<EditText>(Resource.Id.ovTXT_Funil);
					ovTXT_Funil.Click += async delegate (object sender, EventArgs e)
					{
						await DroidUtils.EditText(delegate() {
							return new OportunidadeFunilBO().GetFunis();
						}, sender,true);
						List<OportunidadeFunil> vc = new OportunidadeFunilBO().GetFunis();
						abreSeletorPopup(TZ.TXT_FUNIL(), vc, (View)sender, delegate (object s1, AdapterView.ItemClickEventArgs e1)
						{
							OportunidadeFunil funil = ObjectTypeHelper.Cast<OportunidadeFunil>(e1.Parent.GetItemAtPosition(e1.Position));
							// Keeps the chosen funnel's ID for the positive button and shows its
							// name in the field.
							IDFunil = funil.idoportunidade_funil;
							((EditText)sender).Text = funil.Nome;
						}, () => { return DBNull.Value; },null, delegate (object s1, DialogClickEventArgs e1)
						{
                            ovTXT_Funil.Text = null;
							IDFunil = -1;
						});
					}; 
				

					AlertDialog.Builder builder = new AlertDialog.Builder(this);
					builder.SetView(filterView);
					builder.SetTitle(Resource.String.filter_title);
					builder.SetCancelable(false);
					// The empty delegate only creates the button. Its real Click handler is
					// attached after Show.
					builder.SetPositiveButton(GetString(Resource.String.prosseguir), delegate { });
					// Finishes with Ok without opening an opportunity, since the lead is already
					// saved.
					builder.SetNegativeButton(GetString(Resource.String.filter_limpar), async delegate(object sender, DialogClickEventArgs args)
					{
						((AlertDialog)sender).Dismiss();

						SetResult(Android.App.Result.Ok);
						Finish();
					});

					var alertDialog = builder.Create();
					alertDialog.Show();

					// A Click handler attached to the shown dialog's button replaces the dialog's
					// own handler, so the dialog no longer closes by itself. It stays open when no
					// funnel is chosen, and it is closed explicitly on success.
					alertDialog.GetButton((int)DialogButtonType.Positive).Click += delegate
					{
						// With IDFunil still -1 the dialog stays open and a message asks for the
						// funnel.
						if (IDFunil != -1)
						{
							Intent activityOportunidade = new Intent(this, typeof(OportunidadeActivity));
							// The saved lead is found through
							// ContainerConverterLead.IDUltimoLeadSalvo. If its IDParceiro is null,
							// -1 is passed to ParceiroBO.Get.
							var lead = new LeadBO().GetLead(ContainerConverterLead.IDUltimoLeadSalvo);
							// The partner's first location supplies idLocal. All IDs are passed as
							// int extras with Convert.ToInt32, which throws OverflowException for
							// a value outside the int range.
							Parceiro parceiro = new ParceiroBO().Get(lead.IDParceiro ?? -1);
							Local local = new LocalBO().GetPrimeiroLocalDoParceiro(parceiro.IDParceiro);
							activityOportunidade.PutExtra("idFunil", Convert.ToInt32(IDFunil));
							activityOportunidade.PutExtra("idParceiro", Convert.ToInt32(parceiro.IDParceiro));
							activityOportunidade.PutExtra("idLocal", Convert.ToInt32(local.IDLocal));
							activityOportunidade.PutExtra("posicaoAtual", -1);
							activityOportunidade.PutExtra("IDLead", Convert.ToInt32(lead.IDLead));
							// Dismissed here because the replaced Click handler stops the dialog
							// from closing by itself.
							alertDialog.Dismiss();
							DroidUtils.AbreActivity(activityOportunidade);
						}
						else
						{
							// The message joins two TZ strings with a space.
							DroidUtils.MostraMensagem(TZ.MSG_PREENCHAOCAMPO()+" "+TZ.TXT_FUNIL());

						}
					};
				}
			}
			catch
			{
			}
			// Reached after the dialog is shown, or after any exception is caught.
			return null;
        }

        /// <summary>
        /// Back asks for confirmation instead of leaving at once. Answering no keeps the screen
        /// with its values.
        /// </summary>
        public override void OnBackPressed()
        {
            abreConfirmacao(Resource.String.filter_title, Resource.String.msg_confirmacao_erros, delegate (object s1, DialogClickEventArgs e1)
            {
                // Resets the converter flag before leaving with Canceled, so LeadController is no
                // longer left in convert mode.
                LeadController.IsConverter = false;
                SetResult(Result.Canceled);
                base.OnBackPressed();
            }, delegate (object s1, DialogClickEventArgs e1) { });
        }
    
        /// <summary>
        /// Any result delivered to this activity finishes it with Ok, whatever the request code or
        /// result code.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

				SetResult(Result.Ok);
				Finish();
        }
        #endregion
    }
}
