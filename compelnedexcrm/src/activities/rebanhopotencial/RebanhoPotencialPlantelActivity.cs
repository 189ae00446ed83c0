/*
 * Drives an Android form for creating or editing one herd potential record. OnCreate reads IDs and
 * a date from the intent extras, loads the stored record when an ID is given, and fills the screen
 * through PreencheTela. The user picks breed, category, technology level, plot and insemination
 * option from popups. Once breed, category and level are all set, a unit potential value is looked
 * up. Text changes then recompute the total (head count × unit value) and the average production
 * (production ÷ head count). Save copies the fields into the record and hands it to the rule
 * class, and delete asks for confirmation first; a breed must be chosen before a category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.rebanhopotencial;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial;
using com.pelnedex.crm.activities.rebanhopotencial;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Xamarin.Essentials;

namespace com.pelnedex.crm.activities.rebanhopotencial
{
	/// <summary>
	/// The declared configuration changes tell Android the activity handles rotation and keyboard
	/// or screen-size changes itself. It is therefore not recreated, and the selections held in
	/// fields survive.
	/// </summary>
	[Activity(Label = "RebanhoPotencialPlantelActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class RebanhoPotencialPlantelActivity : CRMActivity
	{

		/// <summary>
		/// The option lists are loaded lazily on the first popup and then cached. The category list
		/// is also discarded whenever a different breed is picked, so it is reloaded for the new
		/// breed.
		/// </summary>
		List<CategoriaAnimal> categoriaAnimaisDisponiveis;
		CategoriaAnimal categoriaAnimalSelecionado;
		List<Raca> racaDisponiveis;
		Raca racaSelecionado;

		List<Talhao> talhaoFisicoDisponiveis;
		Talhao talhaoFisicoSelecionado;

		/// <summary>
		/// Each of these properties returns the repository's shared Instance on every access.
		/// </summary>
		CategoriaAnimalRepository categoriaAnimalRepository => CategoriaAnimalRepository.Instance;
		RacaRepository racaDAO => RacaRepository.Instance;
		PropriedadeRepository propriedadeTalhaoRepository => PropriedadeRepository.Instance;
		CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial.RebanhoPotencialPlantelRepository rebanhoPotencialPlantelRepository => CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial.RebanhoPotencialPlantelRepository.Instance;
		CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial.RebanhoPotencialRepository rebanhoPotencialRepository => CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial.RebanhoPotencialRepository.Instance;


		/// <summary>
		/// The record being edited: created or loaded in OnCreate, filled by AssociaValoresCampos
		/// and passed to the save and delete rules.
		/// </summary>
		RebanhoPotencial rebanhoPotencial;

		/// <summary>
		/// Stays null when no record ID arrives in the extras, meaning a new record.
		/// </summary>
		private long? IDRebanhoPotencial { get; set; } = null;

		public CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial.UtilizaInseminacao utilizaInseminacao { get; set; }
		/// <summary>
		/// Written by the insemination popup handler; the value that gets saved is read from
		/// utilizaInseminacao instead.
		/// </summary>
		long idUtilizaInseminacao { get; set; } = (long)1;
		/// <summary>
		/// -1 means the matching extra was absent or empty.
		/// </summary>
		long IDPropriedade { get; set; } = -1;
		long IDParceiro { get; set; } = -1;
		long IDVinculoImobiliario { get; set; } = -1;
		/// <summary>
		/// These two stay null unless supplied as extras. AssociaValoresCampos and the breed popup
		/// cast them to non-nullable types, and casting a null value throws.
		/// </summary>
		private DateTime? DataLevantamento { get; set; } = null;
		private long? IDTipoAnimal { get; set; } = null;
		long idUtilizaInseminacaoSelecionado { get; set; } = -1;

		/// <summary>
		/// These entries supply the category and breed label texts for this screen. Either may be
		/// null, so PreencheTela and the popup titles check them before use.
		/// </summary>
		Configuracao NOMENCLATURA_CATEGORIA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_CATEGORIA);
		Configuracao NOMENCLATURA_RACA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_RACA);


		private RebanhoPotencial rebanhoPotencialSelecionado { get; set; } = new RebanhoPotencial();
		/// <summary>
		/// Taken from the area of the chosen plot and copied into the record only when it is not
		/// null.
		/// </summary>
		private decimal? areaAlocacao { get; set; } = null;


		/// <summary>
		/// Each view property calls FindViewById on every access, so none of them works before
		/// SetContentView has run.
		/// </summary>
		TableLayout formulario => FindViewById<TableLayout>(Resource.Id.formulario);
		TextView ovLBL_TipoCategoria => FindViewById<TextView>(Resource.Id.ovLBL_TipoCategoria);
		TextView ovLBL_Raca => FindViewById<TextView>(Resource.Id.ovLBL_Raca);
		CustomFormEditText ovTXT_CategoriaAnimal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CategoriaAnimal);
		CustomFormEditText ovTXT_Raca => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Raca);
		CustomFormEditText ovTXT_AreaAlocacaoTalhao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaAlocacaoTalhao);
		CustomFormEditText ovTXT_NumeroAnimais => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_NumeroAnimais);
		CustomFormEditText ovTXT_NivelTecnologico => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_NivelTecnologico);
		CustomFormEditText ovTXT_ValorPotencial => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorPotencial);
		CustomFormEditText ovTXT_ValorPotencialTotal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorPotencialTotal);
		CustomFormEditText ovSP_UtilizaInseminacao => FindViewById<CustomFormEditText>(Resource.Id.ovSP_UtilizaInseminacao);
		TextView ovLB_ValorPotencialTotal => FindViewById<TextView>(Resource.Id.ovLB_ValorPotencialTotal);
		TextView ovLB_ValorPotencial => FindViewById<TextView>(Resource.Id.ovLB_ValorPotencial);
		CustomFormEditText ovTXT_Producao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Producao);
		CustomFormEditText ovTXT_MediaProducao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_MediaProducao);
		TextView ovLB_MediaProducao => FindViewById<TextView>(Resource.Id.ovLB_MediaProducao);
		TextView ovLB_Producao => FindViewById<TextView>(Resource.Id.ovLB_Producao);
		/// <summary>
		/// Reloaded by the level popup whenever this list is null or empty.
		/// </summary>
		List<NivelTecnologico> nivelTecnologicoDisponiveis { get; set; }
		private NivelTecnologico nivelTecnologicoSelecionando { get; set; }

		// Moedas
		System.Globalization.NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.ValorUnitario);
		/// <summary>
		/// The prefix-free formatter above parses the typed unit value in
		/// calculaValorPotencialTotal. This formatter only supplies the currency symbol that
		/// PreencheTela inserts into the labels.
		/// </summary>
		System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true);
		// Moedas

		public RebanhoPotencialPlantelActivity() : base(Resource.Layout.tela_rebanho_potencial, string.Empty, false, false)
		{
		}

		/// <summary>
		/// The order of steps matters. The layout must be set before any view is used, and the
		/// record must exist before the extras are copied into it. Event handlers are attached
		/// last, so the text written by PreencheTela on first load does not fire the recalculation
		/// handlers.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);

				// Returns before the layout is set whenever FechandoActivity reports true.
				if (this.FechandoActivity()) return;
				SetContentView(Resource.Layout.tela_rebanho_potencial_plantel);


				#region Receber parametros
				// Starts from a new record. It is replaced by the stored record when an ID
				// arrives, and the new record is kept if the lookup returns null.
				rebanhoPotencial = new RebanhoPotencial();
				if (this.Intent.GetStringExtra("IDRebanhoPotencial") != "" && this.Intent.GetStringExtra("IDRebanhoPotencial") != null)
				{
					// Convert.ToInt64 throws on non-numeric text. The outer catch then reports the
					// error and leaves the screen partly built.
					IDRebanhoPotencial = Convert.ToInt64(this.Intent.GetStringExtra("IDRebanhoPotencial"));
					rebanhoPotencial = rebanhoPotencialPlantelRepository.GetPorID((long)IDRebanhoPotencial);
					if (rebanhoPotencial == null)
						rebanhoPotencial = new RebanhoPotencial();
				}
				// The remaining extras, when present, overwrite the matching values on the loaded
				// or new record.
				if (this.Intent.GetStringExtra("IDPropriedade") != "" && this.Intent.GetStringExtra("IDPropriedade") != null)
				{
					IDPropriedade = Convert.ToInt64(this.Intent.GetStringExtra("IDPropriedade"));
					rebanhoPotencial.IDPropriedade = IDPropriedade;
				}
				if (this.Intent.GetStringExtra("IDParceiro") != "" && this.Intent.GetStringExtra("IDParceiro") != null)
				{
					IDParceiro = Convert.ToInt64(this.Intent.GetStringExtra("IDParceiro"));
					rebanhoPotencial.IDParceiro = IDParceiro;
				}
				if (this.Intent.GetStringExtra("DataLevantamento") != "" && this.Intent.GetStringExtra("DataLevantamento") != null)
				{
					// Convert.ToDateTime parses the text using the device's current culture.
					DataLevantamento = Convert.ToDateTime(this.Intent.GetStringExtra("DataLevantamento"));
					rebanhoPotencial.DataLevantamento = (DateTime)DataLevantamento;
				}
				if (this.Intent.GetStringExtra("IDTipoAnimal") != "" && this.Intent.GetStringExtra("IDTipoAnimal") != null)
				{
					IDTipoAnimal = Convert.ToInt64(this.Intent.GetStringExtra("IDTipoAnimal"));
					rebanhoPotencial.IDTipoAnimal = IDTipoAnimal;
				}
				if (this.Intent.GetStringExtra("IDVinculoImobiliario") != "" && this.Intent.GetStringExtra("IDVinculoImobiliario") != null)
				{
					IDVinculoImobiliario = Convert.ToInt64(this.Intent.GetStringExtra("IDVinculoImobiliario"));
					rebanhoPotencial.IDVinculoImobiliario = IDVinculoImobiliario;
				}
				#endregion
				// The first entry of the fixed list (id 0) is the default option. For a stored
				// record, PreencheTela later replaces it with the saved value.
				CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial.UtilizaInseminacao UtilizaInseminacaoDefault = UtilizaInseminacaoRebanhoPotencial().First();
				utilizaInseminacao = UtilizaInseminacaoDefault;
				ovSP_UtilizaInseminacao.Text = UtilizaInseminacaoDefault.descricao;
				idUtilizaInseminacaoSelecionado = UtilizaInseminacaoDefault.idUtilizaInseminacao;

				// FormElements, collected here from the form, is the set of fields that
				// AssociaValoresCampos validates before copying values.
				PreencheTela();
				FormElements = el.ItensMenu(formulario, false, false, false);
				fv.PrepareValidation(FormElements, false, true, null);

				#region Eventos

				ovTXT_CategoriaAnimal.Click += ovTXT_TipoCategoria_Click;
				ovTXT_Raca.Click += ovTXT_Raca_Click;
				ovTXT_AreaAlocacaoTalhao.Click += ovTXT_AreaAlocacaoTalhao_Click;
				ovTXT_NivelTecnologico.Click += ovTXT_NivelTecnologico_Click;
				ovTXT_ValorPotencial.TextChanged += ovTXT_ValorPotencial_TextChanged;
				ovTXT_NumeroAnimais.TextChanged += ovTXT_NumeroAnimais_TextChanged;
				ovSP_UtilizaInseminacao.Click += ovSP_UtilizaInseminacao_Click;
				ovTXT_Producao.TextChanged += ovTXT_Producao_TextChanged;
				#endregion
			}
			catch (Exception ex)
			{
				// Any setup failure is reported and shown as a message instead of closing the
				// activity.
				DCUtils.EnviaInsights(ex);
				DCUtils.MostraMensagem(message: string.Format("ex.Message: {0}", ex.Message));
			}
		}

		/// <summary>
		/// Both the save and delete actions are shown, including when the record is new.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (this.FechandoActivity()) return false;

			MenuInflater.Inflate(Resource.Menu.salvar_excluir, menu);

			IMenuItem itemSalvar = menu.FindItem(Resource.Id.actionSalvar);
			itemSalvar.SetVisible(true);

			IMenuItem itemExcluir = menu.FindItem(Resource.Id.action_delete);
			itemExcluir.SetVisible(true);

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.action_delete:
					// On confirmation, deletes by the record's ID, shows the message returned by
					// the rule and closes with Result.Ok. Choosing no does nothing.
					this.abreConfirmacao(Resource.String.text_sim, Resource.String.text_nao, (s1, e1) =>
					{
						var retorno = RegrasRebanhoPotencial.Excluir(rebanhoPotencial.IDRebanhoPotencial);

						DCUtils.MostraMensagem(message: retorno.Item2);

						SetResult(Result.Ok);
						this.Finish();
					}, (s1, e1) => { });
					break;
				case Resource.Id.actionSalvar:
					{
						// The activity closes with Result.Ok only when SalvarOuAtualizar returns
						// true; otherwise the form stays open for correction.
						RunOnUiThread(() =>
						{
							if (SalvarOuAtualizar())
							{
								SetResult(Result.Ok);
								this.Finish();
							}
						});
						break;
					}
			}
			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Form validation and field copying happen before the numeric checks. A rejected attempt
		/// therefore still leaves the typed values in rebanhoPotencial. Only the rule's success
		/// flag decides whether the screen closes.
		/// </summary>
		private bool SalvarOuAtualizar()
		{
			if (!AssociaValoresCampos())
				return false;

			// Head count and unit value must both be above zero. Convert.ToDecimal parses the text
			// using the current culture.
			if (Convert.ToDecimal(ovTXT_NumeroAnimais.Text) <= 0)
			{
				DCUtils.MostraMensagem(message: Resource.String.necessario_preencher_campo_numero_animais);
				return false;
			}

			if (Convert.ToDecimal(ovTXT_ValorPotencial.Text) <= 0)
			{
				DCUtils.MostraMensagem(message: Resource.String.necessario_preencher_campo_valor_potencial);
				return false;
			}

			// A non-zero milk-control value on the category means the production fields are shown,
			// and production must then be positive. This check needs a category to be selected.
			if (categoriaAnimalSelecionado.ControleLeiteiro.ToString() != "0" && Convert.ToDecimal(ovTXT_Producao.Text) <= 0)
			{
				DCUtils.MostraMensagem(message: Resource.String.necessario_preencher_campo_producao);
				return false;
			}

			var retorno = RegrasRebanhoPotencialPlantel.SalvarOuAtualizar(rebanhoPotencial);

			DCUtils.MostraMensagem(message: retorno.Item2);

			return retorno.Item1;
		}

		/// <summary>
		/// When validar is true, a failed form validation returns false before anything is copied
		/// into the record.
		/// </summary>
		private bool AssociaValoresCampos(bool validar = true)
		{

			if (validar)
				if (!fv.Validate(FormElements))
					return false;

			// These lines assume the date and animal type came in the extras and that a breed,
			// category and technology level were picked; a null at any of these throws.
			rebanhoPotencial.DataLevantamento = (DateTime)DataLevantamento;
			rebanhoPotencial.IDTipoAnimal = (long)IDTipoAnimal;
			rebanhoPotencial.IDRaca = racaSelecionado.IDRaca;
			rebanhoPotencial.IDCategoriaAnimal = (categoriaAnimalSelecionado.IDCategoriaAnimal);

			// Plot and area are copied only when set, so a record saved without a plot keeps
			// whatever values it already had.
			if (areaAlocacao != null)
				rebanhoPotencial.AreaLocacao = (decimal)areaAlocacao;

			if (talhaoFisicoSelecionado != null)
				rebanhoPotencial.IDTalhaoFisico = talhaoFisicoSelecionado.idTalhao;

			// Unparseable counts and production values fall back to 0 through GetValueOrDefault.
			// The potential fields, however, go through Convert.ToDecimal.
			rebanhoPotencial.NumeroAnimais = ovTXT_NumeroAnimais.Text.ToDecimal(null, true).GetValueOrDefault();
			rebanhoPotencial.IDNivelTecnologico = (nivelTecnologicoSelecionando.idNivelTecnologico);
			rebanhoPotencial.Potencial = Convert.ToDecimal(ovTXT_ValorPotencial.Text);
			rebanhoPotencial.PotencialTotal = Convert.ToDecimal(ovTXT_ValorPotencialTotal.Text);
			// Stores the chosen option id, 0 or 1, as a decimal.
			rebanhoPotencial.UtilizaInseminacaoArtificial = Convert.ToDecimal(utilizaInseminacao.idUtilizaInseminacao.ToString());
			rebanhoPotencial.ProducaoLitros = ovTXT_Producao.Text.ToDecimal(null, true).GetValueOrDefault();
			rebanhoPotencial.MediaProducaoLitros = ovTXT_MediaProducao.Text.ToDecimal(null, true).GetValueOrDefault();
			return true;
		}

		/// <summary>
		/// A category can be chosen only after a breed. Its list is queried for that breed on a
		/// background task once, then reused until the breed changes. Without a breed, a message
		/// names the missing field and focus moves to the breed field.
		/// </summary>
		private async void ovTXT_TipoCategoria_Click(object sender, EventArgs e)
		{
			if (racaSelecionado != null)
			{
				if (categoriaAnimaisDisponiveis == null)
					categoriaAnimaisDisponiveis = await DroidUtils.ExecuteTask(() =>
					{
						return categoriaAnimalRepository.SelectPorRaca(racaSelecionado.IDRaca);
					});

				abreSeletorPopup<DBNull>(NOMENCLATURA_CATEGORIA?.valor ?? GetString(Resource.String.label_livro_categoria),
					categoriaAnimaisDisponiveis, sender, (s1, e1) =>
					{
						// Picking a category updates the field and the record and shows or hides
						// the production fields. If a technology level is already chosen, the unit
						// potential is loaded too.
						categoriaAnimalSelecionado = ObjectTypeHelper.Cast<CategoriaAnimal>(e1.Parent.GetItemAtPosition(e1.Position));
						((TextView)sender).Text = categoriaAnimalSelecionado.Descricao;
						rebanhoPotencial.IDCategoriaAnimal = categoriaAnimalSelecionado.IDCategoriaAnimal;
						VerificarControleLeteiro(categoriaAnimalSelecionado.ControleLeiteiro);
						if (racaSelecionado != null && categoriaAnimalSelecionado != null && nivelTecnologicoSelecionando != null)
						{
							CarregarPotencialPacotePecuario(racaSelecionado.IDRaca, categoriaAnimalSelecionado.IDCategoriaAnimal, (long)IDTipoAnimal, nivelTecnologicoSelecionando.idNivelTecnologico);
						}
					}, () =>
					{
						return DBNull.Value;
					}, null, null, null, true);
			}
			else
			{
				DCUtils.MostraMensagem(message: $"{GetString(Resource.String.necessario_preencher_campo)}: {NOMENCLATURA_RACA.valor}");
				ovTXT_Raca.RequestFocus();
			}
		}

		/// <summary>
		/// Writing the looked-up value into the unit value field fires its TextChanged handler,
		/// which recalculates the total. For example, 10 animals with a value of 150 gives a total
		/// of 1500.
		/// </summary>
		private void CarregarPotencialPacotePecuario(long IDRaca, long IDCategoriaAnimal, long IDTipoAnimal, long IDNivelTecnologico)
		{
			var potencial = rebanhoPotencialRepository.ObterValorPotencial(IDTipoAnimal, IDRaca, IDCategoriaAnimal, IDNivelTecnologico);
			ovTXT_ValorPotencial.Text = potencial.ToNumero();
		}

		/// <summary>
		/// Offers the two fixed insemination options and keeps the chosen object for saving.
		/// </summary>
		private void ovSP_UtilizaInseminacao_Click(object sender, EventArgs e)
		{
			abreSeletorPopup<DBNull>(Resource.String.label_utiliza_inseminacao,
					UtilizaInseminacaoRebanhoPotencial(), sender, async (s1, e1) =>
					{
						CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial.UtilizaInseminacao objeto = ObjectTypeHelper.Cast<CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial.UtilizaInseminacao>(e1.Parent.GetItemAtPosition(e1.Position));
						this.utilizaInseminacao = objeto;
						ovSP_UtilizaInseminacao.Text = objeto.descricao;
						idUtilizaInseminacao = objeto.idUtilizaInseminacao;
					}, () =>
					{
						return DBNull.Value;
					}, null, null, null, true);
		}
		/// <summary>
		/// The breed list is loaded once, for the animal type given in the extras.
		/// </summary>
		private async void ovTXT_Raca_Click(object sender, EventArgs e)
		{
			if (racaDisponiveis == null)
				racaDisponiveis = await DroidUtils.ExecuteTask(() =>
				{
					return racaDAO.GetPorTipoAnimal((long)IDTipoAnimal);
				});

			abreSeletorPopup<DBNull>(NOMENCLATURA_RACA?.valor ?? GetString(Resource.String.label_raca),
					racaDisponiveis, sender, (s1, e1) =>
					{
						// Switching to a different breed clears the chosen category, its text and
						// the cached category list, because categories are queried per breed.
						// Picking the same breed again keeps the category.
						if (racaSelecionado != null && racaSelecionado.IDRaca != ObjectTypeHelper.Cast<Raca>(e1.Parent.GetItemAtPosition(e1.Position)).IDRaca)
						{
							categoriaAnimalSelecionado = null;
							ovTXT_CategoriaAnimal.Text = string.Empty;
							categoriaAnimaisDisponiveis = null;
						}
						racaSelecionado = ObjectTypeHelper.Cast<Raca>(e1.Parent.GetItemAtPosition(e1.Position));
						((TextView)sender).Text = racaSelecionado.Descricao;
					}, () =>
					{
						return DBNull.Value;
					}, null, null, null, true);
		}

		/// <summary>
		/// Picking a level triggers the same potential lookup as picking a category, once breed and
		/// category are both set. Either order of selection therefore ends with the value loaded.
		/// </summary>
		private async void ovTXT_NivelTecnologico_Click(object sender, EventArgs e)
		{

			if ((nivelTecnologicoDisponiveis ?? new List<NivelTecnologico>()).Count == 0)
			{
				nivelTecnologicoDisponiveis = await DroidUtils.ExecuteTask(() =>
				{
					return rebanhoPotencialPlantelRepository.finNivelTecnologicoDoGrupo();
				});
			}
			this.abreSeletorPopup<DBNull>(Resource.String.label_nivel_tecnologico,
						nivelTecnologicoDisponiveis, sender, (s1, e1) =>
						{
							var item = e1.Parent.GetItemAtPosition(e1.Position);
							nivelTecnologicoSelecionando = ObjectTypeHelper.Cast<NivelTecnologico>(item);
							((EditText)sender).Text = nivelTecnologicoSelecionando.descricao;
							if (racaSelecionado != null && categoriaAnimalSelecionado != null && nivelTecnologicoSelecionando != null)
							{
								CarregarPotencialPacotePecuario(racaSelecionado.IDRaca, categoriaAnimalSelecionado.IDCategoriaAnimal, (long)IDTipoAnimal, nivelTecnologicoSelecionando.idNivelTecnologico);
							}
						}, () => { return DBNull.Value; }, null, null, null, true);
		}


		/// <summary>
		/// Plots are listed for the IDVinculoImobiliario received in the extras. Picking one also
		/// records its area for saving.
		/// </summary>
		private async void ovTXT_AreaAlocacaoTalhao_Click(object sender, EventArgs e)
		{
			if ((talhaoFisicoDisponiveis ?? new List<Talhao>()).Count == 0)
				talhaoFisicoDisponiveis = await DroidUtils.ExecuteTask(() =>
				{
					return propriedadeTalhaoRepository.findTalhaoDoVinculoImobiliario(IDVinculoImobiliario);
				});


			this.abreSeletorPopup<DBNull>(Resource.String.label_talhao,
						talhaoFisicoDisponiveis, sender, (s1, e1) =>
						{
							var item = e1.Parent.GetItemAtPosition(e1.Position);
							talhaoFisicoSelecionado = ObjectTypeHelper.Cast<Talhao>(item);
							((EditText)sender).Text = talhaoFisicoSelecionado.descricao;
							areaAlocacao = talhaoFisicoSelecionado.area;
						}, () => { return DBNull.Value; }, null, null, null, true);

		}

		/// <summary>
		/// When a child activity returns Result.Ok, the form is filled again from rebanhoPotencial.
		/// </summary>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
		{
			if (resultCode == Result.Ok)
				PreencheTela();
			base.OnActivityResult(requestCode, resultCode, data);
		}

		/// <summary>
		/// Sets the label texts and the currency symbol, then fills the form. A record whose ID is
		/// not -1 has each related item reloaded by its stored ID; otherwise every field is reset
		/// to empty or zero.
		/// </summary>
		private void PreencheTela()
		{
			if (NOMENCLATURA_CATEGORIA != null)
				ovLBL_TipoCategoria.Text = NOMENCLATURA_CATEGORIA.valor;
			if (NOMENCLATURA_RACA != null)
				ovLBL_Raca.Text = NOMENCLATURA_RACA.valor;

			var moeda = configMonetaria.CurrencySymbol;

			// string.Format inserts the currency symbol into the placeholder of the label's
			// current text.
			ovLB_ValorPotencialTotal.Text = string.Format(ovLB_ValorPotencialTotal.Text, moeda) + " R$ (CAB)";
			ovLB_ValorPotencial.Text = string.Format(ovLB_ValorPotencial.Text, moeda) + " R$ (CAB)";

			if (rebanhoPotencial.IDRebanhoPotencial != -1)
			{
				// Each related item is reloaded only when its ID is stored. A missing item leaves
				// the field empty through the null-conditional access.
				if (rebanhoPotencial.IDCategoriaAnimal != null)
					categoriaAnimalSelecionado = categoriaAnimalRepository.GetPorID((long)rebanhoPotencial.IDCategoriaAnimal);
				ovTXT_CategoriaAnimal.Text = categoriaAnimalSelecionado?.Descricao;


				if (rebanhoPotencial.IDRaca != null)
					racaSelecionado = racaDAO.GetPorID((long)rebanhoPotencial.IDRaca);
				ovTXT_Raca.Text = racaSelecionado?.Descricao;


				if (rebanhoPotencial.IDNivelTecnologico != null)
					nivelTecnologicoSelecionando = rebanhoPotencialPlantelRepository.GetNivelTecnologico((long)rebanhoPotencial.IDNivelTecnologico);
				ovTXT_NivelTecnologico.Text = nivelTecnologicoSelecionando?.descricao;


				if (rebanhoPotencial.IDTalhaoFisico != null)
					talhaoFisicoSelecionado = propriedadeTalhaoRepository.GetTalhaoFisico((long)rebanhoPotencial.IDTalhaoFisico);
				ovTXT_AreaAlocacaoTalhao.Text = talhaoFisicoSelecionado?.descricao;
				areaAlocacao = talhaoFisicoSelecionado?.area;


				ovTXT_NumeroAnimais.Text = rebanhoPotencial.NumeroAnimais.ToNumero(0, false, true);
				ovTXT_ValorPotencial.Text = rebanhoPotencial.Potencial.ToNumero();
				ovTXT_ValorPotencialTotal.Text = rebanhoPotencial.PotencialTotal.ToNumero();

				// Maps the stored flag back to option 0 or 1 from the fixed list, so the popup and
				// the saved value agree.
				CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial.UtilizaInseminacao objeto = UtilizaInseminacaoRebanhoPotencial().Where(x => x.idUtilizaInseminacao == (Convert.ToInt32(rebanhoPotencial.UtilizaInseminacaoArtificial.ToString()))).FirstOrDefault();
				this.utilizaInseminacao = objeto;
				ovSP_UtilizaInseminacao.Text = objeto.descricao;
				idUtilizaInseminacaoSelecionado = objeto.idUtilizaInseminacao;

				ovTXT_Producao.Text = rebanhoPotencial.ProducaoLitros.ToNumero(0, false, true);
				ovTXT_MediaProducao.Text = rebanhoPotencial.MediaProducaoLitros.ToNumero(0, false, true);

				// Without a category, the production fields are hidden, just as for a milk-control
				// value of 0.
				if (categoriaAnimalSelecionado != null)
				{
					VerificarControleLeteiro(categoriaAnimalSelecionado.ControleLeiteiro);
				}
				else
				{
					VerificarControleLeteiro(0);
				}		
			}
			else
			{
				// For a new record, count and value fields start at "0" and the total starts
				// empty. The production fields are hidden until a category with milk control is
				// picked.
				ovTXT_CategoriaAnimal.Text = null;
				ovTXT_Raca.Text = null;
				ovTXT_NivelTecnologico.Text = null;
				ovTXT_AreaAlocacaoTalhao.Text = null;
				ovTXT_NumeroAnimais.Text = "0";
				ovTXT_ValorPotencial.Text = "0";
				ovTXT_ValorPotencialTotal.Text = null;
				ovTXT_Producao.Text = "0";
				ovTXT_MediaProducao.Text = "0";
				VerificarControleLeteiro(0);
			}

		}

		/// <summary>
		/// The total is recomputed only when both head count and unit value have text.
		/// </summary>
		private void ovTXT_ValorPotencial_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			if (string.IsNullOrEmpty(ovTXT_NumeroAnimais.Text) || string.IsNullOrEmpty(ovTXT_ValorPotencial.Text)) return;

			calculaValorPotencialTotal();
		}

		private void ovTXT_NumeroAnimais_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			if (string.IsNullOrEmpty(ovTXT_NumeroAnimais.Text) && string.IsNullOrEmpty(ovTXT_ValorPotencial.Text)) return;

			calculaValorPotencialTotal();

			// The average depends on the head count as well.
			if (!string.IsNullOrEmpty(ovTXT_Producao.Text) && !string.IsNullOrEmpty(ovTXT_NumeroAnimais.Text))
				calculaValorMedio();
		}
		/// <summary>
		/// The total is head count × unit value. The unit value is parsed with the prefix-free
		/// currency format; for example, 12 × 250.50 gives 3006.00. The finally block always writes
		/// the field, so a head count that does not parse leaves the total empty.
		/// </summary>
		void calculaValorPotencialTotal()
		{
			decimal? numeroFormatado = null;
			try
			{
				decimal? numero = ovTXT_NumeroAnimais.Text.ToDecimal();
				if (!numero.HasValue)
					return;

				decimal preco = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorPotencial.Text, this.configMonetariaSemPrefixo);
				numeroFormatado = numero * preco;
			}
			finally
			{
				ovTXT_ValorPotencialTotal.Text = numeroFormatado.HasValue ? numeroFormatado.GetValueOrDefault().ToNumero(2) : "";
			}
		}

		/// <summary>
		/// Builds a new two-entry list on each call: id 0 means no insemination and id 1 means
		/// artificial insemination. The order matters because OnCreate takes the first entry as the
		/// default.
		/// </summary>
		public List<CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial.UtilizaInseminacao> UtilizaInseminacaoRebanhoPotencial()
		{
			return new List<CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial.UtilizaInseminacao>()
			{
				new CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial.UtilizaInseminacao()
				{
					idUtilizaInseminacao = 0,
					descricao = GetString(Resource.String.label_nao_utiliza_inseminacao)
				},
				new CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial.UtilizaInseminacao()
				{
					idUtilizaInseminacao = 1,
					descricao = GetString(Resource.String.label_utiliza_inseminacao_artificial)
				}
			};
		}

		/// <summary>
		/// A change in production recomputes the average only when head count also has text.
		/// </summary>
		private void ovTXT_Producao_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			if (string.IsNullOrEmpty(ovTXT_Producao.Text) || string.IsNullOrEmpty(ovTXT_NumeroAnimais.Text)) return;

			calculaValorMedio();
		}

		/// <summary>
		/// The average is production ÷ head count; for example, 300 ÷ 12 gives 25.00. A head count
		/// of 0 returns early, and the finally block then clears the field. A head count that does
		/// not parse makes the division null, which also leaves the field empty.
		/// </summary>
		void calculaValorMedio()
		{
			decimal? mediaFormatada = null;

			try
			{
				decimal? producao = ovTXT_Producao.Text.ToDecimal(null, true);
				decimal? numerodeanimais = ovTXT_NumeroAnimais.Text.ToDecimal();
				if (!producao.HasValue || numerodeanimais == 0)
					return;

				mediaFormatada = producao / numerodeanimais;

			}
			finally
			{
				ovTXT_MediaProducao.Text = mediaFormatada.HasValue ? mediaFormatada.GetValueOrDefault().ToNumero(2, false, true) : "";
			}
		}

		/// <summary>
		/// A milk-control value of zero hides the production fields and their labels and makes them
		/// optional; any other value shows them and makes them required. Invisible keeps their
		/// space in the layout, so the rows below do not shift.
		/// </summary>
		private void VerificarControleLeteiro(decimal ControleLeiteiro)
		{
			if (ControleLeiteiro.ToString() == "0")
			{
				ovTXT_Producao.Visibility = ViewStates.Invisible;
				ovTXT_MediaProducao.Visibility = ViewStates.Invisible;
				ovLB_MediaProducao.Visibility = ViewStates.Invisible;
				ovLB_Producao.Visibility = ViewStates.Invisible;

				ovTXT_MediaProducao.attr_isRequired = false;
				ovTXT_Producao.attr_isRequired = false;
			}
			else
			{
				ovTXT_Producao.Visibility = ViewStates.Visible;
				ovTXT_MediaProducao.Visibility = ViewStates.Visible;
				ovLB_MediaProducao.Visibility = ViewStates.Visible;
				ovLB_Producao.Visibility = ViewStates.Visible;

				ovTXT_MediaProducao.attr_isRequired = true;
				ovTXT_Producao.attr_isRequired = true;
			}
		}
	}

}
