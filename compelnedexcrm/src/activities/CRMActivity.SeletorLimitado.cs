/*
 * Builds and shows the activity's picker dialogs: single-choice lists with optional search
 * (synchronous and async), a multi-select list, and a payment-condition checklist with a "select
 * all" row, plus confirmation and alert helpers. The single-choice pickers and the payment
 * checklist keep the open dialog in the shared field alertDialogRef; the single-choice pickers
 * also keep the trimmed search text in the shared field chave. Their item clicks, default buttons
 * and the OnKey back handler dismiss the dialog and set alertDialogRef to null. Several overloads
 * only normalise arguments, such as casting a sender to View or turning a resource id into text,
 * and then forward to the full string-title forms. The single-choice pickers build nothing while
 * DroidUtils.consultando is set, and an exception during their setup is swallowed after a call to
 * limpaJanela.
 */
using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AChartEngine;
using AChartEngine.Model;
using AChartEngine.Renderer;
using com.pelnedex.crm.activities.login;
using com.pelnedex.crm.activities.pedido;
using com.pelnedex.crm.activities.pedidomultiselecao;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Java.Lang;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.consulta;
using Android.Content.PM;
using Result = Android.App.Result;
using System.Net.Http;
using System.Threading;
using static Android.Content.ClipboardManager;
using System.Text.Json;
using Refractored.Controls;

#pragma warning disable CS8618

namespace com.pelnedex.crm.activities
{
    public partial class CRMActivity : Android.Support.V4.App.FragmentActivity, IDialogInterfaceOnKeyListener
    {
        /// <summary>
        /// Opens the synchronous single-choice picker. It builds a full-screen list dialog, wires
        /// OK and an optional clear or "none" button, and adds a live search when there are more
        /// than five items. Any item click runs evento and then closes the dialog. The new dialog
        /// goes into alertDialogRef, replacing whatever it held.
        /// </summary>
        public void abreSeletorPopupLimitado(string title, IList objects, View view, EventHandler<Android.Widget.AdapterView.ItemClickEventArgs> evento, 
            Func<string,IList> function = null,EventHandler<Android.Content.DialogClickEventArgs> eventoFechar = null, EventHandler<Android.Content.DialogClickEventArgs> eventoLimpar = null,List<Item> objectsSubSeletor = null, bool cancelable = true, Action<object, Android.Widget.AdapterView.ItemClickEventArgs> eventoFinalExecusao = null, bool includePesquisar = true, bool showNoneOption = false,
            Func<string, IList> filterBy = null, EventHandler<Android.Content.DialogClickEventArgs> cancelDialog = null, bool naoRenomearBotaoNegativo = false, bool blinking = false)
        {
            // Other names the screens give: filterBy is the search function, cancelDialog the clear
            // action; naoRenomearBotaoNegativo keeps the cancel label on the clear button; blinking
            // (a visual cue on the field) draws nothing here.
            function = function ?? filterBy;
            // When both names are given, function and eventoLimpar win; an alias is used only when
            // its main parameter is null.
            eventoLimpar = eventoLimpar ?? cancelDialog;
            // Both labels are looked up once, before the dialog is built; with
            // naoRenomearBotaoNegativo set, the clear and "none" buttons both read the cancel
            // string.
            string textoBotaoLimpar = GetString(naoRenomearBotaoNegativo ? Resource.String.cancel : Resource.String.limpar);
            string textoBotaoNenhum = GetString(naoRenomearBotaoNegativo ? Resource.String.cancel : Resource.String.nenhum);
            try
            {
                // chave is shared with the search handler and with the multi-select picker's first
                // query, so it is reset here to keep an earlier dialog's search text out of this
                // one.
                chave = string.Empty ;
                // While DroidUtils.consultando is true no dialog is built, and execution goes
                // straight to the key-listener and eventoFinalExecusao steps. Those then act on
                // whatever alertDialogRef already holds, and a null there ends in the catch.
                if (!DroidUtils.consultando)
                {
                    // limpaJanela runs before a new dialog is created and again in the catch, so
                    // setup starts through it and a failed setup ends through it.
                    limpaJanela();
                    LayoutInflater inflater;
                    // With no field view the activity's own inflater is used; with a view, an
                    // inflater from the application context is used instead.
                    if (view == null)
                        inflater = LayoutInflater;
                    else
                        inflater = LayoutInflater.From(Application.Context);
                    // Every dialog in this file is built from this same full-screen picker layout
                    // and hides or shows parts of it.
                    var convertView = inflater.Inflate(Resource.Layout.seletor_template_dinamico_full_screen, null);
                    // The custom title view holds the title text and, in the multi-select picker,
                    // a progress bar.
                    var customTitle = Android.Views.View.Inflate(this, Resource.Layout.layout_title_alert,null);
                    // The new dialog overwrites alertDialogRef, and the handlers below dismiss
                    // through that shared field, so only the most recent picker is reachable
                    // through it.
                    alertDialogRef = new Android.App.AlertDialog.Builder(this).Create();
                    alertDialogRef.SetView(convertView);
                    alertDialogRef.SetCustomTitle(customTitle);
                    alertDialogRef.SetCancelable(cancelable);
                    customTitle.FindViewById<TextView>(Resource.Id.title).Text = title;
                    // The default OK button dismisses the dialog and clears alertDialogRef. A
                    // caller's eventoFechar replaces this handler, and then alertDialogRef is not
                    // cleared here.
                    if (eventoFechar == null)
                    {
                        alertDialogRef.SetButton(GetString(Resource.String.ok), (object? sender, Android.Content.DialogClickEventArgs args) =>
                        {
                            ((AlertDialog)sender).Dismiss();
                            alertDialogRef = null;
                        });
                    }
                    else
                    {
                        alertDialogRef.SetButton(GetString(Resource.String.ok),eventoFechar);
                    }
                    // Adding the lambda to eventoLimpar builds a combined delegate, so the
                    // caller's clear handler runs first and the dismissal second.
                    if (eventoLimpar != null && showNoneOption)
                    {
                        // The "none" option clears the choice even when the field is still empty.
                        eventoLimpar += (object? sender, Android.Content.DialogClickEventArgs args) =>
                        {
                            ((AlertDialog)sender).Dismiss();
                            alertDialogRef = null;
                        };
                        alertDialogRef.SetButton2(textoBotaoNenhum, eventoLimpar);
                    }
                    else if(eventoLimpar != null)
                    {
                        // Without showNoneOption, the clear button appears only for a text field
                        // that already shows text. A null view or a view that is not a text field
                        // gets no clear button even when eventoLimpar is given.
                        if((view is CustomFormEditText && !((CustomFormEditText)view).attr_isRequired) || view is EditText)
                        {
                           // An empty field has nothing to clear, so the button is left out.
                           if(!string.IsNullOrEmpty(((EditText)view).Text))
                            {
                                eventoLimpar += (object? sender, Android.Content.DialogClickEventArgs args) =>
                                {
                                    ((AlertDialog)sender).Dismiss();
                                    alertDialogRef = null;
                                };
                                alertDialogRef.SetButton2(textoBotaoLimpar, eventoLimpar);
                            }
                        }
                    }
                    var customTitulo = convertView.FindViewById<TableRow>(Resource.Id.TableRow_titulo);
                    var containerPesquisa = convertView.FindViewById<LinearLayout>(Resource.Id.linearLayout_containerPesquisa);
                    var ovTXT_Seletor = convertView.FindViewById<EditText>(Resource.Id.OVtxt_Seletor);
                    var ovSpnSeletor = convertView.FindViewById<Android.Widget.Spinner>(Resource.Id.OVspn_Seletor);
                    var lv = convertView.FindViewById<Android.Widget.ListView>(Resource.Id.LV_Itens);
                    var vwLocadorDadosSelecao = convertView.FindViewById<LinearLayout>(Resource.Id.linearlayout_locadorDadosSelecao);
                    var vwDivisorPesquisa = convertView.FindViewById<Android.Views.View>(Resource.Id.divisor_TXT_Seletor);
                    // The spinner from the shared layout is not used by this picker.
                    ovSpnSeletor.Visibility = ViewStates.Gone;
                    // includePesquisar only hides the search container; the text-change handler
                    // below is still attached when there are more than five items.
                    if (!includePesquisar)
                        containerPesquisa.Visibility = ViewStates.Gone;
                    // With no items, the "no data" placeholder replaces the search row. No adapter
                    // is set and no click handlers are attached, so only the buttons or the back
                    // key close the dialog.
                    if (objects == null || objects.Count == 0)
                    {
                        vwLocadorDadosSelecao.Visibility = ViewStates.Visible;
                        ovTXT_Seletor.Visibility = ViewStates.Gone;
                        vwDivisorPesquisa.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // When objectsSubSeletor is given, no adapter is set here. The list stays
                        // empty, yet the placeholder is hidden and the click handlers are still
                        // attached.
                        if(objectsSubSeletor == null)
                        {
                            // Search appears only above five items. With 6 items the search field
                            // and divider show and the title row's padding is removed; with 5
                            // items the search field, divider and title row are all hidden.
                            if (objects.Count > 5)
                            {
                                customTitulo.SetPadding(0, 0, 0, 0);
                                containerPesquisa.SetPadding(0, 0, 0, 0);
                                ovTXT_Seletor.Visibility = ViewStates.Visible;
                                ovSpnSeletor.Visibility = ViewStates.Gone;
                                vwDivisorPesquisa.Visibility = ViewStates.Visible;
                                // Each edit stores the trimmed text in chave. When a search
                                // function exists, it replaces objects with the function's result
                                // and rebuilds the adapter; without one, typing changes nothing.
                                // The lambda contains no await, so it runs synchronously on each
                                // change.
                                ovTXT_Seletor.AfterTextChanged += async (object sender, AfterTextChangedEventArgs args) =>
                                {
                                    chave = ((EditText)sender).Text.Trim();
             
                                    if (function != null)
                                    {
                                        // objects is the captured parameter, so after a search it
                                        // holds the last result, not the list first passed in.
                                        objects = function.Invoke(chave);
                                        lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.seletor_item_template_dinamico_full_screen);
                                        return;
                                    }
                                };
                            }
                            else
                            {
                                ovTXT_Seletor.Visibility = ViewStates.Gone;
                                vwDivisorPesquisa.Visibility = ViewStates.Gone;
                                customTitulo.Visibility = ViewStates.Gone;
                            }

                            // The first adapter shows the full list passed in, whether or not
                            // search is on.
                            lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.seletor_item_template_dinamico_full_screen);
                        }
                        vwLocadorDadosSelecao.Visibility = ViewStates.Gone;
                        // The caller's handler is attached ahead of the closing handler, so evento
                        // handles the click while the dialog is still open.
                        lv.ItemClick += evento;
                        lv.ItemClick += ((object sender, Android.Widget.AdapterView.ItemClickEventArgs args) =>
                        {
                            // Every item click closes the picker and clears alertDialogRef, so a
                            // single tap both selects and closes.
                            alertDialogRef.Dismiss();
                            alertDialogRef = null;
                        });
                    }
                    alertDialogRef.Show();
                }
                // Routes key presses on the dialog to OnKey, which closes it on the back key.
                alertDialogRef.SetOnKeyListener(this);
                // Called with a null sender and null args once setup finishes, including when the
                // build step was skipped.
                eventoFinalExecusao?.Invoke(null,null);
            } catch {
                limpaJanela();
            }
        }


        /// <summary>
        /// The limited picker whose search reloads the list with a query that takes no text: the
        /// list it gives is narrowed to the items whose text holds what was typed.
        /// </summary>
        public void abreSeletorPopupLimitado<T>(string title, IList objects, View view, EventHandler<Android.Widget.AdapterView.ItemClickEventArgs> evento,
            Func<Task<List<T>>> recarrega, EventHandler<Android.Content.DialogClickEventArgs> eventoFechar = null, EventHandler<Android.Content.DialogClickEventArgs> eventoLimpar = null)
        {
            // The returned task is discarded. Every search calls recarrega again, treats a null
            // result as empty, and keeps the items whose ToString contains the typed text,
            // ignoring case; empty text keeps everything. Example: with items "Apple" and "Grape",
            // typing "AP" keeps both, while "gr" keeps only "Grape".
            _ = abreSeletorPopupLimitadoAsync(title, objects, view, evento, async texto =>
            {
                var lista = await recarrega() ?? new List<T>();
                return (IList)lista.Where(i => string.IsNullOrEmpty(texto) || (i?.ToString() ?? string.Empty).IndexOf(texto, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            }, eventoFechar, eventoLimpar);
        }

        /// <summary>The limited picker opened from an event handler's sender (an object that is the field's view).</summary>
        public void abreSeletorPopupLimitado(string title, IList objects, object view, EventHandler<Android.Widget.AdapterView.ItemClickEventArgs> evento,
            Func<string,IList> function = null,EventHandler<Android.Content.DialogClickEventArgs> eventoFechar = null, EventHandler<Android.Content.DialogClickEventArgs> eventoLimpar = null,List<Item> objectsSubSeletor = null, bool cancelable = true, Action<object, Android.Widget.AdapterView.ItemClickEventArgs> eventoFinalExecusao = null, bool includePesquisar = true, bool showNoneOption = false,
            Func<string, IList> filterBy = null, EventHandler<Android.Content.DialogClickEventArgs> cancelDialog = null, bool naoRenomearBotaoNegativo = false, bool blinking = false)
        {
            // view as View turns a sender that is not a View into null. That selects the
            // activity's own inflater and leaves out the clear button.
            abreSeletorPopupLimitado(title, objects, view as View, evento, function, eventoFechar, eventoLimpar, objectsSubSeletor, cancelable, eventoFinalExecusao, includePesquisar, showNoneOption, filterBy, cancelDialog, naoRenomearBotaoNegativo, blinking);
        }

        /// <summary>The async limited picker opened from an event handler's sender.</summary>
        public Task abreSeletorPopupLimitadoAsync(string title, IList objects, object view, EventHandler<Android.Widget.AdapterView.ItemClickEventArgs> evento,
            Func<string,Task<IList>> function = null, EventHandler<Android.Content.DialogClickEventArgs> eventoFechar = null, EventHandler<Android.Content.DialogClickEventArgs> eventoLimpar = null, List<Item> objectsSubSeletor = null, bool cancelable = true, Action<object, Android.Widget.AdapterView.ItemClickEventArgs> eventoFinalExecusao = null,
            Func<string, Task<IList>> onSearchChanged = null, EventHandler onDismiss = null)
        {
            // Same cast as in the synchronous form; the search and dismiss callbacks pass through
            // unchanged.
            return abreSeletorPopupLimitadoAsync(title, objects, view as View, evento, function, eventoFechar, eventoLimpar, objectsSubSeletor, cancelable, eventoFinalExecusao, onSearchChanged, onDismiss);
        }

        /// <summary>The form whose sixth argument is named stub (the close action) and the seventh the clear action.</summary>
        public void abreSeletorPopupLimitado(string title, IList objects, View view, EventHandler<Android.Widget.AdapterView.ItemClickEventArgs> evento,
            Func<string, IList> function, EventHandler<Android.Content.DialogClickEventArgs> stub, EventHandler<Android.Content.DialogClickEventArgs> eventoLimpar, bool blinking)
        {
            // Only the close and clear actions and blinking are forwarded by name. Every other
            // option takes its default, so search is included, the dialog is cancelable and there
            // is no "none" button.
            abreSeletorPopupLimitado(title, objects, view, evento, function, eventoFechar: stub, eventoLimpar: eventoLimpar, blinking: blinking);
        }

        /// <summary>
        /// Resolves the title resource id to text and forwards it; onSearchChanged and onDismiss
        /// are not offered here, so they stay null.
        /// </summary>
        public async Task abreSeletorPopupLimitadoAsync(int title, IList objects, View view, EventHandler<Android.Widget.AdapterView.ItemClickEventArgs> evento,
        Func<string,Task<IList>> function = null, EventHandler<Android.Content.DialogClickEventArgs> eventoFechar = null, EventHandler<Android.Content.DialogClickEventArgs> eventoLimpar = null, List<Item> objectsSubSeletor = null, bool cancelable = true, Action<object, Android.Widget.AdapterView.ItemClickEventArgs> eventoFinalExecusao = null)
        {
            await abreSeletorPopupLimitadoAsync(GetString(title), objects, view, evento, function, eventoFechar, eventoLimpar, objectsSubSeletor, cancelable, eventoFinalExecusao);
        }

        /// <summary>
        /// Async counterpart of the synchronous picker. Its search function returns a task that is
        /// awaited on each edit, and onDismiss is attached to the dialog. There is no
        /// showNoneOption, includePesquisar or label choice, so the clear button always reads
        /// "limpar". Nothing is awaited outside the search handler, so the returned task completes
        /// as soon as setup ends.
        /// </summary>
        public async Task abreSeletorPopupLimitadoAsync(string title, IList objects, View view, EventHandler<Android.Widget.AdapterView.ItemClickEventArgs> evento,
            Func<string,Task<IList>> function = null, EventHandler<Android.Content.DialogClickEventArgs> eventoFechar = null, EventHandler<Android.Content.DialogClickEventArgs> eventoLimpar = null, List<Item> objectsSubSeletor = null, bool cancelable = true, Action<object, Android.Widget.AdapterView.ItemClickEventArgs> eventoFinalExecusao = null,
            Func<string, Task<IList>> onSearchChanged = null, EventHandler onDismiss = null)
        {
            // onSearchChanged is the search function under the name some screens give it; onDismiss
            // runs when the picker closes, whatever closed it.
            function = function ?? onSearchChanged;
            try
            {
                chave = string.Empty;
                // The same DroidUtils.consultando guard applies: the listener and final-callback
                // steps still run on whatever alertDialogRef holds.
                if (!DroidUtils.consultando)
                {
                    limpaJanela();
                    LayoutInflater inflater;
                    if (view == null)
                        inflater = LayoutInflater;
                    else
                        inflater = LayoutInflater.From(Application.Context);
                    var convertView = inflater.Inflate(Resource.Layout.seletor_template_dinamico_full_screen, null);
                    var customTitle = Android.Views.View.Inflate(this, Resource.Layout.layout_title_alert,null);
                    alertDialogRef = new Android.App.AlertDialog.Builder(this).Create();
                    alertDialogRef.SetView(convertView);
                    alertDialogRef.SetCustomTitle(customTitle);
                    alertDialogRef.SetCancelable(cancelable);
                    customTitle.FindViewById<TextView>(Resource.Id.title).Text = title;
                    if (eventoFechar == null)
                    {
                        alertDialogRef.SetButton(GetString(Resource.String.ok), (object? sender, Android.Content.DialogClickEventArgs args) =>
                        {
                            ((AlertDialog)sender).Dismiss();
                            alertDialogRef = null;
                        });
                    }
                    else
                    {
                        alertDialogRef.SetButton(GetString(Resource.String.ok),eventoFechar);
                    }
                    // Unlike the synchronous form there is no "none" button. The clear button
                    // needs eventoLimpar, a text field, and text already in that field.
                    if (eventoLimpar != null)
                    {
                        if ((view is CustomFormEditText && !((CustomFormEditText)view).attr_isRequired) || view is EditText)
                        {
                            if (!string.IsNullOrEmpty(((EditText)view).Text))
                            {
                                eventoLimpar += (object? sender, Android.Content.DialogClickEventArgs args) =>
                                {
                                    ((AlertDialog)sender).Dismiss();
                                    alertDialogRef = null;
                                };
                                alertDialogRef.SetButton2(GetString(Resource.String.limpar), eventoLimpar);
                            }
                        }
                    }
                    var customTitulo = convertView.FindViewById<TableRow>(Resource.Id.TableRow_titulo);
                    var containerPesquisa = convertView.FindViewById<LinearLayout>(Resource.Id.linearLayout_containerPesquisa);
                    var ovTXT_Seletor = convertView.FindViewById<EditText>(Resource.Id.OVtxt_Seletor);
                    var ovSpnSeletor = convertView.FindViewById<Android.Widget.Spinner>(Resource.Id.OVspn_Seletor);
                    var lv = convertView.FindViewById<Android.Widget.ListView>(Resource.Id.LV_Itens);
                    var vwLocadorDadosSelecao = convertView.FindViewById<LinearLayout>(Resource.Id.linearlayout_locadorDadosSelecao);
                    var vwDivisorPesquisa = convertView.FindViewById<Android.Views.View>(Resource.Id.divisor_TXT_Seletor);
                    ovSpnSeletor.Visibility = ViewStates.Gone;
                    if (objects == null || objects.Count == 0)
                    {
                        vwLocadorDadosSelecao.Visibility = ViewStates.Visible;
                        ovTXT_Seletor.Visibility = ViewStates.Gone;
                        vwDivisorPesquisa.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        if (objectsSubSeletor == null)
                        {
                            // The same five-item threshold applies: the search field appears from
                            // the sixth item on.
                            if (objects.Count > 5)
                            {
                                customTitulo.SetPadding(0, 0, 0, 0);
                                containerPesquisa.SetPadding(0, 0, 0, 0);
                                ovTXT_Seletor.Visibility = ViewStates.Visible;
                                ovSpnSeletor.Visibility = ViewStates.Gone;
                                vwDivisorPesquisa.Visibility = ViewStates.Visible;
                                // The text is read into chave before the await. The list is
                                // rebuilt only after the search function's result arrives.
                                ovTXT_Seletor.AfterTextChanged += async (object sender, AfterTextChangedEventArgs args) =>
                                {
                                    chave = ((EditText)sender).Text.Trim();
             
                                    if (function != null)
                                    {
                                        // objects is reassigned, so later searches and the adapter
                                        // see the last result, not the original list.
                                        objects = await function.Invoke(chave);
                                        lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.seletor_item_template_dinamico_full_screen);
                                        return;
                                    }
                                };
                            }
                            else
                            {
                                ovTXT_Seletor.Visibility = ViewStates.Gone;
                                vwDivisorPesquisa.Visibility = ViewStates.Gone;
                                customTitulo.Visibility = ViewStates.Gone;
                            }

                            lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.seletor_item_template_dinamico_full_screen);
                        }
                        vwLocadorDadosSelecao.Visibility = ViewStates.Gone;
                        lv.ItemClick += evento;
                        lv.ItemClick += ((object sender, Android.Widget.AdapterView.ItemClickEventArgs args) =>
                        {
                            alertDialogRef.Dismiss();
                            alertDialogRef = null;
                        });
                    }
                    // DismissEvent fires on every dismissal, including item clicks, the OK and
                    // clear buttons, and the back key handled by OnKey.
                    if (onDismiss != null)
                        alertDialogRef.DismissEvent += onDismiss;
                    alertDialogRef.Show();
                }
                // Attached even when the build step was skipped, as in the synchronous form.
                alertDialogRef.SetOnKeyListener(this);
                eventoFinalExecusao?.Invoke(null,null);
            } catch {
                limpaJanela();
            }
        }

        /// <summary>
        /// Opens a multi-select list in a local dialog kept apart from alertDialogRef. It attaches
        /// no key listener, sets nothing about cancelling, and does not call limpaJanela before
        /// building. Items are loaded before the dialog is shown.
        /// </summary>
        public async Task abreMultiSeletorPopupLimitadoAsync(string title, IList objects, View view, EventHandler<Android.Widget.AdapterView.ItemClickEventArgs> eventoOK,
            Func<string, Task<IList>> function = null, EventHandler<Android.Content.DialogClickEventArgs> eventoFechar = null, EventHandler<Android.Content.DialogClickEventArgs> eventoLimpar = null)
        {
            try
            {
                LayoutInflater inflater;
                // Same inflater choice as the single pickers: the activity's inflater when view is
                // null, otherwise one from the application context.
                if (view == null)
                {
                    inflater = LayoutInflater;
                }
                else
                {
                    inflater = LayoutInflater.From(Application.Context);
                }

                var convertView = inflater.Inflate(Resource.Layout.seletor_template_dinamico_full_screen, null);
                var customTitle = Android.Views.View.Inflate(this, Resource.Layout.layout_title_alert,null);
                var lv = convertView.FindViewById<Android.Widget.ListView>(Resource.Id.LV_Itens);
                var vwLocadorDadosSelecao = convertView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.linearlayout_locadorDadosSelecao);
                var vwDivisorPesquisa = convertView.FindViewById<Android.Views.View>(Resource.Id.divisor_TXT_Seletor);
                AlertDialog alertDialog = new Android.App.AlertDialog.Builder(this).Create();
                alertDialog.SetView(convertView);
                alertDialog.SetCustomTitle(customTitle);
                customTitle.FindViewById<TextView>(Resource.Id.title).Text = title;
                // Placeholder visibility is decided from the list as passed in, before function
                // replaces it.
                if ((objects?.Count ?? 0) > 0)
                    vwLocadorDadosSelecao.Visibility = ViewStates.Gone;
                if (eventoFechar == null)
                {
                    alertDialog.SetButton(GetString(Resource.String.ok), (object? sender, Android.Content.DialogClickEventArgs args) =>
                    {
                        ((AlertDialog)sender).Dismiss();
                        // This clears the captured local variable, not alertDialogRef.
                        alertDialog = null;
                    });
                }
                else
                {
                    alertDialog.SetButton(GetString(Resource.String.ok),eventoFechar);
                }

                lv = convertView.FindViewById<Android.Widget.ListView>(Resource.Id.LV_Itens);
                // The title's progress bar is shown while function is awaited and hidden again
                // before the dialog is shown.
                customTitle.FindViewById<ProgressBar>(Resource.Id.pbLoadTitle).Visibility = ViewStates.Visible;
                if (function != null)
                {
                    // The query uses the shared chave, which a single picker resets on opening and
                    // updates as the user types.
                    objects = await function.Invoke(chave);
                }
                // The multi-select row layout together with ChoiceMode.Multiple lets each row keep
                // its own checked state.
                var adp = getArrayAdapter(this, objects, Resource.Layout.seletor_item_multiselect_template_dinamico_full_screen);
                lv.ChoiceMode = Android.Widget.ChoiceMode.Multiple;
                lv.Adapter = adp;
                customTitle.FindViewById<ProgressBar>(Resource.Id.pbLoadTitle).Visibility = ViewStates.Gone;
                alertDialog.Show();
            }
            catch
            {
                limpaJanela();
            }
        }

        /// <summary>
        /// Opens a checklist of payment conditions with a "select all" row on top. Conditions not
        /// in objectsRemovidos start checked, and the top row is checked only when nothing is
        /// removed. Item clicks go to eventoItemClick and do not close the dialog; the close button
        /// or the back key does.
        /// </summary>
        public void abreSeletorPopupCondicaoPagamento(string title, List<global::com.pelnedex.crm.domain.condicaopagamento.CondicaoDePagamento> objects, 
            List<global::com.pelnedex.crm.domain.condicaopagamento.CondicaoDePagamento> objectsRemovidos , 
            EventHandler<Android.Widget.AdapterView.ItemClickEventArgs> eventoItemClick, EventHandler<Android.Content.DialogClickEventArgs> eventoFechar = null)
        {
            try
            {
                // When called on the UI thread, RunOnUiThread runs the action at once, so
                // alertDialogRef is already set when the key listener is attached below.
                RunOnUiThread(() =>
                {
                    limpaJanela();
                    using (var inflater = LayoutInflater.From(Application.Context))
                    {
                        using (var convertView = inflater.Inflate(Resource.Layout.seletor_template_dinamico_full_screen, null))
                        {
                            
                            alertDialogRef = new Android.App.AlertDialog.Builder(this).Create();
                            alertDialogRef.SetView(convertView);
                            // Uses a plain title instead of the custom title view used by the
                            // other pickers.
                            alertDialogRef.SetTitle(title);
                            // Touching outside the dialog does not close it; the back key is still
                            // handled by OnKey once the listener is attached.
                            alertDialogRef.SetCancelable(false);
                            if (eventoFechar == null)
                            {
                                alertDialogRef.SetButton(GetString(Resource.String.fechar), (object? sender, Android.Content.DialogClickEventArgs args) =>
                                {
                                    ((AlertDialog)sender).Dismiss();
                                    alertDialogRef = null;
                                });
                            }
                            else
                            {
                                alertDialogRef.SetButton(GetString(Resource.String.fechar),eventoFechar);

                            }

                            var customTitulo = convertView.FindViewById<TableRow>(Resource.Id.TableRow_titulo);
                            var containerPesquisa = convertView.FindViewById<LinearLayout>(Resource.Id.linearLayout_containerPesquisa);
                            var ovTXT_Seletor = convertView.FindViewById<EditText>(Resource.Id.OVtxt_Seletor);
                            var ovSpnSeletor = convertView.FindViewById<Android.Widget.Spinner>(Resource.Id.OVspn_Seletor);
                            var lv = convertView.FindViewById<Android.Widget.ListView>(Resource.Id.LV_Itens);
                            var vwLocadorDadosSelecao = convertView.FindViewById<LinearLayout>(Resource.Id.linearlayout_locadorDadosSelecao);
                            var vwDivisorPesquisa = convertView.FindViewById<Android.Views.View>(Resource.Id.divisor_TXT_Seletor);
                            ovSpnSeletor.Visibility = ViewStates.Gone;
                            if (objects == null || objects.Count == 0)
                            {

                                vwLocadorDadosSelecao.Visibility = ViewStates.Visible;
                                ovTXT_Seletor.Visibility = ViewStates.Gone;
                                vwDivisorPesquisa.Visibility = ViewStates.Gone;
                                
                            }
                            else
                            {
                                // A sentinel row with id -1 and the localized "select all" text.
                                // It is recognised everywhere by its description, not by its id.
                                var selecionarTodos = new global::com.pelnedex.crm.domain.condicaopagamento.CondicaoDePagamento() { idCondicaoPagamento = -1, descricao = GetString(Resource.String.selecionar_todos) };
                                // The sentinel goes into the caller's own list, and only when no
                                // item has that description. Reopening with the same list
                                // therefore adds no second sentinel, and the caller's list keeps
                                // it afterwards.
                                if (objects.Where(s=>s.descricao == selecionarTodos.descricao).Count() == 0)
                                    objects.Insert(0,selecionarTodos);
                                
                                // The count includes the sentinel. Example: 5 conditions plus the
                                // sentinel make 6 items, so the search field is shown.
                                if (objects.Count > 5)
                                {
                                    customTitulo.SetPadding(0, 0, 0, 0);
                                    containerPesquisa.SetPadding(0, 0, 0, 0);
                                    ovTXT_Seletor.Visibility = ViewStates.Visible;
                                    ovSpnSeletor.Visibility = ViewStates.Gone;
                                    vwDivisorPesquisa.Visibility = ViewStates.Visible;
                                    ovTXT_Seletor.AfterTextChanged += (object sender, AfterTextChangedEventArgs args) =>
                                    {
                                   
                                        // This local chave hides the shared field, so payment
                                        // searches leave the field untouched.
                                        string chave = ((EditText)sender).Text.Trim();
                                        if(objects != null)
                                        {
                                            
                                                // On every search, objectsRemovidos is replaced by
                                                // ConsultaMultiSelecaoActivity's static removal list
                                                // minus the sentinel. From the first search on,
                                                // check states come from that list rather than from
                                                // the argument.
                                                objectsRemovidos = ConsultaMultiSelecaoActivity.listCondicaoDePagamentoRemovidas
                                                    .Where(s => s.descricao != selecionarTodos.descricao).ToList();
                                            

                                            // Case-insensitive substring match on descricao. The
                                            // sentinel is dropped here so it can be added back
                                            // once at index 0. Example: with "30 dias" and "60
                                            // dias", typing "30" leaves the sentinel and "30
                                            // dias".
                                            var objectListFiltrada = objects.Where(s=>s.descricao.ToLower().Contains(chave.ToLower()))
                                                .Where(s=>!s.descricao.Equals(selecionarTodos.descricao)).ToList();

                                            objectListFiltrada.Insert(0, selecionarTodos);
                                            // Setting a new adapter clears the list view's check
                                            // states, so they are applied again from
                                            // objectsRemovidos below.
                                            lv.Adapter = getArrayAdapter(this, objectListFiltrada, Android.Resource.Layout.SimpleListItemChecked);
                                            lv.ChoiceMode = Android.Widget.ChoiceMode.Multiple;

                                            // Each row not found in the removal list is checked at
                                            // its index in the filtered list. Row 0 is then set
                                            // again from the removal count, which decides its
                                            // final state. Example: one removed condition leaves
                                            // "select all" unchecked; none leaves it checked.
                                            foreach (var condicao in objectListFiltrada)
                                            {

                                                if (!objectsRemovidos.Contains(condicao))
                                                {

                                                    lv.SetItemChecked(objectListFiltrada.IndexOf(condicao), true);
                                                }
                                            
                                                if (objectsRemovidos.Count > 0)
                                                {
                                                    lv.SetItemChecked(0, false);
                                                }
                                                else
                                                    lv.SetItemChecked(0, true);
                                            }


                                        }
                                    };

                                }
                                else
                                {
                                    ovTXT_Seletor.Visibility = ViewStates.Gone;
                                    vwDivisorPesquisa.Visibility = ViewStates.Gone;
                                    customTitulo.Visibility = ViewStates.Gone;
                                }

                                // The first display uses the full list, with the sentinel
                                // included.
                                lv.Adapter = getArrayAdapter(this, objects, Android.Resource.Layout.SimpleListItemChecked);
                                lv.ChoiceMode = Android.Widget.ChoiceMode.Multiple;

                                // The same rule applies on first display, with indexes taken from
                                // objects and the sentinel left out of the loop. Row 0 is then
                                // forced to match whether anything is removed.
                                foreach (var condicao in objects.Where(s=>s.descricao != selecionarTodos.descricao))
                                {

                                    if (!objectsRemovidos.Contains(condicao))
                                    {

                                        lv.SetItemChecked(objects.IndexOf(condicao), true);
                                    }
                                    if (objectsRemovidos.Count > 0)
                                    {
                                        lv.SetItemChecked(0, false);
                                    }
                                    else
                                        lv.SetItemChecked(0, true);
                                }
                                
                                

                                vwLocadorDadosSelecao.Visibility = ViewStates.Gone;
 
                                // Only the caller's handler is attached. In multiple-choice mode a
                                // tap toggles that row's check, and the dialog stays open.
                                lv.ItemClick += eventoItemClick;
                             
                            }
                            alertDialogRef.Show();
                        }
                    }
                });

                // Runs after RunOnUiThread returns. If the action was posted from another thread,
                // alertDialogRef may still be null or hold an earlier dialog here, and a null ends
                // in the catch.
                alertDialogRef.SetOnKeyListener(this);
            } catch {
                limpaJanela();
            }
        }

        /// <summary>
        /// The back key dismisses the dialog, clears alertDialogRef and returns true, so the
        /// default back handling is skipped. A dialog's key listener is consulted before its cancel
        /// handling, so this also closes dialogs built with SetCancelable(false). Other keys return
        /// false and are handled as usual.
        /// </summary>
        public bool OnKey(IDialogInterface dialog, Android.Views.Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Android.Views.Keycode.Back)
            {
                dialog.Dismiss();
                dialog = null;
                alertDialogRef = null;
                return true;
            }
            return false;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Resolves the message id and forwards it to the form that takes an int title and a string
        /// message, keeping both flags.
        /// </summary>
        public void abreConfirmacao(ref AlertDialog.Builder alertBuilder, int Title, int Mensagem, EventHandler<Android.Content.DialogClickEventArgs> eventoSim, EventHandler<Android.Content.DialogClickEventArgs> eventoNao, bool permitirFechar = false, bool exibirCancelar = false)
        {
            abreConfirmacao(Title, GetString(Mensagem), eventoSim, eventoNao, permitirFechar, exibirCancelar);
        }

        /// <summary>
        /// The message is already text, so the call goes straight to the int-title, string-message
        /// form with the same flags.
        /// </summary>
        public void abreConfirmacao(ref AlertDialog.Builder alertBuilder, int Title, string Mensagem, EventHandler<Android.Content.DialogClickEventArgs> eventoSim, EventHandler<Android.Content.DialogClickEventArgs> eventoNao, bool permitirFechar = false, bool exibirCancelar = false)
        {
            abreConfirmacao(Title, Mensagem, eventoSim, eventoNao, permitirFechar, exibirCancelar);
        }

        /// <summary>
        /// Resolves the message id and forwards it with the same close and cancel flags.
        /// </summary>
        public void abreConfirmacao(int Title, int Mensagem, EventHandler<Android.Content.DialogClickEventArgs> eventoSim, EventHandler<Android.Content.DialogClickEventArgs> eventoNao, bool permitirFechar = false, bool exibirCancelar = false)
        {
            abreConfirmacao(Title, GetString(Mensagem), eventoSim, eventoNao , permitirFechar , exibirCancelar);
        }

        /// <summary>
        /// Shows a non-cancelable message with one OK button and returns once OK is pressed or the
        /// time limit passes. The token is cancelled after three minutes while the delay asks for
        /// five, so the wait ends after at most about three minutes. On timeout the dialog itself
        /// is left open.
        /// </summary>
        public async Task AlertAsync(string Titulo, string Mensagem)
        {

            CancellationTokenSource cancellationToken = new CancellationTokenSource();
            cancellationToken.CancelAfter(TimeSpan.FromMinutes(3));


            AlertDialog.Builder alerta;
            AlertDialog alert;

            alerta = new AlertDialog.Builder(this);
            alerta.SetCancelable(false);
            alerta.SetTitle(Titulo);
            alerta.SetMessage(Mensagem);
            // Pressing OK dismisses the dialog and cancels the token, which ends the pending delay
            // early.
            alerta.SetPositiveButton(GetString(Resource.String.ok), (object? sender, DialogClickEventArgs args) =>
            {
                ((AlertDialog)sender).GetButton(-2).Enabled = false;
                ((AlertDialog)sender).Dismiss();
                cancellationToken.Cancel();
            });
            try
            {
                alert = alerta.Create();
                alert.Show();
                // Cancellation makes Task.Delay throw, and the catch below swallows it, so the
                // method completes normally both on OK and on timeout.
                await Task.Delay(TimeSpan.FromMinutes(5), cancellationToken.Token); ;
            }
            catch
            {
                try
                {
                    // Cancelling an already cancelled source has no further effect, and the inner
                    // catch keeps any exception from Cancel away from the caller.
                    cancellationToken.Cancel();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Resolves the message id and forwards it together with the flags and the custom button
        /// texts; null texts are passed through unchanged.
        /// </summary>
        public async Task abreConfirmacaoAsync(int Title, int Mensagem, EventHandler<Android.Content.DialogClickEventArgs> eventoSim, EventHandler<Android.Content.DialogClickEventArgs> eventoNao, bool permitirFechar = false, bool exibirCancelar = false, string textoEventoSim = null, string textoEventoNao = null)
        {
            await abreConfirmacaoAsync(Title, GetString(Mensagem), eventoSim, eventoNao , permitirFechar , exibirCancelar , textoEventoSim , textoEventoNao);
        }
    }
}
