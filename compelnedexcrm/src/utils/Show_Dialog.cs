/*
 * Builds and shows Android alert dialogs on the current activity and hands the user's answer back
 * to the caller, either as an awaited Task or through an EventHandler callback. The Task-based
 * methods each create a TaskCompletionSource, complete it from the button click handlers, and
 * return its Task, so the caller resumes only after a button is pressed or showing the dialog
 * fails. The list pop-ups inflate a layout with a ListView in multiple-choice mode, restore
 * earlier check states through SelecionaItens, and pass the ListView back in a TypeDialog. A
 * static timer and a static search key are shared by every list pop-up that enables typed search.
 */
using Android.App;
using System;
using Android.Content;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using CRM.Entidades.container;
using com.pelnedex.crm.activities;
using CRM.Entidades;
using Android.Text;
using CRM.Entidades.enums;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Collections.Generic;
using com.pelnedex.crm.com.pelnedex.crm.adapters.pvpedido;

namespace com.pelnedex.crm.utils
{

    /// <summary>
    /// Payload handed to list pop-up callbacks. It carries the button that was pressed and the
    /// ListView itself, whose check states still reflect the user's picks when the handler runs.
    /// </summary>
    public class TypeDialog
    {
        public Show_Dialog.MessageResult messageResult { get; set; }
        public ListView listView { get; set; }
    }
    public class Show_Dialog
    {
        /// <summary>
        /// Debounce timer for the list search box. It is static, so one instance is shared by every
        /// open pop-up. It is created on the first qualifying keystroke and set back to null when
        /// it fires, so the next keystroke builds a new one.
        /// </summary>
        private static System.Timers.Timer timerCompleteSeletorPopup;
        /// <summary>
        /// Current trimmed search text. It is static and read later from the timer callback, so the
        /// filter always uses the latest text typed rather than the text at the moment the timer
        /// was started.
        /// </summary>
        private static string chave = string.Empty;

        public class TextAreaResult
        {
            public bool Cancelou { get; set; }
            public string Valor { get; set; }
        }

        /// <summary>
        /// Button identities used by the dialogs. Only OK, CANCEL, YES, NO and SAVE are mapped to a
        /// label in the switch statements. NONE, ABORT, RETRY and IGNORE leave the label as an
        /// empty string.
        /// </summary>
        public enum MessageResult
        {
            NONE = 0,
            OK = 1,
            CANCEL = 2,
            ABORT = 3,
            RETRY = 4,
            IGNORE = 5,
            YES = 6,
            NO = 7,
            SAVE = 8
        }

        /// <summary>
        /// Shows a message box and returns a Task that completes with the MessageResult tied to the
        /// button pressed. PositiveButton and NegativeButton choose both the label and the value
        /// returned. For example, Alert("t", "m", NegativeButton: MessageResult.NO) completes with
        /// OK or NO.
        /// </summary>
        public static Task<MessageResult> Alert(string Title, string Message = null, bool SetCancelable = false, bool SetInverseBackgroundForced = false, MessageResult PositiveButton = MessageResult.OK, MessageResult NegativeButton = MessageResult.NONE, View View = null, bool ConsideraQuebraLinha = false)
        {
            int ResourceID = -1;

            var tcs = new TaskCompletionSource<MessageResult>();

            var alertBuilder = new AlertDialog.Builder(Start.currentActivity);

            alertBuilder.SetIconAttribute(ResourceID);
            alertBuilder.SetTitle(Title);
            // The plain message set here stays on the dialog only when ConsideraQuebraLinha is
            // true. Otherwise the next block replaces it with an italic HTML version.
            alertBuilder.SetMessage(Message);
            alertBuilder.SetInverseBackgroundForced(SetInverseBackgroundForced);
            alertBuilder.SetCancelable(SetCancelable);

            if (Message != null)
            {
                if (!ConsideraQuebraLinha)
                {
                    // Html.FromHtml parses the message as markup, so any tags inside Message are
                    // interpreted rather than shown as text.
                    alertBuilder.SetMessage(Html.FromHtml("<i>" + Message + "</i>"));
                }
            }

            if (View != null)
            {
                alertBuilder.SetView(View);
            }

            string positiveText = string.Empty;
            switch (PositiveButton)
            {
                case MessageResult.OK: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Ok); break;
                case MessageResult.CANCEL: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Cancel); break;
                case MessageResult.YES: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Yes); break;
                case MessageResult.NO: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_No); break;
                case MessageResult.SAVE: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Save); break;
            }

            string negativeText = string.Empty;
            switch (NegativeButton)
            {
                case MessageResult.OK: negativeText = Application.Context.Resources.GetString(Resource.String.MessageBox_Ok); break;
                case MessageResult.CANCEL: negativeText = Application.Context.Resources.GetString(Resource.String.MessageBox_Cancel); break;
                case MessageResult.YES: negativeText = Application.Context.Resources.GetString(Resource.String.MessageBox_Yes); break;
                case MessageResult.NO: negativeText = Application.Context.Resources.GetString(Resource.String.MessageBox_No); break;
                case MessageResult.SAVE: negativeText = Application.Context.Resources.GetString(Resource.String.MessageBox_Save); break;
            }

            // SetResult throws if the task has already been completed. The try/catch makes a
            // repeated completion from this button a no-op.
            alertBuilder.SetPositiveButton(positiveText, (senderAlert, args) =>
            {
                try
                {
                    tcs.SetResult(PositiveButton);
                }
                catch { }

            });

            alertBuilder.SetNegativeButton(negativeText, (a, b) => { tcs.SetResult(NegativeButton); });


            // Building and showing run on the UI thread, so Alert can be called from any thread.
            // The returned Task completes later from the button handlers.
            Start.currentActivity.RunOnUiThread(() => { Android.App.Dialog dialog = alertBuilder.Show();

                TextView messageTextView = dialog.FindViewById<TextView>(Android.Resource.Id.Message);

                // Looks up the framework's own "contentPanel" id by name, because it is not
                // exposed as a constant. The minimum height of 10 lets short messages keep the
                // panel compact.
                int idContentPanel = Application.Context.Resources.GetIdentifier("contentPanel", "id", "android");
                dialog.FindViewById<LinearLayout>(idContentPanel).SetMinimumHeight(10);

                messageTextView.Gravity = GravityFlags.CenterVertical;
                dialog.Show();
            });

            return tcs.Task;
        }

        /// <summary>
        /// Shows a list pop-up with multi-select, restores earlier check states, and calls
        /// callbackList with the ListView and the button pressed. objectsSelecionados must be a
        /// SparseBooleanArray, because it is cast to that type before use. function, when given,
        /// supplies the list for a search key. It is only consulted from the search box.
        /// </summary>
        public static void AlertPopUpMultipleAsync(string Title, System.Collections.IList objects, Java.Lang.Object objectsSelecionados, EventHandler<TypeDialog> callbackList, Func<string, Task<System.Collections.IList>> function = null, bool SetCancelable = false, MessageResult PositiveButton = MessageResult.OK, MessageResult NegativeButton = MessageResult.NONE, View View = null)
        {
            // When no View is passed, the activity's inflater is used. Otherwise the inflater is
            // created from the application context.
            LayoutInflater inflater = View == null ? Start.currentActivity.LayoutInflater : LayoutInflater.From(Application.Context);
            View convertView = inflater.Inflate(Resource.Layout.popup_layout, null);
            View customTitle = View.Inflate(Start.currentActivity, Resource.Layout.popup_layout_header, null);
            ListView lv = convertView.FindViewById<ListView>(Resource.Id.modalLV);
            LinearLayout layoutEmpty = convertView.FindViewById<LinearLayout>(Resource.Id.layoutEmpty);
            View layoutBusca = convertView.FindViewById<View>(Resource.Id.layoutBusca);
            EditText TXT_Seletor = convertView.FindViewById<EditText>(Resource.Id.txt_Seletor);

            var alertBuilder = new AlertDialog.Builder(Start.currentActivity);

            alertBuilder.SetIconAttribute(-1);
            alertBuilder.SetTitle(Title);
            alertBuilder.SetInverseBackgroundForced(false);
            alertBuilder.SetCancelable(SetCancelable);
           
            alertBuilder.SetView(convertView);
            alertBuilder.SetCustomTitle(customTitle);

            customTitle.FindViewById<TextView>(Resource.Id.tV_titlePopUp).Text = Title;

            string positiveText = string.Empty;
            switch (PositiveButton)
            {
                case MessageResult.OK: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Ok); break;
                case MessageResult.CANCEL: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Cancel); break;
                case MessageResult.YES: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Yes); break;
                case MessageResult.NO: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_No); break;
                case MessageResult.SAVE: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Save); break;
            }

            string negativeText = string.Empty;
            switch (NegativeButton)
            {
                case MessageResult.OK: negativeText = Application.Context.Resources.GetString(Resource.String.MessageBox_Ok); break;
                case MessageResult.CANCEL: negativeText = Application.Context.Resources.GetString(Resource.String.MessageBox_Cancel); break;
                case MessageResult.YES: negativeText = Application.Context.Resources.GetString(Resource.String.MessageBox_Yes); break;
                case MessageResult.NO: negativeText = Application.Context.Resources.GetString(Resource.String.MessageBox_No); break;
                case MessageResult.SAVE: negativeText = Application.Context.Resources.GetString(Resource.String.MessageBox_Save); break;
            }

            lv = convertView.FindViewById<ListView>(Resource.Id.modalLV);

            customTitle.FindViewById<ProgressBar>(Resource.Id.progBarCBASPopUp).Visibility = ViewStates.Visible;

            TXT_Seletor.Visibility = ViewStates.Gone;
            layoutBusca.Visibility = ViewStates.Gone;
            
            // The empty-state layout stays as the layout defines it when the list is empty, and is
            // hidden only when there is at least one item.
            if (objects.Count > 0)
            {
                layoutEmpty.Visibility = ViewStates.Gone;                
            }
     
                // The same adapter variable is replaced later by the search path, so the dialog
                // always shows whichever list was bound last.
                ArrayAdapter adapter = CRMActivity.getArrayAdapter(Start.currentActivity, objects, Resource.Layout.adapter_list_items);

                lv.ChoiceMode = ChoiceMode.Multiple;
                lv.Adapter = adapter;

            customTitle.FindViewById<ProgressBar>(Resource.Id.progBarCBASPopUp).Visibility = ViewStates.Gone;

            // Re-applies the caller's earlier selection. It must run after the adapter is set,
            // because SetItemChecked addresses positions in the current adapter.
            SelecionaItens(lv, objects, (Android.Util.SparseBooleanArray)objectsSelecionados);

            if (objects.Count > 50000000)
            {
                TXT_Seletor.Visibility = ViewStates.Visible;
                layoutBusca.Visibility = ViewStates.Visible;

               
                // Clears the shared search key so that a previous pop-up's search text does not
                // leak into this one.
                chave = string.Empty;

                #region Busca lazy load
                TXT_Seletor.AfterTextChanged += (object sender, Android.Text.AfterTextChangedEventArgs args) =>
                {
                    // Runs on every edit. An empty key reloads the full list, a one-character key
                    // is ignored, and two or more characters schedule a filtered reload through
                    // the timer.
                    chave = TXT_Seletor.Text.Trim();


                    if (chave.Length == 0)
                    {
                        try
                        {
                            // With an empty key, the full list is restored. If function is set, it
                            // is called with the empty key and its result replaces objects for
                            // later filtering. Otherwise the existing objects are rebound as they
                            // are.
                            Start.currentActivity.RunOnUiThread(async () =>
                            {
                                lv = convertView.FindViewById<ListView>(Resource.Id.modalLV);
                                customTitle.FindViewById<ProgressBar>(Resource.Id.progBarCBASPopUp).Visibility = ViewStates.Visible;

                                if(function != null)
                                {
                                    objects = await function(chave);
                                }

                                lv.Adapter = CRMActivity.getArrayAdapter(Start.currentActivity, objects, Resource.Layout.adapter_list_items);

                                customTitle.FindViewById<ProgressBar>(Resource.Id.progBarCBASPopUp).Visibility = ViewStates.Invisible;

                                SelecionaItens(lv, objects, (Android.Util.SparseBooleanArray)objectsSelecionados);
                            });

                        }
                        catch
                        {
                            customTitle.FindViewById<ProgressBar>(Resource.Id.progBarCBASPopUp).Visibility = ViewStates.Invisible;
                        }
                        return;
                    }
                    else
                    {
                        if(chave.Length < 2)
                        {
                            return;
                        }
                    }

                    // Debounce. Keystrokes that arrive while a timer exists reuse it, and the
                    // search runs about 1000 ms after the timer starts.
                    if (timerCompleteSeletorPopup == null)
                    {
                        timerCompleteSeletorPopup = new System.Timers.Timer();
                        timerCompleteSeletorPopup.Interval = 1000;
                        // System.Timers.Timer raises Elapsed on a thread-pool thread, so the UI
                        // work below is posted with RunOnUiThread. The timer stops itself and
                        // clears the static field before doing that work.
                        timerCompleteSeletorPopup.Elapsed += (object e, System.Timers.ElapsedEventArgs a) =>
                        {
                            timerCompleteSeletorPopup.Stop();
                            timerCompleteSeletorPopup = null;

                            if (objects != null)
                            {

                                try
                                {
                                    System.Collections.IList results;

                                    Start.currentActivity.RunOnUiThread(async () =>
                                    {
                                        

                                        customTitle.FindViewById<ProgressBar>(Resource.Id.progBarCBASPopUp).Visibility = ViewStates.Visible;
                                       

                                        if (function == null)
                                        {
                                            // Local filter used without a search function. The
                                            // match is a case-insensitive substring test on each
                                            // item's ToString, and items whose text is null or
                                            // empty are dropped. For example, the key "ab" keeps
                                            // "Cabo" because "cabo" contains "ab".
                                            results = objects
                                            .Cast<object>()
                                            .Where(s => !string.IsNullOrEmpty(s.ToString()) && s.ToString().ToLower().Contains(chave.ToLower()))
                                            .ToList();
                                        }
                                        else
                                        {
                                            // With a search function, the results come entirely
                                            // from it, and objects itself is left unchanged here.
                                            results = await function(chave);
                                        }

                                        adapter = CRMActivity.getArrayAdapter(Start.currentActivity, results, Resource.Layout.adapter_list_items);
                                        lv.Adapter = adapter;
                                        adapter.NotifyDataSetChanged();
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.progBarCBASPopUp).Visibility = ViewStates.Invisible;

                                        SelecionaItens(lv, objects, (Android.Util.SparseBooleanArray)objectsSelecionados);
                                    });
                                }
                                catch (Exception)
                                {
                                    // The catch only covers failures that happen while posting the
                                    // work. Exceptions thrown inside the async UI lambda are not
                                    // caught here.
                                    Start.currentActivity.RunOnUiThread(() => 
                                    {
                                        
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.progBarCBASPopUp).Visibility = ViewStates.Invisible;
                                    });
                                }
                            }
                        };
                    }
                    // Starts the timer only for keys of two or more characters.
                    if (chave.Length > 1)
                    {
                        timerCompleteSeletorPopup.EndInit();
                        timerCompleteSeletorPopup.Start();
                    }
                    else
                    {
                        timerCompleteSeletorPopup.Stop();
                    }

                    layoutEmpty.Visibility = ViewStates.Gone;
                    SelecionaItens(lv, objects, (Android.Util.SparseBooleanArray)objectsSelecionados);
                };
                #endregion
            }

            // Both buttons pass a null sender and the live ListView. The handler reads the
            // selection from the view's check states rather than from a returned list.
            alertBuilder.SetPositiveButton(positiveText, (senderAlert, args) =>
            {
                callbackList(null, new TypeDialog() { listView = lv, messageResult = PositiveButton });
            });

            alertBuilder.SetNegativeButton(negativeText, (a, b) => { callbackList(null, new TypeDialog() { listView = lv, messageResult = NegativeButton }); });

            alertBuilder.Show();
        }

        /// <summary>
        /// Shows the item history of a list in a multiple-choice ListView bound to
        /// PVPedidoHistoricoItemAdapter. There is only a positive button, whose label and reported
        /// result both come from Button. The search area is always hidden.
        /// </summary>
        public static void AlertPopUpMultiplePVPedidoHistorico(string Title, List<ContainerHistoricoItem> objects, EventHandler<TypeDialog> callbackList, bool SetCancelable = false, MessageResult Button = MessageResult.NONE, View View = null)
        {
            LayoutInflater inflater = View == null ? Start.currentActivity.LayoutInflater : LayoutInflater.From(Application.Context);
            View convertView = inflater.Inflate(Resource.Layout.pedido_historico_itens, null);
            View customTitle = View.Inflate(Start.currentActivity, Resource.Layout.popup_layout_header, null);
            ListView lv = convertView.FindViewById<ListView>(Resource.Id.list_view_itens);
            LinearLayout layoutEmpty = convertView.FindViewById<LinearLayout>(Resource.Id.layoutEmpty);
            View layoutBusca = convertView.FindViewById<View>(Resource.Id.layoutBusca);

            var alertBuilder = new AlertDialog.Builder(Start.currentActivity);

            alertBuilder.SetIconAttribute(-1);
            alertBuilder.SetTitle(Title);
            alertBuilder.SetInverseBackgroundForced(false);
            alertBuilder.SetCancelable(SetCancelable);
            alertBuilder.SetView(convertView);
            alertBuilder.SetCustomTitle(customTitle);

            customTitle.FindViewById<TextView>(Resource.Id.tV_titlePopUp).Text = Title;

            string positiveText = string.Empty;
            switch (Button)
            {
                case MessageResult.OK: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Ok); break;
                case MessageResult.CANCEL: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Cancel); break;
                case MessageResult.YES: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Yes); break;
                case MessageResult.NO: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_No); break;
                case MessageResult.SAVE: positiveText = Application.Context.Resources.GetString(Resource.String.MessageBox_Save); break;
            }

            
            lv = convertView.FindViewById<ListView>(Resource.Id.list_view_itens);

            customTitle.FindViewById<ProgressBar>(Resource.Id.progBarCBASPopUp).Visibility = ViewStates.Visible;

            layoutBusca.Visibility = ViewStates.Gone;

            // As in the other list pop-up, the empty-state layout is hidden only when the list has
            // items.
            if (objects.Count > 0)
            {
                layoutEmpty.Visibility = ViewStates.Gone;
            }


            PVPedidoHistoricoItemAdapter adapter = new PVPedidoHistoricoItemAdapter(Start.currentActivity, objects);

            // Multiple choice mode keeps the check states on the ListView, which the callback
            // receives through TypeDialog.
            lv.ChoiceMode = ChoiceMode.Multiple;
            lv.Adapter = adapter;

            customTitle.FindViewById<ProgressBar>(Resource.Id.progBarCBASPopUp).Visibility = ViewStates.Gone;

            alertBuilder.SetPositiveButton(positiveText, (senderAlert, args) =>
            {
                // Sender is null. The callback gets the ListView and the same Button value that
                // chose the label.
                callbackList(null, new TypeDialog() { listView = lv, messageResult = Button });
            });

            alertBuilder.Show();
        }

        /// <summary>
        /// Checks every position whose entry in the SparseBooleanArray is true, using the key as
        /// the list position. For example, the array {2:true, 5:false} checks position 2 only.
        /// Nothing happens when the list is empty or the array is null.
        /// </summary>
        private static void SelecionaItens(ListView listrView, System.Collections.IList objects, Android.Util.SparseBooleanArray objectsSelecionados)
        {
            if (objects.Count > 0 && objectsSelecionados != null)
            {
                Android.Util.SparseBooleanArray ar = objectsSelecionados;
                for (int i = 0; i < ar.Size(); i++)
                {
                    if (ar.ValueAt(i))
                    {
                        listrView.SetItemChecked(ar.KeyAt(i), true);
                    }
                }
            }
        }

        private static void AtualizaItens(Android.Util.SparseBooleanArray objectsSelecionados, long position)
        {
            if (objectsSelecionados != null)
            {
                objectsSelecionados.Put(objectsSelecionados.KeyAt((int)position), true);
            }
        }

        /// <summary>
        /// Shows a blocking confirmation dialog and returns true for "SIM" or false for "NAO". The
        /// optional neutral button cancels the task, so awaiting the result then throws a
        /// TaskCanceledException. permitirFechar controls whether back or an outside tap can close
        /// the dialog. Closing it that way presses no button, so the task never completes.
        /// </summary>
        public static async Task<bool> AbreTelaAsync(int Title, string Mensagem, bool permitirFechar = false, bool exibirCancelar = false)
        {
            var tcs = new TaskCompletionSource<bool>();
            var alertBuilder = new AlertDialog.Builder(Start.currentActivity);

            var d = LayoutInflater.From(Start.currentActivity).Inflate(Resource.Layout.bloqueio_tela, null);

            alertBuilder.SetView(d);

            alertBuilder.SetCancelable(permitirFechar);
            alertBuilder.SetMessage(Mensagem);

            if (exibirCancelar)
            {
                alertBuilder.SetNeutralButton(Resource.String.MessageBox_Cancel, (sender, args) =>
                {

                    ((AlertDialog)sender).Dismiss();
                    alertBuilder = null;

                    tcs.SetCanceled();
                    return;
                });
            }


            // Disables the opposite button before dismissing, so a second tap cannot try to
            // complete the same task again.
            alertBuilder.SetPositiveButton("SIM", (sender, args) =>
            {
                ((AlertDialog)sender).GetButton((int)DialogButtonType.Negative).Enabled = false;

                ((AlertDialog)sender).Dismiss();
                alertBuilder = null;

                tcs.SetResult(true);
                return;
            });

            alertBuilder.SetNegativeButton("NAO", (sender, args) =>
            {
                ((AlertDialog)sender).GetButton((int)DialogButtonType.Positive).Enabled = false;

                ((AlertDialog)sender).Dismiss();
                alertBuilder = null;

                tcs.SetResult(false);
                return;
            });


            // If creating or showing the dialog throws, the task is cancelled so the awaiting
            // caller gets an exception instead of waiting forever.
            try
            {
                Android.App.Dialog dialog = alertBuilder.Create();
                dialog.Show();

                // -1 and -2 are MatchParent and WrapContent. The dialog fills the window width and
                // sizes its height to its content. This has to happen after Show, because the
                // window layout is settled when the dialog is shown.
                dialog.Window.SetLayout(-1, -2);

            }
            catch (Exception)
            {
                tcs.SetCanceled();
            }

            return await tcs.Task;
        }

        /// <summary>
        /// Opens a non-cancelable multi-line text editor pre-filled with valor. Both buttons return
        /// the trimmed text, and Cancelou tells the caller whether the user pressed cancel. The
        /// button labels come from Drarator.Commom.TZ.
        /// </summary>
        public static async Task<TextAreaResult> AbreTelaTextAreaAsync(string titulo, string valor = null)
        {
            var tcs = new TaskCompletionSource<TextAreaResult>();
            var alertBuilder = new AlertDialog.Builder(Start.currentActivity);

            LayoutInflater inflater = LayoutInflater.From(Start.currentActivity);
            View convertView = inflater.Inflate(Resource.Layout.texto_grande, null);
            alertBuilder.SetView(convertView);

            alertBuilder.SetTitle(titulo);
            alertBuilder.SetCancelable(false);
            
            convertView.FindViewById<EditText>(Resource.Id.TXT_NomeArquivo).Text = valor;

            alertBuilder.SetPositiveButton(Drarator.Commom.TZ.BTN_OK(), (sender, args) =>
            {
                TextAreaResult result = new TextAreaResult();

                ((AlertDialog)sender).GetButton((int)DialogButtonType.Negative).Enabled = false;

                ((AlertDialog)sender).Dismiss();
                alertBuilder = null;
                // The text is read after Dismiss. This still works because convertView is held by
                // the closure and keeps the EditText's contents.
                result.Valor = convertView.FindViewById<EditText>(Resource.Id.TXT_NomeArquivo).Text.Trim();
                result.Cancelou = false;

                tcs.SetResult(result);
            });

            alertBuilder.SetNegativeButton(Drarator.Commom.TZ.BTN_CANCELAR(), (sender, args) =>
            {
                ((AlertDialog)sender).GetButton((int)DialogButtonType.Positive).Enabled = false;

                ((AlertDialog)sender).Dismiss();
                alertBuilder = null;
                TextAreaResult result = new TextAreaResult();
                // Cancelling still returns the edited text, so callers must check Cancelou before
                // using Valor.
                result.Valor = convertView.FindViewById<EditText>(Resource.Id.TXT_NomeArquivo).Text.Trim();
                result.Cancelou = true;
                tcs.SetResult(result);
            });


            try
            {
                Android.App.Dialog dialog = alertBuilder.Create();
                dialog.Show();

                dialog.Window.SetLayout(-1, -2);

            }
            catch (Exception)
            {
                tcs.SetCanceled();
            }

            return await tcs.Task;
        }

        /// <summary>
        /// Asks for a password in a non-cancelable dialog with a single button. It returns the
        /// string produced by Criptografia.CodificaSenha from the typed text, not the text itself.
        /// Because there is no other button and back is disabled, the task completes only through
        /// that button or is cancelled if showing fails.
        /// </summary>
        public static async Task<string> AbreDialogSenhaAsync()
        {
            var tcs = new TaskCompletionSource<string>();

            LayoutInflater inflater = LayoutInflater.From(Start.currentActivity);
            View view = inflater.Inflate(Resource.Layout.digitar_senha, null);
            var alertBuilder = new AlertDialog.Builder(Start.currentActivity);
           
            alertBuilder.SetTitle("Senha incorreta");
            alertBuilder.SetView(view);

            alertBuilder.SetCancelable(false);

            alertBuilder.SetPositiveButton("Validar senha", (sender, args) =>
            {
                // The encoding runs before Dismiss, while the view is still attached, and its
                // result is the value the awaiting caller receives.
                string tSenha = Criptografia.CodificaSenha(view.FindViewById<EditText>(Resource.Id.TXT_Senha).Text, null);
                ((AlertDialog)sender).Dismiss();
                alertBuilder = null;

                tcs.SetResult(tSenha);
            });

            try
            {
                Android.App.Dialog dialog = alertBuilder.Create();
                dialog.Show();

                dialog.Window.SetLayout(-1, -2);

            }
            catch (Exception)
            {
                // Cancelling here makes the awaited call throw rather than return a string.
                tcs.SetCanceled();
            }

            return await tcs.Task;
        }

      
    }
}
