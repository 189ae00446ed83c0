/*
 * Handles user actions on a multi-selection order item's detail screen. ButtonListener switches on
 * the clicked view's Id to do one of several things: delete the item after confirmation, save,
 * close, or open a shared comment dialog for several views. DialogButtonClickListener writes the
 * dialog's text back to the view that opened it. EditTextListener recalculates the total when the
 * keyboard's Done action fires. Deleting and saving set the static registrosAlterados flag and
 * await AtualizaVariaveisListagem before the screen closes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using CRM.DAO;
using CRM.DAO.SQLite;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.local;
using com.pelnedex.crm.activities.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.itemtabelapreco;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.ClasseDeProduto;
using com.pelnedex.crm.domain.cultura;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRMSync;
using Java.Lang;
using System;
using static System.DCExtension;
using System.Dynamic;
using System.Runtime.CompilerServices;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    public partial class MultiSelecaoDetalhadoActivity : CRMActivity
    {
        private partial class ButtonListener : Java.Lang.Object, View.IOnClickListener
        {
            /// <summary>
            /// The handler is async void, so Android gets control back at the first await, and the
            /// rest of the branch runs when that await finishes.
            /// </summary>
            public async void OnClick(View v)
            {
                // Ignores every click while a dialog opened by this listener is still showing, so
                // a second tap cannot stack another dialog or start another action over it.
                if (dialog != null && dialog.IsShowing)
                    return;

                switch (v.Id)
                {
                    case Resource.Id.vDBTN_Excluir:

                        // The delete runs only if the user confirms, and the negative callback
                        // does nothing. After confirmation the screen finishes even when item is
                        // null or Excluir returns false.
                        CRMActivity.abreConfirmacao(Application.Context.Resources.GetString(Resource.String.EXCLUSAO_PEDIDO), Application.Context.Resources.GetString(Resource.String.PERGUNTA_EXCLUIR_ITEM), async (object s1, DialogClickEventArgs e1) =>
                        {

                            if (item != null)
                            {
                                // Everything in this block runs only when Excluir reports success.
                                // RemontarVencimento then rebuilds due dates from the item's
                                // payment condition and delivery location and from the order's
                                // attending partner and start date. idCondicaoDePagamento and
                                // pedIdParceiroAtendimento must have values, because .Value throws
                                // InvalidOperationException on a null nullable.
                                if (ItemPedidoMultiSelecaoRepository.Instance.Excluir(item))
                                {
                                    MultiSelecaoDetalhadoActivity.registrosAlterados = true;
                                    await context.AtualizaVariaveisListagem();

                                    RegraPedidoMultiSelecaoVencimento.RemontarVencimento(item.idCondicaoDePagamento.Value, item.idLocalEntrega, RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdParceiroAtendimento.Value, RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio);
                                }
                            }
                            context.Finish();

                        }, (object s1, DialogClickEventArgs e1) => { });
                        break;

                    case Resource.Id.vDBTN_OK:

                        try
                        {
                            // Disabling the button and showing the progress indicator before
                            // awaiting Salvar stops a second tap from starting a second save.
                            v.Enabled = false;
                            context.SetProgressBarIndeterminateVisibility(true);

                            // When Salvar returns false, the button and indicator are restored so
                            // the user can correct the data and retry. When it returns true, the
                            // screen closes.
                            if (await context.Salvar())
                            {
                                MultiSelecaoDetalhadoActivity.registrosAlterados = true;
                                await context.AtualizaVariaveisListagem();
                                context.Finish();
                            }
                            else
                            {
                                v.Enabled = true;
                                context.SetProgressBarIndeterminateVisibility(false);
                            }

                        }
                        catch (System.Exception error)
                        {
                            // The exception is reported, its message is shown with an empty title,
                            // and the UI is restored the same way as after a failed save.
                            DCUtils.EnviaInsights(error, nameof(ButtonListener));
                            DCUtils.MostraMensagem(string.Empty, error.Message);
                            v.Enabled = true;
                            context.SetProgressBarIndeterminateVisibility(false);
                        }

                        break;

                    case Resource.Id.vDBTN_Fechar:

                        // Closing refreshes the listing variables but leaves registrosAlterados
                        // unchanged, unlike Excluir and OK.
                        await context.AtualizaVariaveisListagem();
                        context.Finish();

                        break;
                    // This runs the same confirmed deletion as vDBTN_Excluir, but the screen stays
                    // open and the total is recalculated instead.
                    case 555000555:

                        CRMActivity.abreConfirmacao(Application.Context.Resources.GetString(Resource.String.EXCLUSAO_PEDIDO), Application.Context.Resources.GetString(Resource.String.PERGUNTA_EXCLUIR_ITEM), async (object s1, DialogClickEventArgs e1) =>
                        {

                            if (item != null)
                            {
                                if (ItemPedidoMultiSelecaoRepository.Instance.Excluir(item))
                                {
                                    MultiSelecaoDetalhadoActivity.registrosAlterados = true;
                                    await context.AtualizaVariaveisListagem();

                                    RegraPedidoMultiSelecaoVencimento.RemontarVencimento(item.idCondicaoDePagamento.Value, item.idLocalEntrega, RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdParceiroAtendimento.Value, RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio);
                                }
                            }

                            // This runs after confirmation even if nothing was deleted, so the
                            // displayed total is recomputed either way.
                            context.CalcularTotal(false);

                        }, (object s1, DialogClickEventArgs e1) => { });
                        break;
                    case 999000999:

                        // The button's Tag holds the current comment text, which
                        // DialogButtonClickListener writes. A null or empty value leaves the
                        // dialog field blank.
                        var btn = (ImageButton)v;
                        var comentario = (string)btn.Tag;

                        // Assigning the shared dialog field makes the guard at the top of OnClick
                        // block other clicks until this dialog is dismissed.
                        dialog = new Dialog(context);
                        dialog.SetContentView(Resource.Layout.dialogcomentario);
                        dialog.SetTitle(context.GetString(Resource.String.ObservacaoPedido));

                        EditText dcomentario = dialog.FindViewById<EditText>(Resource.Id.comentario);

                        if (!comentario.IsNullOrEmpty())
                            dcomentario.Text = comentario;

                        // The OK listener gets the button itself, so the edited text goes back
                        // into this button's Tag and is prefilled the next time the dialog opens.
                        dialog.FindViewById<Button>(Resource.Id.btnOK).SetOnClickListener(new DialogButtonClickListener(context, dialog, btn));
                        btn.RequestFocus();
                        dialog.Show();

                        break;

                    // Same flow as the observation dialog above, with its own Tag and a title
                    // about delivery-location scheduling.
                    case 888000888:

                        var btn2 = (ImageButton)v;
                        var comentario2 = (string)btn2.Tag;

                        dialog = new Dialog(context);
                        dialog.SetContentView(Resource.Layout.dialogcomentario);
                        dialog.SetTitle(context.GetString(Resource.String.titulo_programacao_local_entrega));

                        EditText dcomentario2 = dialog.FindViewById<EditText>(Resource.Id.comentario);

                        if (!comentario2.IsNullOrEmpty())
                            dcomentario2.Text = comentario2;

                        dialog.FindViewById<Button>(Resource.Id.btnOK).SetOnClickListener(new DialogButtonClickListener(context, dialog, btn2));
                        btn2.RequestFocus();
                        dialog.Show();

                        break;

                    // For these CustomFormEditText views, the dialog is prefilled from the field's
                    // visible Text rather than its Tag, under the fixed titles "Roteiro" and
                    // "Contato".
                    case 1000008:
                        var roteiroEdit = (CustomFormEditText)v;

                        dialog = new Dialog(context);
                        dialog.SetContentView(Resource.Layout.dialogcomentario);
                        dialog.SetTitle("Roteiro");
                        dialog.FindViewById<EditText>(Resource.Id.comentario).Text = roteiroEdit.Text;


                        dialog.FindViewById<Button>(Resource.Id.btnOK).SetOnClickListener(new DialogButtonClickListener(context, dialog, roteiroEdit));
                        roteiroEdit.RequestFocus();
                        dialog.Show();

                        break;

                    case 1000009:
                        var dataContatoEdit = (CustomFormEditText)v;

                        dialog = new Dialog(context);
                        dialog.SetContentView(Resource.Layout.dialogcomentario);
                        dialog.SetTitle("Contato");
                        dialog.FindViewById<EditText>(Resource.Id.comentario).Text = dataContatoEdit.Text;


                        dialog.FindViewById<Button>(Resource.Id.btnOK).SetOnClickListener(new DialogButtonClickListener(context, dialog, dataContatoEdit));
                        dataContatoEdit.RequestFocus();
                        dialog.Show();

                        break;
                }
            }
        }

        /// <summary>
        /// Closes a comment dialog and copies its text into the view that opened it. That view may
        /// be an ImageButton, whose Tag holds the text, or a CustomFormEditText, which also shows
        /// it.
        /// </summary>
        private class DialogButtonClickListener : Java.Lang.Object, View.IOnClickListener
        {
            Dialog dialog;
            View view;
            MultiSelecaoDetalhadoActivity context;

            public DialogButtonClickListener(MultiSelecaoDetalhadoActivity context, Dialog dialog, View view)
            {
                this.dialog = dialog;
                this.view = view;
                this.context = context;
            }

            public void OnClick(View v)
            {
                var editText = dialog.FindViewById<EditText>(Resource.Id.comentario);

                // Storing the text in Tag is what the next opening of the dialog reads back for
                // ImageButtons.
                view.Tag = (Java.Lang.Object)editText.Text;

                // Only CustomFormEditText views also receive the text as their displayed value,
                // and other views keep it only in Tag.
                if (view is CustomFormEditText)
                    ((CustomFormEditText)view).Text = editText.Text;

                // Dismissing the dialog stops IsShowing from returning true, which lets
                // ButtonListener handle clicks again.
                dialog.Dismiss();
            }
        }

        /// <summary>
        /// Recalculates the screen's total when the user finishes editing a field with the
        /// keyboard's Done action.
        /// </summary>
        private class EditTextListener : Java.Lang.Object, TextView.IOnEditorActionListener
        {
            MultiSelecaoDetalhadoActivity context;
            ItemPedidoMultiSelecao item;
            int key;

            public EditTextListener(MultiSelecaoDetalhadoActivity context, ItemPedidoMultiSelecao item, int key)
            {
                this.item = item;
                this.context = context;
                this.key = key;
            }

            public bool OnEditorAction(TextView v, [GeneratedEnum] Android.Views.InputMethods.ImeAction actionId, KeyEvent e)
            {
                // Other IME actions, such as Next, do nothing here.
                if (actionId == Android.Views.InputMethods.ImeAction.Done)
                {
                    InputMethodManager imm = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
                    // Hides the soft keyboard for the edited field's window before the total is
                    // recalculated.
                    imm.HideSoftInputFromInputMethod(v.WindowToken, 0);

                    context.CalcularTotal(false);
                }

                // Returning false marks the action as not consumed, so the platform's default
                // handling of Done still runs.
                return false;
            }
        }
    }
}
