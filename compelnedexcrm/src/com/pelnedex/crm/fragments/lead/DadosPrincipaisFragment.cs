/*
 * Shows and edits the main data of a lead, the one held in LeadController.ContainerCadastroLead,
 * on a form whose rows are renamed, made required or hidden according to that container's
 * ConfiguradorLead. OnCreateView must inflate the layout first, because every view property looks
 * its widget up in that view. PreparaTela then configures the rows, fills them from an existing
 * lead, builds the dynamic additional fields and wires the masks and selector popups. The popups
 * write the chosen entity and its id straight into the shared lead. Salvar validates the form and
 * copies the typed text and the dynamic values back into the same lead only when every check
 * passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.activities.lead;
using com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Microsoft.CSharp.RuntimeBinder;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.fragments.lead
{
    public class DadosPrincipaisFragment : CRMFragment
	{
		/// <summary>
		/// Root view inflated once by OnCreateView. It stays null until then, so any view property
		/// read before that throws.
		/// </summary>
		Android.Views.View view;
		/// <summary>
		/// Rebuilt at the end of each PreparaTela from the parent table, and passed to the
		/// validation calls there and in Salvar.
		/// </summary>
		public List < ItemForm > formElements { get; set; } = new List < ItemForm > ();
		/// <summary>
		/// Filled once by ConfiguraInformacoesAdicionais with one entry per additional info of the
		/// lead. Salvar validates these entries and AplicaValoresParaLead writes them back.
		/// </summary>
		List < DynamicInputs > _ListaDeCamposDinamicos = new List < DynamicInputs > ();
		/// <summary>
		/// Hard cast: it throws InvalidCastException if the hosting activity is not a LeadActivity.
		/// The selector handlers depend on it to open their popups.
		/// </summary>
		LeadActivity activity => (LeadActivity) newActivity;
		DynamicInputsCore _DynamicInputCore;
		#region VIEWS

		/// <summary>
		/// Each of these properties calls FindViewById on every access rather than caching the
		/// widget. Each one therefore needs view to be inflated, and each returns null if the id is
		/// missing from the layout.
		/// </summary>
		TableLayout ovTL_Parent => view.FindViewById < TableLayout > (Resource.Id.ovTL_Parent);
		public TableRow ovTBR_Etapa => view.FindViewById < TableRow > (Resource.Id.ovTBR_Etapa);
		public CustomFormEditText ovTXT_Etapa => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Etapa);
		public TableRow ovTBR_Nome => view.FindViewById < TableRow > (Resource.Id.ovTBR_Nome);
		public DCTextView ovLBL_Nome => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Nome);
		public CustomFormEditText ovTXT_Nome => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Nome);
		public TableRow ovTBR_Email => view.FindViewById < TableRow > (Resource.Id.ovTBR_Email);
		public DCTextView ovLBL_Email => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Email);
		public CustomFormEditText ovTXT_Email => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Email);
		public TableRow ovTBR_Telefone => view.FindViewById < TableRow > (Resource.Id.ovTBR_Telefone);
		public DCTextView ovLBL_Telefone => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Telefone);
		public CustomFormEditText ovTXT_Telefone => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Telefone);
		public TableRow ovTBR_Celular => view.FindViewById < TableRow > (Resource.Id.ovTBR_Celular);
		public DCTextView ovLBL_Celular => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Celular);
		public CustomFormEditText ovTXT_Celular => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Celular);
		public TableRow ovTBR_Empresa => view.FindViewById < TableRow > (Resource.Id.ovTBR_Empresa);
		public DCTextView ovLBL_Empresa => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Empresa);
		public CustomFormEditText ovTXT_Empresa => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Empresa);
		public TableRow ovTBR_HomePage => view.FindViewById < TableRow > (Resource.Id.ovTBR_HomePage);
		public DCTextView ovLBL_HomePage => view.FindViewById < DCTextView > (Resource.Id.ovLBL_HomePage);
		public CustomFormEditText ovTXT_HomePage => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_HomePage);
		public TableRow ovTBR_Facebook => view.FindViewById < TableRow > (Resource.Id.ovTBR_Facebook);
		public DCTextView ovLBL_Facebook => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Facebook);
		public CustomFormEditText ovTXT_Facebook => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Facebook);
		public TableRow ovTBR_Instagram => view.FindViewById < TableRow > (Resource.Id.ovTBR_Instagram);
		public DCTextView ovLBL_Instagram => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Instagram);
		public CustomFormEditText ovTXT_Instagram => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Instagram);
		public TableRow ovTBR_Linkedin => view.FindViewById < TableRow > (Resource.Id.ovTBR_Linkedin);
		public DCTextView ovLBL_Linkedin => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Linkedin);
		public CustomFormEditText ovTXT_Linkedin => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Linkedin);
		public TableRow ovTBR_Setor => view.FindViewById < TableRow > (Resource.Id.ovTBR_Setor);
		public DCTextView ovLBL_Setor => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Setor);
		public CustomFormEditText ovTXT_Setor => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Setor);
		public TableRow ovTBR_Origem => view.FindViewById < TableRow > (Resource.Id.ovTBR_Origem);
		public DCTextView ovLBL_Origem => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Origem);
		public CustomFormEditText ovTXT_Origem => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Origem);
		public TableRow ovTBR_Endereco => view.FindViewById < TableRow > (Resource.Id.ovTBR_Endereco);
		public DCTextView ovLBL_Endereco => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Endereco);
		public CustomFormEditText ovTXT_Endereco => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Endereco);
		public TableRow ovTBR_Bairro => view.FindViewById < TableRow > (Resource.Id.ovTBR_Bairro);
		public DCTextView ovLBL_Bairro => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Bairro);
		public CustomFormEditText ovTXT_Bairro => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Bairro);
		public TableRow ovTBR_Cep => view.FindViewById < TableRow > (Resource.Id.ovTBR_Cep);
		public DCTextView ovLBL_Cep => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Cep);
		public CustomFormEditText ovTXT_Cep => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Cep);
		public TableRow ovTBR_Cidade => view.FindViewById < TableRow > (Resource.Id.ovTBR_Cidade);
		public DCTextView ovLBL_Cidade => view.FindViewById < DCTextView > (Resource.Id.ovLBL_Cidade);
		public CustomFormEditText ovTXT_Cidade => view.FindViewById < CustomFormEditText > (Resource.Id.ovTXT_Cidade);
		public TableLayout CardInformacoesAdicionais => view.FindViewById < TableLayout > (Resource.Id.CardInformacoesAdicionais);
		public LinearLayout DynamicInputsContainer => view.FindViewById < LinearLayout > (Resource.Id.DynamicInputsContainer);
		#endregion
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		/// <summary>
		/// Inflates the layout only when no view exists yet and hands back the same instance later.
		/// Widgets, their text and their subscribed handlers survive when the view is requested
		/// again.
		/// </summary>
		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			try
			{
				if (view == null)
				{
					// attachToRoot is false because the fragment framework adds the returned view
					// to the container itself.
					view = inflater.Inflate(Resource.Layout.tela_lead_dados_principais, container, false);
				}
				return view;
			}
			catch (Exception ex)
			{
				global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem("Erro: " + ex.Message );
				// On failure the error is shown to the user and null is returned, which leaves the
				// fragment with no UI.
				return null;
			}
		}
		/// <summary>
		/// Must run after OnCreateView. Order matters: rows are configured before values are
		/// applied, and handlers are attached only after the fields are filled. Setting the text of
		/// the CEP and phone fields therefore does not run the masks during loading.
		/// </summary>
		public async Task PreparaTela()
		{
			try
			{
				// Removing handlers first keeps repeated calls from subscribing twice. In C#,
				// removing a handler that was never added is a no-op, so the first call is
				// unaffected.
				this.ovTXT_Cep.AfterTextChanged -= ovTXT_Cep_AfterTextChanged;
				this.ovTXT_Telefone.AfterTextChanged -= ovTXT_Fone_AfterTextChanged;
				this.ovTXT_Celular.AfterTextChanged -= ovTXT_Fone_AfterTextChanged;
				this.ovTXT_Etapa.Click -= OvTXT_Etapa_Click;
				this.ovTXT_Setor.Click -= OvTXT_Setor_Click;
				this.ovTXT_Origem.Click -= OvTXT_Origem_Click;
				this.ovTXT_Cidade.Click -= OvTXT_Cidade_Click;
				ConfiguraInformacoesPrincipais();
				ConfiguraInformacoesDeEndereco();
				// A lead whose IDLead is -1 keeps empty fields; any other id copies the lead's
				// stored values into the widgets.
				if (LeadController.ContainerCadastroLead.Lead.IDLead != -1)
				{
					AplicaValoresNosCampos();
				}
				// Awaited before the events are wired. Its guard means the dynamic fields are
				// generated only on the first call.
				await ConfiguraInformacoesAdicionais();

				// events
				this.ovTXT_Cep.AfterTextChanged += ovTXT_Cep_AfterTextChanged;
                ConfiguracoesBO cfgBO = new ConfiguracoesBO();
                Configuracao configuracaoDesabilitarMascaraTelefone = cfgBO.GetConfiguracao( DCConfiguracao.DESABILIAR_MASCARA_TELEFONE );

                // The phone masks are attached when the setting is absent (default) or its Valor
                // is exactly "0". With Valor "1", or any other string, the phone and mobile fields
                // accept unmasked text.
                if ( configuracaoDesabilitarMascaraTelefone == default( CRM.Entidades.entidades.Configuracao ) ||
                     configuracaoDesabilitarMascaraTelefone.Valor == "0" )
                {
                    this.ovTXT_Telefone.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
                    this.ovTXT_Celular.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
                }
                
				this.ovTXT_Etapa.Click += OvTXT_Etapa_Click;
				this.ovTXT_Setor.Click += OvTXT_Setor_Click;
				this.ovTXT_Origem.Click += OvTXT_Origem_Click;
				this.ovTXT_Cidade.Click += OvTXT_Cidade_Click;

				// Collected after all visibility and required flags are set, so validation sees
				// the final configuration of each row.
				formElements = el.ItensMenu(this.ovTL_Parent, false);
				fv.PrepareValidation(formElements, LeadController.IsVisualizar);

			}
			catch (Exception ex)
			{
				// Any exception inside setup stops the remaining steps and is only shown as a
				// message. Handlers not yet re-attached stay detached.
				DroidUtils.MostraMensagem(ex.Message);
			}
		}
		/// <summary>
		/// Copies the widget text into the shared lead. Each text passes through CasoSejaVazioNulo
		/// before assignment. Setor, Origem, Etapa and Cidade are not read here because their
		/// popups already stored the choice on the lead.
		/// </summary>
		void AplicaValoresParaLead()
		{
			Lead lead = LeadController.ContainerCadastroLead.Lead;
			lead.Nome = ovTXT_Nome.Text.CasoSejaVazioNulo();
			lead.Email = ovTXT_Email.Text.CasoSejaVazioNulo();
			lead.Telefone = ovTXT_Telefone.Text.CasoSejaVazioNulo();
			lead.Celular = ovTXT_Celular.Text.CasoSejaVazioNulo();
			lead.Empresa = ovTXT_Empresa.Text.CasoSejaVazioNulo();
			lead.HomePage = ovTXT_HomePage.Text.CasoSejaVazioNulo();
			lead.Facebook = ovTXT_Facebook.Text.CasoSejaVazioNulo();
			lead.Instagram = ovTXT_Instagram.Text.CasoSejaVazioNulo();
			lead.Linkedin = ovTXT_Linkedin.Text.CasoSejaVazioNulo();
			// The owner is overwritten with the logged-in user from Contexto on every save.
			lead.IDUsuario = Contexto.Instance.IDUsuario;
			lead.Endereco = ovTXT_Endereco.Text.CasoSejaVazioNulo();
			lead.Bairro = ovTXT_Bairro.Text.CasoSejaVazioNulo();
			lead.Cep = ovTXT_Cep.Text.CasoSejaVazioNulo();
			// Each dynamic input was created from an additional info with the same Chave, so First
			// finds a match. If the two lists ever diverge, First throws
			// InvalidOperationException.
			foreach (var item in this._ListaDeCamposDinamicos)
			{
                LeadInformacoesAdicionais info = lead.LeadInformacoesAdicionais.Where(x => x.ConfiguradorLeadAdicionaisEntidade.Chave == item.CampoNome).First();
                if (item.Type == DynamicInputType.DATE)
                {
                    // Dates are stored as text in day/month/year plus 24-hour time. A null value
                    // or one whose string form is empty is stored as null. Any other value is cast
                    // to DateTime.
                    info.Valor = item.Valor != null && Convert.ToString(item.Valor) != string.Empty ? ((DateTime)item.Valor).ToString("dd/MM/yyyy HH:mm:ss") : null;
                } else
                {
                    // Non-date values keep Convert.ToString's result, so a null value becomes an
                    // empty string rather than null.
                    info.Valor = Convert.ToString(item.Valor);
                }
                
                // The raw value is kept as well. ConfiguraInformacoesAdicionais reads it back as
                // the initial value of the input.
                info.ValorTratado = item.Valor;
			}
		}
		/// <summary>
		/// Fills the widgets from an existing lead. Setor, Origem and Cidade use null-conditional
		/// access, so an unset relation leaves that field empty.
		/// </summary>
		void AplicaValoresNosCampos()
		{
			Lead lead = LeadController.ContainerCadastroLead.Lead;
			ovTXT_Etapa.Text = lead.EtapaLeadEntidade.Descricao;
			ovTXT_Nome.Text = lead.Nome;
			ovTXT_Email.Text = lead.Email;
			ovTXT_Telefone.Text = lead.Telefone;
			ovTXT_Celular.Text = lead.Celular;
			ovTXT_Empresa.Text = lead.Empresa;
			ovTXT_HomePage.Text = lead.HomePage;
			ovTXT_Facebook.Text = lead.Facebook;
			ovTXT_Instagram.Text = lead.Instagram;
			ovTXT_Linkedin.Text = lead.Linkedin;
			ovTXT_Setor.Text = lead.SetorLeadEntidade?.Descricao;
			ovTXT_Origem.Text = lead.TipoOrigemClienteOportunidadeEntidade?.Descricao;
			ovTXT_Endereco.Text = lead.Endereco;
			ovTXT_Bairro.Text = lead.Bairro;
			ovTXT_Cep.Text = lead.Cep;
			ovTXT_Cidade.Text = lead.CidadeEntidade?.Descricao;
		}
		/// <summary>
		/// Returns false at the first failing check, in this order: form validation, e-mail format,
		/// then the dynamic fields. The lead is changed only when all checks pass, so a failed save
		/// leaves the shared lead untouched.
		/// </summary>
		public async Task<bool> Salvar()
		{
			if (!fv.Validate(formElements)) { return false; }

			if (!CRM.Entidades.DCUtils.ValidaEmail(ovTXT_Email.Text))
			{
				// The message starts with the configured e-mail label, or with the default e-mail
				// text when that label is null or empty. The generic "invalid" text and a period
				// follow.
				ovTXT_Email.Error = (LeadController.ContainerCadastroLead.ConfiguradorLead.EmailNomenclatura.IsNullOrEmpty() ? TZ.TXT_EMAIL() : LeadController.ContainerCadastroLead.ConfiguradorLead.EmailNomenclatura) + " " + TZ.TXT_INVALIDO_GENERICO() + ".";
				ovTXT_Email.RequestFocus();
				return false;
			}
			// Used as a flag: it holds at most one false. A count of 1 means some dynamic field or
			// child failed.
			List < bool > _Valid = new List < bool > ();
			foreach (var item in this._ListaDeCamposDinamicos)
			{

				// Checking stops at the first invalid top-level field.
				if (!await item.IsValido())
				{
					_Valid.Add(false);
					break;
				}
				// Children are validated only when their parent both shows them and is required.
				// Otherwise the inner loop adds nothing and they are not checked.
				if (!( item.Childs == null ))
				{
					foreach (var _child in item.Childs)
					{
						if ( ( item.ShowChilds && item.IsRequired ) && !await _child.IsValido() )
						{
							_Valid.Add(false);
							break;
						}
					}

					// Leaves the outer loop as soon as a child has failed, so later dynamic fields
					// are not validated.
					if (_Valid.Count == 1)
					{
						break;
					}
				}
			}

			if (_Valid.Count == 1)
			{
				return false;
			}
			AplicaValoresParaLead();
			return true;
		}
		/// <summary>
		/// The same rule applies to each main field. Desabilitado hides the whole row. Any other
		/// setting replaces the label with the configured nomenclature when it is non-empty, and
		/// marks the input required only for ObrigatorioParaSalvar. Example: NomeExibir =
		/// ObrigatorioParaSalvar with NomeNomenclatura "Cliente" gives the label "Cliente" and a
		/// required input. With an empty nomenclature the layout's label text is kept. The Etapa
		/// row is not part of this configuration.
		/// </summary>
		void ConfiguraInformacoesPrincipais()
		{
			if (LeadController.ContainerCadastroLead.ConfiguradorLead.NomeExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Nome.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.NomeNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.NomeNomenclatura : ovLBL_Nome.Text);
				ovTXT_Nome.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.NomeExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				// A hidden row keeps its required flag unchanged, because the flag is set only in
				// the visible branch.
				ovTBR_Nome.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.EmailExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Email.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.EmailNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.EmailNomenclatura : ovLBL_Email.Text);
				ovTXT_Email.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.EmailExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Email.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.TelefoneExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Telefone.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.TelefoneNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.TelefoneNomenclatura : ovLBL_Telefone.Text);
				ovTXT_Telefone.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.TelefoneExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Telefone.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.CelularExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Celular.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.CelularNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.CelularNomenclatura : ovLBL_Celular.Text);
				ovTXT_Celular.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.CelularExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Celular.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.EmpresaExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Empresa.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.EmpresaNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.EmpresaNomenclatura : ovLBL_Empresa.Text);
				ovTXT_Empresa.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.EmpresaExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Empresa.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.HomePageExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_HomePage.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.HomePageNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.HomePageNomenclatura : ovLBL_HomePage.Text);
				ovTXT_HomePage.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.HomePageExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_HomePage.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.FacebookExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Facebook.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.FacebookNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.FacebookNomenclatura : ovLBL_Facebook.Text);
				ovTXT_Facebook.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.FacebookExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Facebook.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.InstagramExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Instagram.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.InstagramNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.InstagramNomenclatura : ovLBL_Instagram.Text);
				ovTXT_Instagram.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.InstagramExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Instagram.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.LinkedinExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Linkedin.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.LinkedinNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.LinkedinNomenclatura : ovLBL_Linkedin.Text);
				ovTXT_Linkedin.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.LinkedinExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Linkedin.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.SetorExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Setor.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.SetorNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.SetorNomenclatura : ovLBL_Setor.Text);
				ovTXT_Setor.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.SetorExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Setor.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.OrigemExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Origem.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.OrigemNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.OrigemNomenclatura : ovLBL_Origem.Text);
				ovTXT_Origem.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.OrigemExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Origem.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Applies the same hide, rename and required rule as ConfiguraInformacoesPrincipais to the
		/// address fields: street, district, CEP and city.
		/// </summary>
		void ConfiguraInformacoesDeEndereco()
		{
			if (LeadController.ContainerCadastroLead.ConfiguradorLead.EnderecoExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Endereco.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.EnderecoNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.EnderecoNomenclatura : ovLBL_Endereco.Text);
				ovTXT_Endereco.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.EnderecoExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Endereco.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.BairroExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Bairro.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.BairroNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.BairroNomenclatura : ovLBL_Bairro.Text);
				ovTXT_Bairro.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.BairroExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Bairro.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.CepExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Cep.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.CepNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.CepNomenclatura : ovLBL_Cep.Text);
				ovTXT_Cep.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.CepExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Cep.Visibility = ViewStates.Gone;
			}

			if (LeadController.ContainerCadastroLead.ConfiguradorLead.CidadeExibir != ConfiguracaoExibicaoSeletor.Desabilitado)
			{
				ovLBL_Cidade.Text = (!LeadController.ContainerCadastroLead.ConfiguradorLead.CidadeNomenclatura.IsNullOrEmpty() ? LeadController.ContainerCadastroLead.ConfiguradorLead.CidadeNomenclatura : ovLBL_Cidade.Text);
				ovTXT_Cidade.attr_isRequired = LeadController.ContainerCadastroLead.ConfiguradorLead.CidadeExibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar;
			}
			else
			{
				ovTBR_Cidade.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Builds one dynamic input per additional info of the lead and renders them into
		/// DynamicInputsContainer. When the lead has none, the whole additional-information card is
		/// hidden.
		/// </summary>
		async Task ConfiguraInformacoesAdicionais()
		{
			// Already built on an earlier call, so nothing is regenerated. Repeated PreparaTela
			// calls do not add duplicate inputs.
			if (_ListaDeCamposDinamicos != null && _ListaDeCamposDinamicos.Any())
			{
				return;
			}
			if (!LeadController.ContainerCadastroLead.Lead.LeadInformacoesAdicionais.Any())
			{
				CardInformacoesAdicionais.Visibility = ViewStates.Gone;
				return;
			}
			foreach (var item in LeadController.ContainerCadastroLead.Lead.LeadInformacoesAdicionais)
			{
				// Any configured type other than Data, Numero or Decimal is rendered as a plain
				// text input.
				DynamicInputType _TypeField = DynamicInputType.TEXTO;

				switch (item.ConfiguradorLeadAdicionaisEntidade.Tipo)
				{
					case TipoInformacaoAdicionalLeadEnum.Data:
						_TypeField = DynamicInputType.DATE;
						break;
					case TipoInformacaoAdicionalLeadEnum.Numero:
						_TypeField = DynamicInputType.NUMBER;
						break;
					case TipoInformacaoAdicionalLeadEnum.Decimal:
						_TypeField = DynamicInputType.DECIMAL;
						break;
				}

				// Chave identifies the input and is the key AplicaValoresParaLead later uses to
				// find the matching additional info. Nomenclatura is passed as the second
				// constructor argument.
				DynamicInputs _DynamicInput = new DynamicInputs(item.ConfiguradorLeadAdicionaisEntidade.Chave, item.ConfiguradorLeadAdicionaisEntidade.Nomenclatura)
				{
					Valor = item.ValorTratado,
					Type = _TypeField,
					IsRequired = item.ConfiguradorLeadAdicionaisEntidade.Exibir == ConfiguracaoExibicaoSeletor.ObrigatorioParaSalvar,
					ChangeEvent = async delegate(object sender, EventArgs e, DynamicInputs input)
					{
						// The change handler does nothing, so editing a dynamic field has no side
						// effect until Salvar reads its value.
						return;
					}
				};
                
                _ListaDeCamposDinamicos.Add(_DynamicInput);
			}
			// A new core is created over the list just built. GenerateFields is awaited so the
			// inputs exist before PreparaTela wires the events.
			DynamicInputsCore _DynamicInputCore = new DynamicInputsCore(this.Context, _ListaDeCamposDinamicos, DynamicInputsContainer);
			await _DynamicInputCore.GenerateFields();
		}
		/// <summary>
		/// Reformats the CEP text after every change, using a new MascaraUtils instance on each
		/// event.
		/// </summary>
		void ovTXT_Cep_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
		{
		new MascaraUtils().MascaraCep((EditText)sender);
		}
        /// <summary>
        /// Shared by the phone and mobile fields. The sender is the field being edited, and it is
        /// cast to EditText.
        /// </summary>
        void ovTXT_Fone_AfterTextChanged( object sender, Android.Text.AfterTextChangedEventArgs e )
        {
            new MascaraUtils().MascaraTelefone((EditText)sender);
        }
		/// <summary>
		/// Loads only active sectors through DroidUtils.EditText, which receives the sender, and
		/// then opens the selector popup.
		/// </summary>
		async void OvTXT_Setor_Click(object sender, EventArgs e)
		{
			var list = await DroidUtils.EditText(() =>
			{
				return new SetorLeadBO().GetAll().Where(c => c.Ativo).ToList();
			}, sender);

			// The configured sector nomenclature is the title unless it is exactly empty, in which
			// case the default sector text is used.
			var title = LeadController.ContainerCadastroLead.ConfiguradorLead.SetorNomenclatura != string.Empty ? LeadController.ContainerCadastroLead.ConfiguradorLead.SetorNomenclatura : TZ.TXT_SETOR();

			activity.abreSeletorPopup(title, list, sender as View, (object s1, AdapterView.ItemClickEventArgs e1) =>
			{
				// The chosen item is cast to SetorLead. Its id is copied onto the lead, and its
				// description becomes the field text.
				LeadController.ContainerCadastroLead.Lead.SetorLeadEntidade = ObjectTypeHelper.Cast<SetorLead>(e1.Parent.GetItemAtPosition(e1.Position));
				LeadController.ContainerCadastroLead.Lead.IDSetorLead = LeadController.ContainerCadastroLead.Lead.SetorLeadEntidade.IDSetorLead;
				((TextView) sender).Text = LeadController.ContainerCadastroLead.Lead.SetorLeadEntidade.Descricao;
			}, () => DBNull.Value, eventoLimpar: delegate
			{
				// The clear action resets the entity, the id and the field text together, so the
				// lead carries no sector at all.
				LeadController.ContainerCadastroLead.Lead.SetorLeadEntidade = null;
				LeadController.ContainerCadastroLead.Lead.IDSetorLead = null;
				(sender as TextView).Text = null;
			}, objectsSubSeletor: null, allowNull: true);
		}
		/// <summary>
		/// Same flow as the sector selector. It uses another popup signature whose clear action is
		/// passed as btnLimpar_Click with showBtnLimpar.
		/// </summary>
		async void OvTXT_Origem_Click( object sender, EventArgs e )
		{
			var list = await DroidUtils.EditText(() =>
			{
				// Keeps only origin types whose Ativo and Lead flags are both 1.
				return new TipoOrigemClienteOportunidadeBO().GetTiposOrigensClienteOportundiade().Where(c => c.Ativo == 1 && c.Lead == 1).ToList();
			}, sender );

			var title = LeadController.ContainerCadastroLead.ConfiguradorLead.OrigemNomenclatura != string.Empty ? LeadController.ContainerCadastroLead.ConfiguradorLead.OrigemNomenclatura : TZ.TXT_ORIGEM();

			activity.abreSeletorPopup(title, list, sender as View, (object s1, AdapterView.ItemClickEventArgs e1) =>
			{
				LeadController.ContainerCadastroLead.Lead.TipoOrigemClienteOportunidadeEntidade = ObjectTypeHelper.Cast<Tipoorigemclienteoportunidade>(e1.Parent.GetItemAtPosition(e1.Position));
				// The origin id on the lead comes from the selected type's
				// idtipoorigemclienteoportunidade.
				LeadController.ContainerCadastroLead.Lead.IDOrigemLead = LeadController.ContainerCadastroLead.Lead.TipoOrigemClienteOportunidadeEntidade.idtipoorigemclienteoportunidade;
				((TextView) sender).Text = LeadController.ContainerCadastroLead.Lead.TipoOrigemClienteOportunidadeEntidade.Descricao;
			}, () => DBNull.Value, btnLimpar_Click: delegate
			{
				LeadController.ContainerCadastroLead.Lead.TipoOrigemClienteOportunidadeEntidade = null;
				LeadController.ContainerCadastroLead.Lead.IDOrigemLead = null;
				(sender as TextView).Text = null;
			}, options: null, showBtnLimpar: true);
		}

		/// <summary>
		/// Lists the users below the logged-in user in the hierarchy. The selection sets
		/// UsuarioEntidade and IDUsuario on the lead, and the field shows the user's name. No clear
		/// action is offered.
		/// </summary>
		async void OvTXT_AtribuidoPara_Click( object sender, EventArgs e )
		{
			var list = await DroidUtils.EditText(() =>
			{
				return new BuscaUsuariosDaHierarquiaBO().BuscaTodosUsuariosAbaixoHierarquiaAndroid(Contexto.Instance.IDUsuario);
			}, sender);

			var title = LeadController.ContainerCadastroLead.ConfiguradorLead.AtribuidoParaNomenclatura != string.Empty ? LeadController.ContainerCadastroLead.ConfiguradorLead.AtribuidoParaNomenclatura : TZ.TXT_ATRIBUIDOPARA();

			activity.abreSeletorPopup(title, list, sender as View, (object s1, AdapterView.ItemClickEventArgs e1) =>
			{
				LeadController.ContainerCadastroLead.Lead.UsuarioEntidade = ObjectTypeHelper.Cast<Usuario>(e1.Parent.GetItemAtPosition(e1.Position));
				LeadController.ContainerCadastroLead.Lead.IDUsuario = LeadController.ContainerCadastroLead.Lead.UsuarioEntidade.IDUsuario;
				((TextView) sender).Text = LeadController.ContainerCadastroLead.Lead.UsuarioEntidade.Nome;
			}, () => DBNull.Value);
		}
		/// <summary>
		/// Stage selector. Its title is always the default stage text, and no clear action is
		/// passed, so once chosen a stage can only be replaced.
		/// </summary>
		async void OvTXT_Etapa_Click(object sender, EventArgs e)
		{
			var list = await DroidUtils.EditText(() =>
			{
				// Only active stages are listed, in ascending Ordem.
				return new EtapaLeadBO().GetList(true).Where(b => b.Ativo).OrderBy(c => c.Ordem).ToList();
			}, sender);

			activity.abreSeletorPopup(TZ.TXT_ETAPA(), list, sender as View, (object s1, AdapterView.ItemClickEventArgs e1) =>
			{
				LeadController.ContainerCadastroLead.Lead.EtapaLeadEntidade = ObjectTypeHelper.Cast<EtapaLead>(e1.Parent.GetItemAtPosition(e1.Position));
				LeadController.ContainerCadastroLead.Lead.IDEtapaLead = LeadController.ContainerCadastroLead.Lead.EtapaLeadEntidade.IDEtapaLead;
				((TextView) sender).Text = LeadController.ContainerCadastroLead.Lead.EtapaLeadEntidade.Descricao;

			}, () => DBNull.Value);
		}
		/// <summary>
		/// City selector following the sector pattern. The title falls back to the default city
		/// text only when the configured name is exactly empty.
		/// </summary>
		async void OvTXT_Cidade_Click( object sender, EventArgs e )
		{
			var list = await DroidUtils.EditText(() =>
			{
				return new CidadeBO().GetList(string.Empty);
			}, sender);

			var title = LeadController.ContainerCadastroLead.ConfiguradorLead.CidadeNomenclatura != string.Empty ? LeadController.ContainerCadastroLead.ConfiguradorLead.CidadeNomenclatura : TZ.TXT_CIDADE();

			activity.abreSeletorPopup(title, list, sender as View, (object s1, AdapterView.ItemClickEventArgs e1) =>
			{
				// The selected Cidade and its IDCidade are stored on the lead, and the field shows
				// its description.
				LeadController.ContainerCadastroLead.Lead.CidadeEntidade = ObjectTypeHelper.Cast<Cidade>(e1.Parent.GetItemAtPosition(e1.Position));
				LeadController.ContainerCadastroLead.Lead.IDCidade = LeadController.ContainerCadastroLead.Lead.CidadeEntidade.IDCidade;
				((TextView) sender).Text = LeadController.ContainerCadastroLead.Lead.CidadeEntidade.Descricao;
			}, () => DBNull.Value, eventoLimpar: delegate
			{
				// Clearing removes both the city entity and its id from the lead and empties the
				// field.
				LeadController.ContainerCadastroLead.Lead.CidadeEntidade = null;
				LeadController.ContainerCadastroLead.Lead.IDCidade = null;
				(sender as TextView).Text = null;
			}, objectsSubSeletor: null, allowNull: true);
		}
	}
}
