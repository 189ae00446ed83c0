/*
 * Screen for adding or editing one product entry of the spray record held in
 * PulverizacaoController.PulverizacaoNovaEntidade. OnCreate reads the entry's IDs from the intent,
 * PreencheTela fills the fields from the matching list item, and PreparaValidacao then registers
 * the form for validation. Tapping the product field opens a selector that sets produtoSelecionado
 * and ProdutoCultura, which Salvar copies into a new or existing list item. Every change goes
 * straight into the shared in-memory list, so the caller sees it once this activity finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.pulverizacao
{
	[Activity (Label = "PulverizacaoProdutoActivity")]
	public class PulverizacaoProdutoActivity : CRMActivity
	{
		/// <summary>
		/// Each property runs FindViewById on every access, so it only works after SetContentView
		/// in OnCreate.
		/// </summary>
		TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.ovTBL_Parent);
		CustomFormEditText ovTXT_Produto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produto);
		EditText ovTXT_Quantidade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Quantidade);
		EditText ovTXT_Dose => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Dose);
		EditText ovTXT_UnidadeDeMedida => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_UnidadeDeMedida);
		EditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao);

		PulverizacaoNovaProduto PulverizacaoNovaProduto;
		/// <summary>
		/// GetLongExtra defaults to -1, so -1 means the extra was not passed; these stay non-null
		/// once OnCreate has run.
		/// </summary>
		long? IDPulverizacaoNovaProduto, IDProduto;
		bool emEdicao;
		Produto produtoSelecionado { get; set; }
		ProdutoCultura ProdutoCultura { get; set; }

		int LIMITE_RESULTADOS = 50;

		/// <summary>
		/// Computed once when the activity is constructed; it hides the save and delete menu items
		/// and is passed to the validator.
		/// </summary>
		bool SomenteLeitura = !RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

		public PulverizacaoProdutoActivity () : base (Resource.String.nova_pulverizacao_produto_activity, "", false, false)
		{

		}

		protected async override void OnCreate (Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);

				// Stops setup when the base class reports the activity is closing, before any
				// layout is inflated.
				if (FechandoActivity())
				{
					return;
				}

				SetContentView(Resource.Layout.nova_pulverizacao_produto_activity);

				IDPulverizacaoNovaProduto = Intent.GetLongExtra("IDPulverizacaoNovaProduto", -1);
				IDProduto = Intent.GetLongExtra("IDProduto", -1);

				// Fields are filled before validation is prepared and before the product click
				// handler is attached.
				await PreencheTela();

				PreparaValidacao();

				ovTXT_Produto.Click += ovTXT_Produto_Click;
			}
			catch (Exception ex)
			{
				DCUtils.EnviaInsights(ex);
				DCUtils.MostraMensagem(message: ex.Message);
			}
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity())
			{
				return false;
			}

			MenuInflater.Inflate(Resource.Menu.menu_sincronizacao_2_botoes, menu);
			// In read-only mode both menu items are hidden, so neither Salvar nor the delete
			// confirmation can be reached from the menu.
			menu.FindItem(Resource.Id.save).SetVisible(!SomenteLeitura);
			menu.FindItem(Resource.Id.delete).SetVisible(!SomenteLeitura);

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.delete:
					// On confirmation the entry is removed from the shared list only if one was
					// loaded; for a new entry the screen just closes without changes.
					abreConfirmacao(Resource.String.questao_excluir, Resource.String.confirma_excluir_item, (s1, e1) => {
						if (PulverizacaoNovaProduto != null)
						{
							PulverizacaoController.PulverizacaoNovaEntidade.ListaPulverizacaoNovaProdutos.Remove(PulverizacaoNovaProduto);
						}
						Finish();
					}, (s1, e1) => { });
					break;
				case Resource.Id.save:
					// The task is not awaited; Salvar shows its own progress dialog, handles its
					// own errors and closes the activity on success.
					Salvar();
					break;
			}
			return base.OnOptionsItemSelected(item);
		}

		private void PreparaValidacao()
		{
			FormElements = el.ItensMenu(ovTBL_Parent, false, true);
			fv.PrepareValidation(FormElements, SomenteLeitura);
		}

		private async Task PreencheTela()
		{
			emEdicao = false;

			// Both IDs at -1 means a new entry, so emEdicao stays false and the fields stay empty.
			if (IDPulverizacaoNovaProduto == -1 && IDProduto == -1)
			{
				return;
			}

			emEdicao = true;

			// The entry ID takes precedence; the product ID is used only when no entry ID was
			// passed.
			if (IDPulverizacaoNovaProduto != -1)
			{
				PulverizacaoNovaProduto = PulverizacaoController.PulverizacaoNovaEntidade.ListaPulverizacaoNovaProdutos.Where(x => x.IDPulverizacaoNovaProduto == IDPulverizacaoNovaProduto).FirstOrDefault();
			}
			else
			{
				if (IDProduto != -1)
				{
					PulverizacaoNovaProduto = PulverizacaoController.PulverizacaoNovaEntidade.ListaPulverizacaoNovaProdutos.Where(x => x.IDProduto == IDProduto).FirstOrDefault();
				}
			}

			ovTXT_Produto.Text = PulverizacaoNovaProduto.ProdutoEntidade.Descricao;
			ovTXT_Quantidade.Text = PulverizacaoNovaProduto.Quantidade.ToNumero(3);
			// The dose shown falls back in order: the manual dose if set, else the product-culture
			// dose, else the product's own dose. For example, with no DoseManual, a culture dose
			// of 2.5 and a product dose of 3, the field shows 2.5 formatted with three decimals.
			ovTXT_Dose.Text = PulverizacaoNovaProduto.DoseManual.HasValue ? PulverizacaoNovaProduto.DoseManual.ToNumero(3) : (PulverizacaoNovaProduto.ProdutoCulturaEntidade != null ? PulverizacaoNovaProduto.ProdutoCulturaEntidade.Dose.ToNumero(3) : PulverizacaoNovaProduto.ProdutoEntidade.Dose.ToNumero(3));

			UnidadeDeMedida unidadeDeMedida = new UnidadeDeMedidaBO().GetUnidadeDeMedidaPorProduto(PulverizacaoNovaProduto.IDProduto);
			ovTXT_UnidadeDeMedida.Text = $"{unidadeDeMedida.Sigla}";

			ovTXT_Observacao.Text = $"{PulverizacaoNovaProduto.Observacao}";

			InicializaSeletores(PulverizacaoNovaProduto);
		}

		private void InicializaSeletores(PulverizacaoNovaProduto PulverizacaoNovaProduto)
		{
			produtoSelecionado = PulverizacaoNovaProduto.ProdutoEntidade;
		}

		private async void ovTXT_Produto_Click(object sender, EventArgs e)
		{
			ContainerBuscaProdutoParametro parametrosBusca = new ContainerBuscaProdutoParametro()
			{
				IDFilial = Contexto.Instance.IDFilial,
				IDUsuario = Contexto.Instance.IDUsuario
			};

			List<Produto> produtos = await DroidUtils.EditText(async () =>
			{
				// The first page of active products is capped at LIMITE_RESULTADOS (50).
				return await new ProdutoBO(null, null, LIMITE_RESULTADOS).GetListProdutoAtivoGrupoPorClasseEProdutoAsync(parametrosBusca.IDUsuario);
			}, sender);

			// When adding, products already in the spray list are filtered out so the same product
			// cannot be added twice; when editing, the full list is kept.
			if (!emEdicao)
			{
				produtos = produtos.Where(x => !PulverizacaoController.PulverizacaoNovaEntidade.ListaPulverizacaoNovaProdutos.Select(y => y.IDProduto).Contains(x.IDProduto)).ToList();
			}

			abreSeletorPopupLimitado(GetString(Resource.String.nova_pulverizacao_produto_activity), produtos, (View)sender, (s1, e1) => {

				produtoSelecionado = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
				produtoSelecionado.UnidadeDeMedidaEntidade = new UnidadeDeMedidaBO().GetUnidadeDeMedidaPorProduto(produtoSelecionado.IDProduto);
				// The culture dose is looked up for the chosen product and the spray record's
				// culture; a null result makes the dose field fall back to the product's dose.
				ProdutoCultura = new ProdutoCulturaBO().GetByIDProdutoEIDCultura(produtoSelecionado.IDProduto, PulverizacaoController.PulverizacaoNovaEntidade.IDCultura);

				ovTXT_Produto.Text = produtoSelecionado.Descricao;
				ovTXT_Dose.Text = ProdutoCultura != null ? ProdutoCultura.Dose.ToNumero(3) : produtoSelecionado.Dose.ToNumero(3);
				ovTXT_UnidadeDeMedida.Text = produtoSelecionado.UnidadeDeMedidaEntidade.Sigla;

				// The field is locked after a choice and unlocked only by the clear callback
				// below.
				ovTXT_Produto.Enabled = false;

			}, descricao =>
			{
				// Search-by-description callback for the popup, also capped at LIMITE_RESULTADOS.
				return new ProdutoBO(null, null, 0).GetProdutosAtivos(descricao, this.LIMITE_RESULTADOS);
			},
			null, (ev, ar) =>
			{
				// Clear callback: it drops the selection and empties the fields that depend on the
				// product.
				produtoSelecionado = null;

				ovTXT_Produto.Text = null;
				ovTXT_Dose.Text = null;
				ovTXT_UnidadeDeMedida.Text = null;

				ovTXT_Produto.Enabled = true;

			}
			);
		}

		public async Task<bool> Salvar()
		{
			if (!fv.Validate(FormElements))
			{
				return false;
			}

			var tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialog);

			tpd.Show();

			try
			{
				await DroidUtils.ExecuteTask(async () => {

					bool novaPulverizacaoNovaProduto = false;

					// A null entry here means no existing item was loaded in PreencheTela, so a
					// new one is created and appended.
					if (PulverizacaoNovaProduto == null)
					{
						PulverizacaoNovaProduto = new PulverizacaoNovaProduto();
						novaPulverizacaoNovaProduto = true;
					}

					if (novaPulverizacaoNovaProduto)
					{
						PulverizacaoNovaProduto.ProdutoEntidade = produtoSelecionado;
						PulverizacaoNovaProduto.ProdutoCulturaEntidade = ProdutoCultura;
						PulverizacaoNovaProduto.IDProduto = produtoSelecionado.IDProduto;
						PulverizacaoNovaProduto.Quantidade = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();
						// Empty or unparsable text becomes 0, so DoseManual always has a value
						// after saving, and PreencheTela will show it on the next edit.
						PulverizacaoNovaProduto.DoseManual = ovTXT_Dose.Text.ToDecimal().GetValueOrDefault();
						PulverizacaoNovaProduto.Observacao = ovTXT_Observacao.Text;

						PulverizacaoController.PulverizacaoNovaEntidade.ListaPulverizacaoNovaProdutos.Add(PulverizacaoNovaProduto);
					}
					else
					{
						foreach (PulverizacaoNovaProduto item in PulverizacaoController.PulverizacaoNovaEntidade.ListaPulverizacaoNovaProdutos)
						{
							// Updates the first item matching either the product ID or the entry
							// ID passed in the intent, then stops.
							if ((item.IDProduto != 0 && item.IDProduto == IDProduto) || (item.IDPulverizacaoNovaProduto != -1 && item.IDPulverizacaoNovaProduto == IDPulverizacaoNovaProduto))
							{
								item.ProdutoEntidade = produtoSelecionado;
								item.ProdutoCulturaEntidade = ProdutoCultura;
								item.IDProduto = produtoSelecionado.IDProduto;
								item.Quantidade = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();
								item.DoseManual = ovTXT_Dose.Text.ToDecimal().GetValueOrDefault();
								item.Observacao = ovTXT_Observacao.Text;
								break;
							}
						}
					}
				});

				// The screen closes only when the update task completes without an exception.
				Finish();
			}
			catch (Exception ex)
			{
				DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);

				return false;
			}
			finally
			{
				// The progress dialog is dismissed on success, on failure and on an early return
				// from the catch.
				tpd.Dismiss();
			}

			return true;
		}
	}
}
