/*
 * Edits one cost share of a trip expense. The expense is looked up in the in-memory trip held by
 * RegraViagem, using the ID passed in the intent extras; when an existing share is being edited,
 * that share is found the same way. OnCreate fills the form from the existing share, from amounts
 * the caller passes, or with an even split when the expense is not split manually. Leaving the
 * percentage or value field recalculates the other from the expense total. Save and delete both go
 * through RegraDespesaRateio and report Ok to the calling screen only on success.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.areadenegocio;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.areadenegocio;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;

namespace com.pelnedex.crm.activities.viagem
{
	[Activity(Label = "RateioDespesaViagemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class RateioDespesaViagemActivity : CRMActivity
	{
		/// <summary>
		/// Static singletons, so every instance of this screen uses the same repository objects.
		/// </summary>
		private static ViagemRepository viagemDAO = ViagemRepository.Instance;
		private static AreaDeNegocioRepository areaDeNegocioDAO = AreaDeNegocioRepository.Instance;

		/// <summary>
		/// Each of these properties calls FindViewById on every access, so they only return views
		/// after SetContentView has run in OnCreate.
		/// </summary>
		TableLayout ovTLParent => FindViewById<TableLayout>(Resource.Id.ov_TLParent);
		CustomFormEditText ovTXT_Profissional => FindViewById<CustomFormEditText>(Resource.Id.ov_TXT_Profissional);
		CustomFormEditText ovTXT_AreaDeNegocio => FindViewById<CustomFormEditText>(Resource.Id.ov_TXT_AreaDeNegocio);
		CustomFormEditText ovTXT_PercentualRateio => FindViewById<CustomFormEditText>(Resource.Id.ov_TXT_PercentualRateio);
		CustomFormEditText ovTXT_ValorRateio => FindViewById<CustomFormEditText>(Resource.Id.ov_TXT_ValorRateio);
		private long IDDespesaViagem;
		private DespesaViagem despesaViagem;
		/// <summary>
		/// Stays null for a new share. The delete menu item depends on whether it has a value.
		/// </summary>
		long? IDRateioDespesaViagem;
		/// <summary>
		/// Amounts the caller passes in the intent extras. They prefill a new share and stay null
		/// when the extra is missing or empty.
		/// </summary>
		decimal? valorRateioPendente;
		decimal? percentualRateioPendente;
		/// <summary>
		/// Currency format without the symbol. It is used both to display amounts and to parse them
		/// back, so the value field's text round-trips through the same format.
		/// </summary>
		NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MOEDA_CORRENTE_SISTEMA_ATIVO), TipoMonetario.Float);
		NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MOEDA_CORRENTE_SISTEMA_ATIVO), TipoMonetario.Float);

		/// <summary>
		/// Refilled each time a picker opens, so it always reflects the current trip and the
		/// current professional.
		/// </summary>
		private List<IMultiSeletor> profissionaisDisponiveis = new();
		private List<AreaDeNegocio> areasDeNegocioDisponiveis = new();
		private RateioDespesaViagem rateio;
		/// <summary>
		/// Text snapshot taken when the field gains focus. CalcularValor compares it on focus loss
		/// to tell whether the user actually edited the field.
		/// </summary>
		private string valorAtualValor { get; set; }
		private string valorAtualPercentual { get; set; }
		/// <summary>
		/// Set by the professional picker and cleared by its clear action. Several methods
		/// dereference it, so a professional must be chosen before area selection or save.
		/// </summary>
		private Ocupanteviagem profissionalSelecionado { get; set; }
		private AreaDeNegocio areaDeNegocioSelecionado { get; set; }

		public RateioDespesaViagemActivity() : base(Resource.Layout.ctd_viagem, "", false)
		{

		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// When FechandoActivity reports true, the rest of the setup is skipped, including the
			// layout and the event wiring.
			if (FechandoActivity())
			{
				return;
			}
			SetContentView(Resource.Layout.ctd_viagem_rateioDespesaViagem);

			if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDDespesaViagem")))
			{
				// The ID arrives as a string extra. Convert.ToInt64 throws FormatException if the
				// text is not numeric.
				IDDespesaViagem = Convert.ToInt64(Intent.GetStringExtra("IDDespesaViagem"));
				despesaViagem = RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == IDDespesaViagem).FirstOrDefault();

				// With automatic splitting, amounts come from the even split, so both amount
				// fields are disabled.
				if (!despesaViagem.rateioManual)
				{
					ovTXT_ValorRateio.Enabled = false;
					ovTXT_PercentualRateio.Enabled = false;
				}
			}

			#region INSTANCIA_COMPONENTES

			FormElements = el.ItensMenu(ovTLParent, incluirEditText: false, incluirCheckBox: false, incluirRadioButton: false);

			// A trip that is awaiting approval and does not allow changes makes every form input
			// disabled and unfocusable. The click handlers check Enabled, so the pickers do not
			// open either.
			if (RegraViagem.viagem_aguardando_aprovacao && !RegraViagem.viagem.permitirAlteracao)
			{
				foreach (ItemForm itemForm in FormElements)
				{
					itemForm.Input.Enabled = false;
					itemForm.Input.Focusable = false;
					itemForm.Input.ClearFocus();
				}

				DroidUtils.ClearFocus();
			}

			#endregion INSTANCIA_COMPONENTES

			#region POPULA_CAMPOS


			if (!string.IsNullOrEmpty(Intent.GetStringExtra("percentualRateioPendente")))
			{
				// Convert.ToDecimal parses with the current culture, so the caller must send the
				// number in that culture's format.
				percentualRateioPendente = Convert.ToDecimal(Intent.GetStringExtra("percentualRateioPendente"));
			}

			if (!string.IsNullOrEmpty(Intent.GetStringExtra("valorRateioPendente")))
			{
				valorRateioPendente = Convert.ToDecimal(Intent.GetStringExtra("valorRateioPendente"));
			}




			if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDRateioDespesaViagem")))
			{
				IDRateioDespesaViagem = Convert.ToInt64(Intent.GetStringExtra("IDRateioDespesaViagem"));
				// Editing an existing share: it is found in the expense's share list, then the
				// professional is rebuilt from the user repository and the business area is loaded
				// by ID to fill the fields.
				rateio = despesaViagem.listRateioDespesaViagem.Where(c => c.IDRateioDespesaViagem == IDRateioDespesaViagem).FirstOrDefault();
				profissionalSelecionado = new Ocupanteviagem();
				var usuario = UsuarioRepository.Instance.GetPorID(rateio.IDUsuario);
				profissionalSelecionado.Id = usuario.idUsuario;
				profissionalSelecionado.Usuario = usuario.nome;
				profissionalSelecionado.Login = usuario.login;
				
				ovTXT_Profissional.Text = profissionalSelecionado?.ToString() ?? "";

				areaDeNegocioSelecionado = AreaDeNegocioRepository.Instance.GetPorID(rateio.IDAreaDeNegocio);
				ovTXT_AreaDeNegocio.Text = areaDeNegocioSelecionado?.ToString() ?? "";
				ovTXT_ValorRateio.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", rateio.ValorRateio);
				ovTXT_PercentualRateio.Text = rateio.PercentualRateio.ToNumero(2) ?? "";
			}
			else 
			{
				// A new share gets ID 0 and is marked as new. AlterouRegistro treats ID 0 as
				// changed, so saving a new share is never blocked as unchanged.
				rateio = new RateioDespesaViagem();
				rateio.novo = true;
				rateio.IDRateioDespesaViagem = 0;
				// If no pending value was passed, string.Format renders the null argument as an
				// empty string, leaving the field blank.
				ovTXT_ValorRateio.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", valorRateioPendente);
				ovTXT_PercentualRateio.Text = percentualRateioPendente?.ToNumero(2) ?? "";

				/* Faz com que a despesa seja rateada automaticamente para todos os passageiros */
				if (!despesaViagem.rateioManual)
				{
					// Guarantees a list exists, so the counts here and the later lookups do not
					// hit null.
					despesaViagem.listRateioDespesaViagem ??= new();

					// Counts the shares that are not marked excluded, plus one for the share being
					// created. Example: three shares with one excluded gives 2 + 1 = 3.
					var totalRateios = despesaViagem.listRateioDespesaViagem.Where(o => !o.excluido).Count() + 1;
					if (totalRateios == 0)
						return;

					// Even split of the expense: an expense of 300 with 3 parts gives 100 each.
					decimal valorRateio = despesaViagem.valor / totalRateios;
					// Example: a share of 100 on an expense of 300 gives 33.333…, which is shown
					// with ToNumero(2). An expense value of zero makes this decimal division throw
					// DivideByZeroException.
					decimal percentualRateio = (valorRateio / despesaViagem.valor) * 100;

					ovTXT_ValorRateio.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", valorRateio);
					ovTXT_PercentualRateio.Text = percentualRateio.ToNumero(2) ?? string.Empty;
                }
			}

            #endregion POPULA_CAMPOS

            #region EVENTOS


            // The pickers open on click. The amount fields recalculate each other on focus
            // changes, not on every keystroke.
            ovTXT_Profissional.Click += ovTXT_Profissional_Click;
            ovTXT_AreaDeNegocio.Click += ovTXT_AreaDeNegocio_Click;
            ovTXT_PercentualRateio.FocusChange += ovTXT_PercentualRateio_FocusChange;
            ovTXT_ValorRateio.FocusChange += ovTXT_ValorRateio_FocusChange;

			fv.PrepareValidation(FormElements);
			#endregion EVENTOS
		}

		#region METODOS PRIVADOS

		/// <summary>
		/// Realiza a pré seleção do Profissional de acordo com a quantidade de ocupantes 
		/// e preseleciona a Área de Negócio caso contenha apenas uma para o usuário selecionado
		/// </summary>
		void InicializaSeletores()
		{
            if ((despesaViagem.listRateioDespesaViagem?.Count ?? 0) == 0)
            {
                profissionalSelecionado.Id = RegraViagem.viagem.idUsuarioViagem;
                profissionalSelecionado.Usuario = RegraViagem.viagem.UsuarioViagem;
                ovTXT_Profissional.Text = profissionalSelecionado.ToString();

                areasDeNegocioDisponiveis = areaDeNegocioDAO.GetAreaNegocioPorDescricao(profissionalSelecionado.Id);
                if (areasDeNegocioDisponiveis.Count == 1)
                {
                    areaDeNegocioSelecionado = areasDeNegocioDisponiveis.FirstOrDefault();
                    ovTXT_AreaDeNegocio.Text = areaDeNegocioSelecionado.Descricao;
                }
            }
		}


        /// <summary>
        /// Shared by both focus handlers. Gaining focus only records the field's text. Losing focus
        /// with changed text clears the paired field and recomputes it from despesaViagem.valor.
        /// </summary>
        private void CalcularValor(object sender, View.FocusChangeEventArgs e, EnumModoRateioDespesa Modo)
		{
			string valorAtual = null;
			decimal? valorRetorno = null;
			decimal valorAdd = 0;

			switch (Modo)
			{
				case EnumModoRateioDespesa.PERCENTUAL:

					valorAtual = (sender as EditText).Text;

					if (e.HasFocus)
					{
						valorAtualPercentual = valorAtual;
					}
					else
					{
						// Text is unchanged since focus was gained, so the paired field is left as
						// it is.
						if (valorAtualPercentual.Equals(valorAtual))
							return;

						valorAtualPercentual = valorAtual;
						// The value is cleared before the empty check, so erasing the percentage
						// also leaves the value blank.
						ovTXT_ValorRateio.Text = string.Empty;

						if (string.IsNullOrEmpty(valorAtualPercentual))
							return;

						valorAdd = Convert.ToDecimal(valorAtualPercentual);
						// Example: 25 percent of an expense of 400 gives (25 / 100) × 400 = 100,
						// shown without a currency symbol.
						valorRetorno = ((valorAdd / 100) * despesaViagem.valor);

						ovTXT_ValorRateio.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", valorRetorno);
                    }

					break;

				case EnumModoRateioDespesa.VALOR:

					valorAtual = (sender as EditText).Text;

					if (e.HasFocus)
					{
						valorAtualValor = valorAtual;
					}
					else
					{
						if (valorAtualValor.Equals(valorAtual))
							return;

						valorAtualValor = valorAtual;
						ovTXT_PercentualRateio.Text = string.Empty;

						// An empty value field counts as zero, which produces a percentage of 0.
						// Convert.ToDecimal reads the raw text with the current culture.
						valorRetorno = !string.IsNullOrEmpty(valorAtualValor) ? Convert.ToDecimal(valorAtualValor) : 0;

						if (valorRetorno == null)
							return;

                        // Example: a value of 100 on an expense of 400 gives (100 / 400) × 100 =
                        // 25.
                        valorAdd = (((decimal)valorRetorno / despesaViagem.valor) * 100);

						ovTXT_PercentualRateio.Text = valorAdd.ToNumero(2);
					}

					break;
			}
		}

		#endregion METODOS PRIVADOS

		#region MENU

		/// <summary>
		/// Inflates the save/delete menu. Both items are hidden when a trip is loaded and does not
		/// allow changes. Otherwise delete appears only when an existing share is being edited.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity())
			{
				return false;
			}

			MenuInflater.Inflate(Resource.Menu.slide_defsalvar, menu);

			if (RegraViagem.viagem != null && !RegraViagem.viagem.permitirAlteracao)
			{
				menu.FindItem(Resource.Id.menu_delete).SetVisible(false);
				menu.FindItem(Resource.Id.menu_save).SetVisible(false);
            }

			else
			{
                menu.FindItem(Resource.Id.menu_delete).SetVisible(IDRateioDespesaViagem.HasValue);
                menu.FindItem(Resource.Id.menu_save).SetVisible(true);
            }
			

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.menu_delete:

					// Deletion only happens after the user confirms. Choosing no does nothing and
					// keeps the screen open.
					this.abreConfirmacao(
						Mensagem: Resource.String.lb_confirmar_exclusao, 
						Title: Resource.String.ov_Titulo_Excluir, 
						eventoSim: (s1, e1) =>
						{
							// Delete is shown only when IDRateioDespesaViagem has a value, so
							// .Value has one here. The returned pair carries a success flag and a
							// message.
							var excluirRegistro = RegraDespesaRateio.Excluir(IDDespesaViagem, IDRateioDespesaViagem.Value, true);
							if(!despesaViagem.rateioManual)
							{
								// With automatic splitting, the remaining shares are redistributed
								// before the success flag is checked.
								RegraDespesaRateio.RedistribuirDespesaRateio(despesaViagem);
							}
							DCUtils.MostraMensagem(string.Empty, excluirRegistro.Item2, position: DCMessagePosition.Bottom);
							// On failure the message is shown, but the screen stays open and no
							// result is set.
							if (!excluirRegistro.Item1) return;

							// Envia sinal para a despesa de viagem atualizar a lista de rateio
							SetResult(Android.App.Result.Ok);

							Finish();
						},
						eventoNao: (s1, e1) => { return; }
					);
					break;

				case Resource.Id.menu_save:


					// Saves in memory (true). Only on success is Ok sent, so the expense screen
					// refreshes its share list, and then the screen closes.
					if (Salvar(true)) {
						// Envia sinal para a despesa de viagem atualizar a lista de rateio
						SetResult(Android.App.Result.Ok);
						Finish();
					}
						
					break;
			}
			// Both handled items also fall through to the base implementation.
			return base.OnOptionsItemSelected(item);
		}

		#endregion MENU

		/// <summary>
		/// Order matters: validation, the rules check and the change check run before fields are
		/// copied into `rateio`. With automatic splitting, redistribution follows every save, even
		/// a failed one.
		/// </summary>
		bool Salvar(bool salvarEmMemoria = false)
		{
			DroidUtils.ClearFocus();

			// Valida se os campos são válidos antes de montar o objeto
			if (!fv.Validate(FormElements))
				return false;

			// Business rules: non-zero amounts, no duplicate professional/area pair, the
			// percentage limit, and the total limit for manual splits.
			if (!ValidaRateio())
				return false;

			// For an existing share, this compares the fields with `rateio` before they are
			// copied into it. An unchanged share makes save return false.
			if (!AlterouRegistro())
				return false;

			// Runs only after every check has passed, so the share object is not modified by a
			// rejected save.
			AssociaValoresCampos();

			// The result's first item is the success flag and the second is the message, which is
			// shown whether or not the save succeeded.
			var resultadoSalvar = RegraDespesaRateio.SalvarOuAtualizar(rateio, salvarEmMemoria);
			if (!despesaViagem.rateioManual)
			{
				RegraDespesaRateio.RedistribuirDespesaRateio(despesaViagem);
			}

            DCUtils.MostraMensagem(string.Empty, resultadoSalvar.Item2, position: DCMessagePosition.Bottom);
			if (!resultadoSalvar.Item1)
				return false;


			return true;
		}

		/// <summary>
		/// Valida o rateio antes de salvar
		/// </summary>
		bool ValidaRateio()
		{
			// Each rule failure is thrown as an Exception and caught below. Parsing failures, such
			// as .Value on a null ToDecimal result (InvalidOperationException), end the same way:
			// their message is shown and the method returns false.
			try
			{
				var percentualPassageiro = (ovTXT_PercentualRateio.Text.ToDecimal()).Value;

				var valorPassageiro = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorRateio.Text, configMonetariaSemPrefixo);

				if (percentualPassageiro == 0)
					throw new Exception("O Percentual deve ser maior que zero.");

				if (valorPassageiro == 0)
					throw new Exception("O Valor do Rateio deve ser maior que zero.");

				// The expense is looked up again from the trip. If it is not found, the duplicate,
				// percentage and total checks are all skipped.
				var despesaViagem = RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == IDDespesaViagem).FirstOrDefault();
				if(despesaViagem != null)
				{
					// A duplicate is another share that is not excluded and has the same
					// professional and business area. The share being edited is left out by
					// comparing IDs.
					var rateioExistente = despesaViagem.listRateioDespesaViagem.Where(o => o.IDUsuario == profissionalSelecionado.Id && o.IDAreaDeNegocio == areaDeNegocioSelecionado.IDAreaDeNegocio && o.IDRateioDespesaViagem != IDRateioDespesaViagem && !o.excluido);

					if (rateioExistente != null && rateioExistente.Count() > 0)
						throw new Exception("Profissional já tem rateio de despesa para a Área de Negócio informada.");

                    // Compares only this share's percentage against 100.
                    if (ovTXT_PercentualRateio.Text.ToDecimal().Value > 100)
                        throw new Exception("O percentual total do rateio não pode ser maior que 100%!");

                    var valorAtualRateioInformado = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorRateio.Text, configMonetariaSemPrefixo);
                    // Sums the other shares that are not excluded. Example: an expense of 500 with
                    // others totalling 300 rejects an entry of 250, because 550 > 500. This limit
                    // applies only to manual splits.
                    var valorDespesaComRateioRestante = despesaViagem.listRateioDespesaViagem.Where(o => !o.excluido && o.IDRateioDespesaViagem != IDRateioDespesaViagem).Sum(o => o.ValorRateio);

                    if (despesaViagem.rateioManual && valorAtualRateioInformado + valorDespesaComRateioRestante > despesaViagem.valor)
                        throw new Exception("O valor total do rateio não pode ser maior que o valor da despesa!");
                }

				return true;
			}
			catch (Exception ex)
			{
				DCUtils.MostraMensagem(string.Empty, ex.Message, position: DCMessagePosition.Bottom);
				return false;
			}
		}

		/// <summary>
		/// Associa os valores informados nos campos com o objeto de rateio utilizado para salvar no banco
		/// </summary>
		void AssociaValoresCampos()
		{

			// Copies the selections and the parsed amounts into the share. The value is parsed
			// with the same symbol-free format used to display it.
			rateio.IDDespesaViagem = IDDespesaViagem;

			rateio.IDUsuario = profissionalSelecionado.Id;
			rateio.Usuario = profissionalSelecionado.Usuario;

			rateio.IDAreaDeNegocio = areaDeNegocioSelecionado.IDAreaDeNegocio;
			rateio.AreaDeNegocio = areaDeNegocioSelecionado.Descricao;

			rateio.PercentualRateio = ovTXT_PercentualRateio.Text.ToDecimal().Value;

			rateio.ValorRateio = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorRateio.Text, configMonetariaSemPrefixo);
		}

		/// <summary>
		/// Realiza a validação se algum campo no rateio há divergência
		/// </summary>
		bool AlterouRegistro()
		{
			// Returns true at the first difference. A missing share or a new one (ID 0) always
			// counts as changed.
			if (rateio == null || rateio.IDRateioDespesaViagem == 0)
				return true;

			if (!IDDespesaViagem.Equals(rateio.IDDespesaViagem))
				return true;

			// Compares the displayed text with the names stored on the share, so a different pick
			// with the same text counts as unchanged.
			if (!ovTXT_Profissional.Text.Equals(rateio.Usuario ?? string.Empty))
				return true;

			if (!ovTXT_AreaDeNegocio.Text.Equals(rateio.AreaDeNegocio ?? string.Empty))
				return true;

			if (!ovTXT_PercentualRateio.Text.ToDecimal().Equals(rateio.PercentualRateio))
				return true;

			// An empty value field skips the value comparison.
			if (!string.IsNullOrEmpty(ovTXT_ValorRateio.Text))
			{
				if (!(ovTXT_ValorRateio.Text.ToDecimal().Value.Equals(rateio.ValorRateio)))
					return true;
			}

			return false;
		}

		#region SELECIONA_PROFISSIONAL
		private void ovTXT_Profissional_Click(object sender, EventArgs e)
		{
			// Disabled in read-only mode, so the picker does not open.
			if (!ovTXT_Profissional.Enabled)
				return;

			// Fetched again on each open, so the list reflects the trip's current occupants.
			profissionaisDisponiveis = RegraDespesaRateio.GetOcupantesViagemMulti();

			abreSeletorPopup(
				function: () => DBNull.Value,
				title: Resource.String.cx_Ocupante_Viagem,
				objects: profissionaisDisponiveis,
				view: (View)sender,
				evento: (s1, e1) =>
				{
					profissionalSelecionado = ObjectTypeHelper.Cast<Ocupanteviagem>(e1.Parent.GetItemAtPosition(e1.Position));

					ovTXT_Profissional.Text = profissionalSelecionado.ToString();

					// Picking a professional resets the business area and may auto-select one. The
					// clear action nulls the selection but leaves the field's text.
					SelecionaAreaNegocio(profissionalSelecionado);
				},
				eventoFechar: null,
				eventoLimpar: (s1, e1) => { profissionalSelecionado = null; },
				preSearch: true
			);
		}
		#endregion SELECIONA_PROFISSIONAL

		#region SELECIONA_AREA_DE_NEGOCIO
		void ovTXT_AreaDeNegocio_Click(object sender, EventArgs e)
		{
			if (!ovTXT_AreaDeNegocio.Enabled)
				return;

			// The available areas depend on the professional, so one must be chosen first.
			if (profissionalSelecionado == null)
			{
				DCUtils.MostraMensagem(GetString(Resource.String.msg_informe_profissional), position: DCMessagePosition.Bottom);
				return;
			}

			// Lists only the areas returned for the selected professional's Id.
			areasDeNegocioDisponiveis = areaDeNegocioDAO.GetAreaNegocioPorDescricao(profissionalSelecionado.Id);

			abreSeletorPopup(
				function: () => DBNull.Value,
				title: Resource.String.simpleHolderGridName,
				objects: areasDeNegocioDisponiveis,
				view: (View)sender,
				evento: (s1, e1) =>
				{
					areaDeNegocioSelecionado = ObjectTypeHelper.Cast<AreaDeNegocio>(e1.Parent.GetItemAtPosition(e1.Position));

					ovTXT_AreaDeNegocio.Text = areaDeNegocioSelecionado.Descricao;
				},
				eventoFechar: null,
				eventoLimpar: (s1, e1) => { areaDeNegocioSelecionado = null; },
				preSearch: true
			);
		}
		#endregion SELECIONA_AREA_DE_NEGOCIO

		#region EVENTOS

		void ovTXT_ValorRateio_FocusChange(object sender, View.FocusChangeEventArgs e)
		{
			CalcularValor(sender, e, EnumModoRateioDespesa.VALOR);
		}

		void ovTXT_PercentualRateio_FocusChange(object sender, View.FocusChangeEventArgs e)
		{
			CalcularValor(sender, e, EnumModoRateioDespesa.PERCENTUAL);
		}

		#endregion EVENTOS

		/// <summary>
		/// Preseleciona a área de negócio do profissional caso ele possua 1 apenas
		/// </summary>
		private void SelecionaAreaNegocio(Ocupanteviagem ocupanteviagem)
		{
			// Clears any earlier area first, so an area from the previous professional cannot
			// carry over. If exactly one area is returned, it is selected automatically.
			areaDeNegocioSelecionado = null;
			ovTXT_AreaDeNegocio.Text = string.Empty;

			areasDeNegocioDisponiveis = areaDeNegocioDAO.GetAreaNegocioPorDescricao(ocupanteviagem.Id);
			if (areasDeNegocioDisponiveis.Count == 1)
			{
				areaDeNegocioSelecionado = areasDeNegocioDisponiveis.FirstOrDefault();
				ovTXT_AreaDeNegocio.Text = areaDeNegocioSelecionado.Descricao;
			}
		}
}
}
