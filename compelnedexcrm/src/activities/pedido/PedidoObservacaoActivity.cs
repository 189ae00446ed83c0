/*
 * Edits the order's free-text observation and purchase order number. The values live in the shared
 * RegraPedido.pedido. Salvar only validates and copies the trimmed texts back into that object; it
 * does not write to any repository. All fields are disabled and save is hidden when the order can
 * no longer be edited or the visit may not be edited retroactively. Leaving with unsaved changes
 * asks whether to keep them.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.regras.pedido;
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.regras.atendimento;

namespace com.pelnedex.crm.activities.pedido
{
    [Activity(Label = "ObservacaoActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PedidoObservacaoActivity : CRMActivity
	{
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.ovXPECIFICOOBSERVACAOTL_Parent); } }
        private CustomFormEditText ovTXT_ObservacaoDoPedido { get { return FindViewById<CustomFormEditText>(Resource.Id.ovXPECIFICOOBSERVACAOTXT_ObservacaoDoPedido); } }
        private EditText ovTXT_OrdemDeCompra { get { return FindViewById<EditText>(Resource.Id.ovXPECIFICOOBSERVACAOTXT_OrdemDeCompra); } }

        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public PedidoObservacaoActivity() : base (Resource.String.observacao, string.Empty, false)
        {
            //Não faz nada aqui
		}

		protected override void OnCreate(Bundle bundle)
		{
            base.OnCreate(bundle);

            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.pedido_observacao_activity);

            // The required flag comes from the order and is set before the form elements are
            // gathered and validation is prepared.
            ovTXT_ObservacaoDoPedido.attr_isRequired = RegraPedido.pedido.obrigaObservacao;
            FormElements = el.ItensMenu(ovTL_Parent);
            fv.PrepareValidation(FormElements, false);
            PreencheTela();
        }

        private void ControlaComponentes()
        {
            // PedidoPodeSerEditado is called with false here, as in the menu and in the back
            // handling, so all three places apply the same check.
            if (!RegraPedido.PedidoPodeSerEditado(false) || !permiteEditarAtendimentoRetroativo)
            {
                el.SetEnableAll(ovTL_Parent, false);
            }
        }

        private void PreencheTela()
        {
            // The values are shown even when ControlaComponentes then disables the fields.
            ovTXT_ObservacaoDoPedido.Text = RegraPedido.pedido.observacao;
            ovTXT_OrdemDeCompra.Text = RegraPedido.pedido.ordemDeCompra;
            ControlaComponentes();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.menu_form, menu);
            
            // Remove opção de Salvar no menu se o pedido já foi importado no PC.
            menu.FindItem(Resource.Id.action_save).SetVisible(RegraPedido.PedidoPodeSerEditado(false) && permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_save:
                    if (Salvar())
                        Finish();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }


        private bool Salvar()
        {
            //valida requeridos
            if (!fv.Validate(FormElements))
            {
                return false;
            }

            // Trimming here matches the trimmed comparison in OnBackPressed, so surrounding spaces
            // alone never count as a change.
            RegraPedido.pedido.observacao = ovTXT_ObservacaoDoPedido.Text.Trim();
            RegraPedido.pedido.ordemDeCompra = ovTXT_OrdemDeCompra.Text.Trim();
            return true;
        }

        public override void OnBackPressed()
        {
            // A read-only screen is left at once, without comparing any values.
            if (!RegraPedido.PedidoPodeSerEditado(false) || !permiteEditarAtendimentoRetroativo)
            {
                base.OnBackPressed();
                return;
            }
            
            // A null stored value counts as empty. A stored null and a field holding only spaces
            // therefore compare equal, and no prompt appears.
            if (!ovTXT_ObservacaoDoPedido.Text.Trim().Equals(RegraPedido.pedido.observacao ?? string.Empty) ||
                !ovTXT_OrdemDeCompra.Text.Trim().Equals(RegraPedido.pedido.ordemDeCompra ?? string.Empty))
            {
                abreConfirmacao(Resource.String.confirmacao, string.Format("Gostaria de Salvar esta {0}?", GetString(Resource.String.pedido)),
                        (object s, DialogClickEventArgs a) => //sim
                        {
                            // Answering yes leaves the screen only when validation passes; an
                            // empty required observation keeps the screen open.
                            if (Salvar())
                            {
                                base.OnBackPressed();
                            }
                        },
                        (object s, DialogClickEventArgs a) => //não
                        {
                            // Answering no leaves and discards the edits, since nothing was copied
                            // into the order.
                            base.OnBackPressed();
                        });
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }
}
