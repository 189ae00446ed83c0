/*
 * Saves the item being edited into the shared current order inside one database transaction, and
 * rolls the in-memory order back if any step fails. DoSave first copies the screen fields into the
 * static pvPedidoItem and fills in missing delivery data. It then swaps the item into
 * PVPedidoController.pvPedido, checks freight types, and either reprocesses an unsaved order or
 * persists it. Next it rebuilds installments, freight, the credit-limit message and margins, and
 * commits. The outcome reaches the caller only through callBack, and a clone of the order taken
 * before the transaction replaces the order on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;


using com.pelnedex.crm;
using com.pelnedex.crm.utils;
using static com.pelnedex.crm.utils.DroidUtils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using CRM.DAO;
using CRM.DAO.interfaces;
using Drarator.Commom;

using messages = Drarator.Commom.TZ;

namespace com.pelnedex.crm.activities.pvpedido
{
	public	partial class PVPedidoItemActivity : CRMActivity
	{
		/// <summary>
		/// Because the method is async void, callers cannot await it; success or failure is known
		/// only when callBack is invoked.
		/// </summary>
		private async void DoSave(Action<bool> callBack)
		{
			TransparentProgressDialog progressDialog = null;
		
			// A view-only item outside substitution mode has nothing to save, so this reports
			// success without showing the dialog or setting the activity result.
			if (ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao) { 
				callBack(true); 
				return; 
			}

			progressDialog = new TransparentProgressDialog(this, Resource.Drawable.listview_loader);
			progressDialog.Show();

			//GuardaEstadoDePedido
			var IDPVPedido = PVPedidoController.pvPedido.IDPVPedido;

			try
			{
				// A false result stops the save before any transaction exists; the finally block
				// still dismisses the dialog.
				if (!await AssociaValoresCampos(true))
				{
					callBack(false);
					return;
				}
				
				// The configuration is fetched once and cached on the activity; the freight-type
				// check further down reads it without a null check.
				this.configuradorGeralDePedido = this.configuradorGeralDePedido ?? await (new ConfiguradorGeralDePedidoBO()).GetByIDGrupoEmpresarialAsync(false);
				
				// Fills delivery data only when the item has a delivery branch, the configuration
				// asks for forecasts set IGUAL, and the item has no forecast date yet.
				if (PVPedidoItemActivity.pvPedidoItem.FilialEntregaEntidade != null && this.configuradorGeralDePedido?.InformarPrevisaoDeEntregaItens == InformarPrevisaoDeEntregaItens.IGUAL && PVPedidoItemActivity.pvPedidoItem.DataPrevisaoEntrega is null &&
					PVPedidoItemActivity.pvPedidoItem.FilialEntregaEntidade != null) {
					// If only the location ID is set, the location entity is loaded first so the
					// branch below can tell whether a location exists.
					if (PVPedidoItemActivity.pvPedidoItem.LocalEntregaEntidade is null && PVPedidoItemActivity.pvPedidoItem.IDLocalEntrega is long IDLocalEntrega)
						PVPedidoItemActivity.pvPedidoItem.LocalEntregaEntidade = await (new LocalBO()).GetAsync(IDLocalEntrega, true);
							
					if (PVPedidoItemActivity.pvPedidoItem.LocalEntregaEntidade != null)
					{
						this.produto = await new ProdutoBO().GetAsync(pvPedidoItem.IDProduto, false);
						
						if (Contexto.Instance.exibeNomeParceiroNoLocal && PVPedidoItemActivity.pvPedidoItem.LocalEntregaEntidade != null)
						{
							if (PVPedidoItemActivity.pvPedidoItem is not null && PVPedidoItemActivity.pvPedidoItem.IDLocalEntrega is long idLocalEntrega)
								PVPedidoItemActivity.pvPedidoItem.LocalEntregaEntidade = await (new LocalBO()).GetAsync(idLocalEntrega, false);
						}
					}
					else
					{
						// The forecast follows the negotiation type: DATA_DO_PEDIDO takes the
						// order's DataMovimento, DATA_FINAL_ENTREGA takes DataFimEntrega, and any
						// other setting leaves it null; the item also inherits the order's
						// delivery location.
						PVPedidoItemActivity.pvPedidoItem.DataPrevisaoEntrega = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDataPrevisaoEntrega == PVExibirDataPrevisaoEntrega.PVEXIBIRDATAPREVENTREGA_DATA_DO_PEDIDO ? PVPedidoController.pvPedido.DataMovimento as DateTime? : PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDataPrevisaoEntrega == PVExibirDataPrevisaoEntrega.PVEXIBIRDATAPREVENTREGA_DATA_FINAL_ENTREGA ? PVPedidoController.pvPedido.DataFimEntrega : null;
						PVPedidoItemActivity.pvPedidoItem.IDLocalEntrega = PVPedidoController.pvPedido.LocalEntregaEntidade?.IDLocal;
					}
				}

				await this.AssociaCamposInformacoesEntrega();
					
				using var transactionDB = Contexto.Util.TransactionDBNewInstance();

				// The clone is taken before the item list is touched, so the failure path can put
				// back the order exactly as it was.
				var pvPedidoClone = PVPedidoController.pvPedido.Clone() as PVPedido;
				CRM.Entidades.entidades.PVPedidoItem pedidoItem = null;

				try
				{
					transactionDB.BeginTransaction();
					
					/// Retira item da lista de itens do pedido (se estiver) e adiciona novamente com o valor total atualizado
					pedidoItem = PVPedidoController.pvPedido.Itens.FirstOrDefault(x => x.IDPVPedidoItem == PVPedidoItemActivity.pvPedidoItem.IDPVPedidoItem);
					// Replacement is by item ID: editing item 5 removes the old entry with ID 5,
					// then the edited copy is appended; an item not yet in the list is just
					// appended.
					if (pedidoItem != null) PVPedidoController.pvPedido.Itens.Remove(pedidoItem);

					PVPedidoController.pvPedido.Itens.Add(PVPedidoItemActivity.pvPedidoItem);

					if (PVPedidoController.pvPedido.PVFreteModalidade == PVFreteModalidade.POR_QUANTIDADE && this.configuradorGeralDePedido.UtilizarTipoFretePor == ConfiguradorGeralDePedidoTipoFreteEnum.NAO)
					{
						// Counts distinct freight types, ignoring NAO_CALCULADO; for example,
						// types A, A, B form two groups, so the save is refused and the list is
						// restored without committing.
						if (PVPedidoController.pvPedido.Itens.Where(s => s.ProdutoEntidade.TipoFrete != TabelaPrecoTipoFrete.NAO_CALCULADO).GroupBy(s => s.ProdutoEntidade.TipoFrete).Count() > 1)
						{
							PVPedidoController.pvPedido.Itens.Remove(PVPedidoItemActivity.pvPedidoItem);
							if (pedidoItem != null) PVPedidoController.pvPedido.Itens.Add(pedidoItem);
							MostraMensagem(messages.MSG_PVPEDIDO_PRODIFERENTESTIPOSDEFRETE(), GravityFlags.Center);
							callBack(false);
							return;
						}
					}


					var pvPedidoBO = new PVPedidoBO(transactionDB);

					// An order not yet stored in the database is only recalculated in memory; an
					// existing one is written inside the transaction.
					var itemExiste = await pvPedidoBO.GetExists(PVPedidoController.pvPedido.IDPVPedido);

					if (!itemExiste)
					{
						PVPedidoController.pvPedido.ReprocessaItens = true;
						PVPedidoController.pvPedido.ValorTotalItens = PVPedidoController.pvPedido.Itens.Sum(x => x.ValorTotalLiquido);
						
						// Discounts and item policies run on a worker thread; the policies are
						// applied only to the item being saved.
						await Task.Run(async () =>
						{
							await pvPedidoBO.ProcessaDesconto(PVPedidoController.pvPedido);
							await pvPedidoBO.AplicaPoliticasDoItem(PVPedidoController.pvPedido, new List<CRM.Entidades.entidades.PVPedidoItem> { PVPedidoItemActivity.pvPedidoItem });
						});
					}
					else
					{
						await Task.Run(() => transactionDB.SaveOrUpdate(PVPedidoController.pvPedido, false));

						if (PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade != null && PVPedidoController.ModoSubstituicao)
						{
							// In substitution mode the net total is recalculated before the
							// substitution record is saved with the same transaction.
							pvPedidoBO.RecalcularValorTotalLiquidoParaSubstituicao(PVPedidoController.pvPedido);
							await (new PVPedidoSubstituicaoBO(transactionDB)).Salvar(PVPedidoController.pvPedido, false);
						}
					}


					// The item is linked to the order after the save so it carries the order's ID,
					// entity and situation.
					PVPedidoItemActivity.pvPedidoItem.IDPVPedido = PVPedidoController.pvPedido.IDPVPedido;
					PVPedidoItemActivity.pvPedidoItem.PVPedidoEntidade = PVPedidoController.pvPedido;
					PVPedidoItemActivity.pvPedidoItem.Situacao = PVPedidoController.pvPedido.Situacao;
					
					// Installments are rebuilt only when the order has none or exactly one.
					// CURVA_ABC conditions request one total and one released; others pass zero
					// and zero.
					if ((PVPedidoController.pvPedido.Parcelas?.Count ?? 0) == 0 || PVPedidoController.pvPedido.Parcelas?.Count == 1)
					{
						var totalParcelas = 0;
						var liberadas = 0;

						// Keeps the existing single installment's ID so it can be put back on the
						// rebuilt one; -1 when there was none.
						var IDPVPedidoParcela = PVPedidoController.pvPedido.Parcelas?.Count == 1 ? PVPedidoController.pvPedido.Parcelas.FirstOrDefault().IDPVPedidoParcela : -1;

						if (PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade?.DataBaseModalidadeEnum == ModalidadeDataBase.CURVA_ABC)
						{
							totalParcelas = 1;
							liberadas = 1;
						}

						PVPedidoController.pvPedido.Parcelas = await new PVPedidoParcelaBO(transactionDB).BuscarECarregarParcelas(PVPedidoController.pvPedido, totalParcelas, liberadas);
						
						if (PVPedidoController.pvPedido.Parcelas?.Count == 1)
							PVPedidoController.pvPedido.Parcelas.FirstOrDefault().IDPVPedidoParcela = IDPVPedidoParcela;
					}

					await pvPedidoBO.CalculaFretePorPedido(PVPedidoController.pvPedido, PVPedidoController.pvPedido.Itens);
					
					string mensagem = await pvPedidoBO.ValidaLimiteDeCreditoAsync(PVPedidoController.pvPedido);

					// A credit-limit message is only shown; it does not stop the commit.
					if (mensagem != null)
						MostraMensagem(mensagem, GravityFlags.Center);

					var containerMargemItens = await BuscarMargem();
					PVPedidoController.pvPedido.MargemPercentual = containerMargemItens.ContainerCalculaMargemGeral.CalculoDaMargem;
					pvPedidoItem.MargemPercentual = containerMargemItens?.ContainerCalculaMargemGeral?.ListaItens.Where(x => x.Item.IDProduto == pvPedidoItem.IDProduto).FirstOrDefault()?.ValorMargem ?? default(decimal?);
					pvPedidoItem.MargemClasseDeProduto = containerMargemItens?.ContainerCalculaMargemGeral?.ListaClasseDeProduto.Where(x => x.IDClasseDeProduto == pvPedidoItem.IDClasseDeProduto).FirstOrDefault()?.ValorMargem ?? default(decimal?);

					// The reprocess flag is cleared before commit so later saves of a stored order
					// take the persist path.
					PVPedidoController.pvPedido.ReprocessaItens = false;
					transactionDB.Commit();

					callBack(true);
				}
				catch (Exception e)
				{
					// After rollback the in-memory order is replaced by the clone, discarding
					// every change made inside the transaction.
					transactionDB.Rollback();

					///Retira o pedido antigo e adiciona o que estava antes da confirmação
					PVPedidoController.pvPedido = pvPedidoClone;
					// Restores the order ID captured before the save began.
					PVPedidoController.pvPedido.IDPVPedido = IDPVPedido;

					// An ID of -1 marks an order never stored, so installments built during this
					// attempt are discarded.
					if (PVPedidoController.pvPedido.IDPVPedido == -1) 
						PVPedidoController.pvPedido.Parcelas.Clear();

					/// Retira o item novo que havia sido colocado no pedido mas não confirmado por conta do transaction
					var removeLinhaAntiga = PVPedidoController.pvPedido.Itens.FirstOrDefault(x => x.IDPVPedidoItem == PVPedidoItemActivity.pvPedidoItem.IDPVPedidoItem);
					// Drops the entry with this item's ID from the restored order and puts back
					// the earlier version of an edited item, if there was one.
					PVPedidoController.pvPedido.Itens.Remove(removeLinhaAntiga);
					if (pedidoItem != null) PVPedidoController.pvPedido.Itens.Add(pedidoItem);

					MostraMensagem(e.Message, GravityFlags.Center);
					callBack(false);
				}
			}
			catch (Exception e)
			{
				// Failures before the transaction, such as field association or lookups, leave the
				// order's item list untouched and only report the error.
				MostraMensagem(e.Message, GravityFlags.Center);
				callBack(false);
			}
			finally
			{
				// Runs on every path once the dialog is shown, including early returns, so the
				// dialog is dismissed and the result is set to Ok even when the save failed.
				progressDialog.Dismiss();
				SetResult(Result.Ok);
			}
		}
	}
}
