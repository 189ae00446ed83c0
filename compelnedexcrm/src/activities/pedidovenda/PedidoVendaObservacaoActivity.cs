/*
 * Edits the observation of the sales order held in the static
 * RegraPedidoVendaNegociacao.pedidoVenda. OnCreate copies it into the text field, and
 * OnCreateOptionsMenu shows the save item before ControlaCampos hides it and locks the field for
 * closed orders. Saving, from the menu or confirmed on back, writes the trimmed text through the
 * repository only when it changed, then updates the in-memory order.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.pedidovenda
{
    [Activity(Label = "PedidoVendaObservacaoActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PedidoVendaObservacaoActivity : CRMActivity
    {
		private IMenu iMenu;

		/// <summary>
		/// Looked up again on each access, so these only work after SetContentView.
		/// </summary>
		TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
		CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao);

		public PedidoVendaObservacaoActivity() : base(2131558492, string.Empty, false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Returns before SetContentView when the screen is closing, so PreencheTela never
            // reads a missing view.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.pedido_venda_observacao);
            PreencheTela();
        }
        private void PreencheTela()
		{
			ovTXT_Observacao.Text = RegraPedidoVendaNegociacao.pedidoVenda.observacao;
		}
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity())
				return false;

			// Kept for ControlaCampos, which runs only from here, after this assignment.
			iMenu = menu;
			MenuInflater.Inflate(Resource.Menu.toolbar_crud, menu);
			menu.FindItem(Resource.Id.m_Salvar).SetVisible(true);
			ControlaCampos();
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.m_Salvar)
				if (Salvar())
					Finish();

			return base.OnOptionsItemSelected(item);
		}

		private bool Salvar()
		{
			// The && binds first, so a finalized order, or quota validation 1 with the lock flag
			// set, counts as success without writing and the menu still closes the screen.
			if (RegraPedidoVendaNegociacao.pedidoVenda.finalizado || RegraPedidoVendaNegociacao.pedidoVenda.ValidarCota == 1 && RegraPedidoVendaNegociacao.VerificaSeBloqueiaCamposAoFinalizarPedido) return true;

			// A null stored value compares as empty; for example, null against "  " trims to ""
			// and skips the repository, though the assignment below still sets the order's
			// observation to empty.
			if (!ovTXT_Observacao.Text.Trim().Equals(RegraPedidoVendaNegociacao.pedidoVenda.observacao ?? string.Empty))
			{
				if (!PedidoVendaRepository.Instance.SalvarObservacao(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, ovTXT_Observacao.Text.Trim()))
				{
					DCUtils.MostraMensagem(nameof(Resource.String.TRDZ_MSG_CRM_Mensagem_SalvoComErro));
					return false;
				}
			}
			RegraPedidoVendaNegociacao.pedidoVenda.observacao = ovTXT_Observacao.Text.Trim();
			return true;
		}
		public override void OnBackPressed()
		{
			// Uses the same change test as Salvar; confirming leaves only if saving succeeds, and
			// declining discards the edit.
			if (!ovTXT_Observacao.Text.Trim().Equals(RegraPedidoVendaNegociacao.pedidoVenda.observacao ?? string.Empty))
				abreConfirmacao(Resource.String.TRDZ_MSG_CRM_Titulo_Confirmacao, string.Format(GetString(Resource.String.TRDZ_MSG_CRM_Mensagem_SalvarAlteracoes), GetString(Resource.String.TRDZ_MSG_CK_titl_observacao)), (s, a) => { if (Salvar()) base.OnBackPressed(); /*Fecha a Activity caso salve com sucesso, caso contrário deixa na mesma Activity.*/ }, (s, a) => { base.OnBackPressed(); }, false, false, null, null);
			else
				base.OnBackPressed(); // Fecha a Activity caso não exista mudança.
		}
		void ControlaCampos()
		{
			if (RegraPedidoVendaNegociacao.pedidoVenda.finalizado ||
				RegraPedidoVendaNegociacao.pedidoVenda.ValidarCota == 1 && RegraPedidoVendaNegociacao.VerificaSeBloqueiaCamposAoFinalizarPedido)
			{
				iMenu.FindItem(Resource.Id.m_Salvar).SetVisible(false);
				ovTXT_Observacao.Enabled = false;
			}
		}
	}
}
