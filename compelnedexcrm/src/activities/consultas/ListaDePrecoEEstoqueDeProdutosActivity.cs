/*
 * Shows a price-and-stock query's results, read from the static controller properties, as a list
 * with a footer of stock totals. OnCreate loads the order configurator, binds the adapter, toggles
 * the empty-state view, wires the new-search button and sets the destination label. It then calls
 * AjustaTotalizadores, which needs the configurator already loaded. Configurator flags decide
 * which of three totals appear, and each total is summed over every result row. Leaving through
 * the button or back navigation clears both static properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.adapters.consultas;
using com.pelnedex.crm.utils;
using static Drarator.Commom.TZ;

namespace com.pelnedex.crm.activities.consultas
{
	[Activity(Label = "ListaDePrecoEEstoqueDeProdutosActivity")]
	public class ListaDePrecoEEstoqueDeProdutosActivity : CRMActivity
	{
		ConfiguradorGeralDePedido ConfiguradorGeralDePedido;

		public ListaDePrecoEEstoqueDeProdutosActivity() : base(MENU_CONSULTADEPRECOEESTOQUEDEPRODUTOS(new string[] { }), "ListaDePrecoEEstoqueDeProdutosActivity", false, false) { }

		/// <summary>
		/// OnCreate is async void, so the awaited loads finish after the framework treats creation
		/// as done, and the list and totals fill in afterwards.
		/// </summary>
		protected override async void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// When FechandoActivity returns true, the method returns at once and none of the setup
			// below runs.
			if (FechandoActivity()) return;

			SetContentView(Resource.Layout.ListaDePrecoEstoqueDeProdutos);

			// The configurator is loaded before anything else because the adapter and
			// AjustaTotalizadores both read its flags.
			ConfiguradorGeralDePedido = await new ConfiguradorGeralDePedidoBO().GetByIDGrupoEmpresarialAsync();

			// Without a filter or results, the method returns here, so the button is never wired
			// and the totals are never computed.
			if (ConsultaDePrecoEEstoqueDeProdutosController.parametros == null || ConsultaDePrecoEEstoqueDeProdutosController.retorno == null) return;

			ovLV_Resultado.Adapter = new ConsultaDePrecoEEstoqueDeProdutosAdapter(this, ConsultaDePrecoEEstoqueDeProdutosController.retorno, await new PVPedidoBO().GetQuantidadeCasasDecimaisAsync(), ConfiguradorGeralDePedido);

			// The check is repeated after the second await because the static properties could be
			// cleared while the decimal-places count was loading.
			if (ConsultaDePrecoEEstoqueDeProdutosController.parametros == null || ConsultaDePrecoEEstoqueDeProdutosController.retorno == null) return;

			// The empty placeholder is visible only when the adapter has zero rows.
			if (ovLV_Resultado.Adapter.Count > 0)
			{
				ovLL_empty.Visibility = ViewStates.Gone;
			}
			else
			{
				ovLL_empty.Visibility = ViewStates.Visible;
			}

			ovBTN_NovaConsulta.Click += OvBTN_NovaConsulta_Click;

			// The label is filled only when a destination UF id is set, and UFDestinoEntidade is
			// then read without a null check.
			if (ConsultaDePrecoEEstoqueDeProdutosController.parametros.IDUFDestino != null)
			{
				ovLBL_UFDestino.Text = TXT_CONSULTAPRECOESTOQUE_UFDESTINO(new string[] { }) + ": " + ConsultaDePrecoEEstoqueDeProdutosController.parametros.UFDestinoEntidade.SiglaDescricao;
			}
			else
			{
				ovLBL_UFDestino.Text = string.Empty;
			}

			AjustaTotalizadores();
		}

		/// <summary>
		/// If none of the three flags is set, the whole footer is hidden. Otherwise each enabled
		/// total is shown under a configurable label that falls back to a fixed default, and the
		/// list gets bottom padding so the footer does not cover its last rows.
		/// </summary>
		private void AjustaTotalizadores()
		{
			if (!ConfiguradorGeralDePedido.ExibirSaldoDisponivelFisico_ConsultaPrecoEstoque && !ConfiguradorGeralDePedido.ExibirSaidaPrevistaEstoque_ConsultaPrecoEstoque && !ConfiguradorGeralDePedido.ExibirQuantidadeEstoque_ConsultaPrecoEstoque)
			{
				ovLL_Lay_Info.Visibility = ViewStates.Gone;
				return;
			}

			// Holds one line estimate per visible label, computed as its length integer-divided by
			// 17. A 22-character label gives 1, and a 16-character label gives 0.
			var contadorDeCaracter = new List<int>();

			if (ConfiguradorGeralDePedido.ExibirQuantidadeEstoque_ConsultaPrecoEstoque)
			{
				ovTXT_QuantidadeEstoque.Visibility = ViewStates.Visible;
				ovTXT_LabelQuantidadeEstoque.Text = String.IsNullOrWhiteSpace(ConfiguradorGeralDePedido.NomenclaturaQuantidadeEstoque_ConsultaPrecoEstoque) ? "Quantidade Estoque" : ConfiguradorGeralDePedido.NomenclaturaQuantidadeEstoque_ConsultaPrecoEstoque;
				// Sums EstoqueReal over all result rows, not only the visible ones, and formats
				// the sum with ToNumero.
				ovTXT_QuantidadeEstoque.Text = ConsultaDePrecoEEstoqueDeProdutosController.retorno.Sum(x => x.EstoqueReal).ToNumero();
				contadorDeCaracter.Add((ovTXT_LabelQuantidadeEstoque.Text.Length / 17));
			}
			else
			{
				ovTXT_QuantidadeEstoque.Visibility = ViewStates.Gone;
				ovTXT_LabelQuantidadeEstoque.Visibility = ViewStates.Gone;
			}

			if (ConfiguradorGeralDePedido.ExibirSaidaPrevistaEstoque_ConsultaPrecoEstoque)
			{
				ovTXT_SaidaPrevista.Visibility = ViewStates.Visible;
				ovTXT_LabelSaidaPrevista.Text = String.IsNullOrWhiteSpace(ConfiguradorGeralDePedido.NomenclaturaSaidaPrevistaEstoque_ConsultaPrecoEstoque) ? "Saída Prevista Estoque" : ConfiguradorGeralDePedido.NomenclaturaSaidaPrevistaEstoque_ConsultaPrecoEstoque;
				ovTXT_SaidaPrevista.Text = ConsultaDePrecoEEstoqueDeProdutosController.retorno.Sum(x => x.SaidaPrevistaReal).ToNumero();
				contadorDeCaracter.Add((ovTXT_LabelSaidaPrevista.Text.Length / 17));
			}
			else
			{
				ovTXT_LabelSaidaPrevista.Visibility = ViewStates.Gone;
				ovTXT_SaidaPrevista.Visibility = ViewStates.Gone;
			}

			if (ConfiguradorGeralDePedido.ExibirSaldoDisponivelFisico_ConsultaPrecoEstoque)
			{
				ovTXT_SaldoDisponivel.Visibility = ViewStates.Visible;
				ovTXT_LabelSaldoDisponivel.Text = String.IsNullOrWhiteSpace(ConfiguradorGeralDePedido.NomenclaturaSaldoDisponivelFisico_ConsultaPrecoEstoque) ? "Saldo Disponível Físico" : ConfiguradorGeralDePedido.NomenclaturaSaldoDisponivelFisico_ConsultaPrecoEstoque;
				ovTXT_SaldoDisponivel.Text = ConsultaDePrecoEEstoqueDeProdutosController.retorno.Sum(x => x.SaldoFisicoReal).ToNumero();
				contadorDeCaracter.Add((ovTXT_LabelSaldoDisponivel.Text.Length / 17));
			}
			else
			{
				ovTXT_LabelSaldoDisponivel.Visibility = ViewStates.Gone;
				ovTXT_SaldoDisponivel.Visibility = ViewStates.Gone;
			}

			// Sorting in descending order puts the largest estimate first. The list always has at
			// least one entry here, because the early return handles the case where all flags are
			// off.
			contadorDeCaracter = contadorDeCaracter.OrderByDescending(x => x).ToList();

			// The padding is the largest estimate plus twice the line height of
			// ovTXT_SaldoDisponivel, converted from dp to px. For example, estimates [1, 0] and a
			// line height of 40 give 1 + 80 = 81 dp. The line height is read from that view even
			// when it is hidden.
			ovLV_Resultado.SetPadding(0, 10, 0, Convert_dp2px(Convert.ToInt32(contadorDeCaracter.FirstOrDefault() + (2 * ovTXT_SaldoDisponivel.LineHeight))));

			ovLL_Lay_Info.SetBackgroundColor(Color.White);
		}

		private void OvBTN_NovaConsulta_Click(object sender, EventArgs e)
		{
			// Routes through OnBackPressed so a new search clears the static state in the same way
			// as the back key.
			OnBackPressed();
		}

		public override void OnBackPressed()
		{
			//Apaga parametros de filtro e retorno da lista//
			ConsultaDePrecoEEstoqueDeProdutosController.parametros = null;
			// Both properties are cleared before leaving, so the next screen finds no stale filter
			// or results.
			ConsultaDePrecoEEstoqueDeProdutosController.retorno = null;

			base.OnBackPressed();
		}

		public List<ItemForm> formElements { get; set; } = new List<ItemForm>();

		/// <summary>
		/// Each view property calls FindViewById on every access, so these properties only work
		/// after SetContentView has run in OnCreate.
		/// </summary>
		Android.Widget.FrameLayout ovTL_Parent => FindViewById<Android.Widget.FrameLayout>(Resource.Id.ovTL_Parent);
		Android.Widget.TableLayout ConsultaPrecoEstoque_tableLL => FindViewById<Android.Widget.TableLayout>(Resource.Id.ConsultaPrecoEstoque_tableLL);
		Android.Widget.ListView ovLV_Resultado => FindViewById<Android.Widget.ListView>(Resource.Id.ovLV_Resultado);
		Android.Widget.LinearLayout ovLL_empty => FindViewById<Android.Widget.LinearLayout>(Resource.Id.ovLL_empty);
		Android.Widget.Button ovBTN_NovaConsulta => FindViewById<Android.Widget.Button>(Resource.Id.ovBTN_NovaConsulta);
		Android.Widget.TextView ovLBL_UFDestino => FindViewById<Android.Widget.TextView>(Resource.Id.ovLBL_UFDestino);
		Android.Widget.LinearLayout ovLL_Lay_Info => FindViewById<Android.Widget.LinearLayout>(Resource.Id.layInfo);
		Android.Widget.TextView ovTXT_QuantidadeEstoque => FindViewById<Android.Widget.TextView>(Resource.Id.ovTXT_QuantidadeEstoque);
		Android.Widget.TextView ovTXT_SaidaPrevista => FindViewById<Android.Widget.TextView>(Resource.Id.ovTXT_SaidaPrevista);
		Android.Widget.TextView ovTXT_SaldoDisponivel => FindViewById<Android.Widget.TextView>(Resource.Id.ovTXT_SaldoDisponivel);
		Android.Widget.TextView ovTXT_LabelQuantidadeEstoque => FindViewById<Android.Widget.TextView>(Resource.Id.ovTXT_LabelQuantidadeEstoque);
		Android.Widget.TextView ovTXT_LabelSaidaPrevista => FindViewById<Android.Widget.TextView>(Resource.Id.ovTXT_LabelSaidaPrevista);
		Android.Widget.TextView ovTXT_LabelSaldoDisponivel => FindViewById<Android.Widget.TextView>(Resource.Id.ovTXT_LabelSaldoDisponivel);

	}

}
