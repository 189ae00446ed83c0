/*
 * Nested helper classes of CRMActivity that drive pick-lists shown in AlertDialogs: linking an
 * agenda to the current atendimento, and choosing croqui areas or generic items from a list with
 * an optional quick-filter box. The agenda classes set Atendimento.idAgenda and then complete a
 * TaskCompletionSource, so a caller awaiting its Task resumes only after the user answers. The
 * selector classes inflate a layout, add close and clear buttons, fill a ListView and show the
 * dialog. They keep the dialog in activity.alertDialogRef, which their close and clear handlers
 * set back to null. While a dialog is built, a bound EditText is disabled and shows a loading
 * message; its text is put back once the dialog is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.com.pelnedex.crm.adapters.propriedade;
using com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.estoque;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades;
using CRM.Entidades.entidades;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Android.Support.V7.Widget;

namespace com.pelnedex.crm.activities
{
    public partial class CRMActivity : FragmentActivity, IDialogInterfaceOnKeyListener
    {
        /// <summary>
        /// Button handlers for a confirm-or-ignore dialog that offers the first agenda in the
        /// context. Each handler sets idAgenda and then completes tcs, which releases whoever
        /// awaits it.
        /// </summary>
        private sealed class VinculoAgendaUnica
        {
            /// <summary>
            /// Completed with true by either handler. SetResult throws if the task is already
            /// complete, so an instance answers only one click.
            /// </summary>
            public TaskCompletionSource<bool> tcs;
            public VinculoAgendaContexto atendimentoContexto;
            public void OnConfirmarAgenda(object s, Android.Content.DialogClickEventArgs e)
            {
                // Takes entry 0 of agendas. An empty list throws here before tcs is completed, and
                // the awaiting caller would then never resume.
                atendimentoContexto.Atendimento.idAgenda = new long?(atendimentoContexto.agendas[0].idagenda);
                tcs.SetResult(true);
            }

            public void OnIgnorarAgenda(object s, Android.Content.DialogClickEventArgs e)
            {
                // Leaves the atendimento with no linked agenda. The task still completes with
                // true, so the caller cannot tell ignore from confirm by the result alone.
                atendimentoContexto.Atendimento.idAgenda = null;
                tcs.SetResult(true);
            }
        }

        /// <summary>
        /// Handlers for the dialog that offers a list of agendas. The user either opens a picker
        /// over the list or ignores the link.
        /// </summary>
        private sealed class VinculoAgendaMultipla
        {
            public TaskCompletionSource<bool> tcs;
            public VinculoAgendaContexto atendimentoContexto;
            /// <summary>
            /// Is async void because it is an event handler. It opens the picker, waits on tcs2
            /// until SelecaoAgenda reports a pick or a cancel, and only then completes the outer
            /// tcs.
            /// </summary>
            public async void OnEscolherAgenda(object s, Android.Content.DialogClickEventArgs e)
            {
                SelecaoAgenda selecao = new SelecaoAgenda();
                selecao.vinculo = this;
                selecao.tcs2 = new TaskCompletionSource<bool>();
                // Both delegates point at the same SelecaoAgenda, so the pick and cancel paths
                // share its tcs2 and back-reference.
                EventHandler<AdapterView.ItemClickEventArgs> onListItemClick = new EventHandler<AdapterView.ItemClickEventArgs>(selecao.OnAgendaSelecionada);
                EventHandler<Android.Content.DialogClickEventArgs> onCancelar = new EventHandler<Android.Content.DialogClickEventArgs>(selecao.OnSelecaoCancelada);
                await atendimentoContexto.activity.abreSeletorPopupAsync<DBNull>(0x7f0d017a, atendimentoContexto.agendas, null, onListItemClick, () => DBNull.Value, onCancelar, null, null, true);
                // Awaiting the popup call alone is not enough, because the choice arrives later
                // through the ItemClick or cancel handler that completes tcs2.
                await selecao.tcs2.Task;
                // TrySetResult is needed here because the cancel path has already completed this
                // tcs. A plain SetResult would throw in that case.
                tcs.TrySetResult(true);
            }

            public void OnIgnorarAgenda(object s, Android.Content.DialogClickEventArgs e)
            {
                atendimentoContexto.Atendimento.idAgenda = null;
                tcs.SetResult(true);
            }
        }

        /// <summary>
        /// Connects the agenda picker's list back to VinculoAgendaMultipla. tcs2 completes on a
        /// pick or a cancel, and vinculo gives access to the atendimento and the outer task.
        /// </summary>
        private sealed class SelecaoAgenda
        {
            public TaskCompletionSource<bool> tcs2;
            public VinculoAgendaMultipla vinculo;
            public void OnAgendaSelecionada(object s1, AdapterView.ItemClickEventArgs e1)
            {
                // Reads the clicked item from the list's adapter and casts it to Agenda. If the
                // item cannot be cast, tcs2 is not completed.
                vinculo.atendimentoContexto.Atendimento.idAgenda = new long?(ObjectTypeHelper.Cast<global::CRM.Entidades.entidades.Agenda>(e1.Parent.GetItemAtPosition(e1.Position)).idagenda);
                tcs2.SetResult(true);
            }

            /// <summary>
            /// Clears idAgenda and completes both tasks. Completing the outer task here is why
            /// OnEscolherAgenda finishes with TrySetResult instead of SetResult.
            /// </summary>
            public void OnSelecaoCancelada(object s1, Android.Content.DialogClickEventArgs e1)
            {
                vinculo.atendimentoContexto.Atendimento.idAgenda = null;
                tcs2.SetResult(true);
                vinculo.tcs.SetResult(true);
            }
        }

        /// <summary>
        /// Builds and shows the croqui-area picker. The caller fills the public fields before
        /// calling Exibir. The handler fields cache their delegates, so later calls reuse the same
        /// instances.
        /// </summary>
        private sealed class SeletorCroquiPopup<TResult>
        {
            public CRMActivity activity;
            public View view;
            public string title;
            public bool cancelable;
            public EventHandler<Android.Content.DialogClickEventArgs> eventoFechar;
            public EventHandler<Android.Content.DialogClickEventArgs> eventoLimpar;
            public IList objects;
            public CapturarCroquiDelegate evento;
            public EventHandler<Android.Content.DialogClickEventArgs> fecharHandler;
            public EventHandler<Android.Content.DialogClickEventArgs> limparHandler;
            public EventHandler<AdapterView.ItemClickEventArgs> itemClickHandler;
            public void Exibir()
            {
                try
                {
                    // Turns the activity's progress indicator on. The finally block turns it off
                    // again, even when the empty catch swallows an exception.
                    activity.SetProgressBarIndeterminateVisibility(true);
                    string oldText = null;
                    // While the dialog is being built, the bound EditText is disabled and shows
                    // the loading string in italics. Its previous text is kept in oldText.
                    if (this.view != null && this.view is EditText)
                    {
                        ISpanned loading = Android.Text.Html.FromHtml(string.Format("<i>{0}</i>", Android.App.Application.Context.GetString(0x7f0d01d9)));
                        this.view.Enabled = false;
                        oldText = ((EditText)this.view).Text;
                        ((EditText)this.view).TextFormatted = loading;
                    }
                    activity.limpaJanela();
                    // Uses the activity's inflater when no view is bound, and an inflater from the
                    // application context otherwise. The using blocks dispose both the inflater
                    // and the inflated layout after Show.
                    using (LayoutInflater inflater = this.view == null ? activity.LayoutInflater : LayoutInflater.From(Android.App.Application.Context))
                    {
                        using (View layout = inflater.Inflate(0x7f0b03ff, null))
                        {
                            FiltroCroqui<TResult> filtro = new FiltroCroqui<TResult>();
                            filtro.seletor = this;
                            // Kept on the activity so that the close and clear handlers, and the
                            // activity itself, can reach the open dialog. Those handlers null it
                            // out again.
                            activity.alertDialogRef = new AlertDialog.Builder(activity).Create();
                            activity.alertDialogRef.SetView(layout);
                            activity.alertDialogRef.SetTitle(this.title);
                            activity.alertDialogRef.SetCancelable(this.cancelable);
                            // A caller-supplied close handler replaces the default one. The
                            // default OnFechar dismisses the dialog and clears alertDialogRef. The
                            // ?? creates the delegate only once and stores it.
                            if (this.eventoFechar == null)
                            {
                                activity.alertDialogRef.SetButton(activity.GetString(0x7f0d0042), this.fecharHandler ?? (this.fecharHandler = new EventHandler<Android.Content.DialogClickEventArgs>(this.OnFechar)));
                            }
                            else
                            {
                                activity.alertDialogRef.SetButton(activity.GetString(0x7f0d0042), this.eventoFechar);
                            }
                            // The clear button is added only if eventoLimpar is set, the view
                            // passes the CustomFormEditText or EditText test, and the view's Text
                            // is non-empty at this point. At this point the Text is the loading
                            // message set above.
                            if (this.eventoLimpar != null && ((((this.view is CustomFormEditText && !((CustomFormEditText) this.view).attr_isRequired)) || this.view is EditText) && !string.IsNullOrEmpty(((EditText) this.view).Text)))
                            {
                                // OnLimpar is appended after the caller's handlers, so they run
                                // before the field is emptied and the dialog is dismissed. The
                                // combined delegate is stored back into eventoLimpar.
                                this.eventoLimpar = this.eventoLimpar + (this.limparHandler ?? (limparHandler = new EventHandler<Android.Content.DialogClickEventArgs>(this.OnLimpar)));
                                activity.alertDialogRef.SetButton2(activity.GetString(0x7f0d0054), this.eventoLimpar);
                            }
                            TableRow ovTableRow_CroquiPropriedade = layout.FindViewById<TableRow>(0x7f0919db);
                            LinearLayout ovLinearLayout_Seletor = layout.FindViewById<LinearLayout>(0x7f0919d9);
                            EditText ovTXT_Seletor = layout.FindViewById<EditText>(0x7f0919dc);
                            Spinner ovSpinner_CamposSeletorPopup = layout.FindViewById<Spinner>(0x7f0919da);
                            filtro.lv = layout.FindViewById<ListView>(0x7f0919d6);
                            LinearLayout ovEmpty = layout.FindViewById<LinearLayout>(0x7f091e19);
                            View ovFooterBuscaRapidaSeletor = layout.FindViewById<View>(0x7f091ed9);
                            ovSpinner_CamposSeletorPopup.Visibility = ViewStates.Gone;
                            // A null or empty list shows only the empty-state panel. The list gets
                            // no adapter and no click handler, so only the buttons work.
                            if (this.objects == null || this.objects.Count == 0)
                            {
                                ovEmpty.Visibility = ViewStates.Visible;
                                ovTXT_Seletor.Visibility = ViewStates.Gone;
                                ovFooterBuscaRapidaSeletor.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                // More than five items turns on quick search: paddings are
                                // removed, the text box and footer are shown, and the box is wired
                                // to the filter. For example, six areas show the search box, while
                                // five hide it along with the croqui row.
                                if (this.objects.Count > 5)
                                {
                                    ovTableRow_CroquiPropriedade.SetPadding(0, 0, 0, 0);
                                    ovLinearLayout_Seletor.SetPadding(0, 0, 0, 0);
                                    ovTXT_Seletor.Visibility = ViewStates.Visible;
                                    ovSpinner_CamposSeletorPopup.Visibility = ViewStates.Gone;
                                    ovFooterBuscaRapidaSeletor.Visibility = ViewStates.Visible;
                                    ovTXT_Seletor.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>(filtro.OnFiltroAlterado);
                                }
                                else
                                {
                                    ovTXT_Seletor.Visibility = ViewStates.Gone;
                                    ovFooterBuscaRapidaSeletor.Visibility = ViewStates.Gone;
                                    ovTableRow_CroquiPropriedade.Visibility = ViewStates.Gone;
                                }
                                // Every object must be a Croquiarea. A failed Cast throws, the
                                // catch swallows it, and the dialog is not shown.
                                filtro.lv.Adapter = new CapturarCroquiAdapter(activity, this.objects.Cast<Croquiarea>().ToList());
                                ovEmpty.Visibility = ViewStates.Gone;
                                // Each click goes to OnItemClick, which forwards it to evento.
                                filtro.lv.ItemClick += this.itemClickHandler ?? (this.itemClickHandler = new EventHandler<AdapterView.ItemClickEventArgs>(this.OnItemClick));
                            }
                            activity.alertDialogRef.Show();
                        }
                    }
                    // This is inside the try, so it runs only if the dialog was built without an
                    // exception. It runs right after Show, not when the dialog closes.
                    if (this.view != null  && this.view is EditText)
                    {
                        ((EditText) this.view).Text = oldText;
                        this.view.Enabled = true;
                    }
                }
                catch
                {
                }
                finally
                {
                    activity.SetProgressBarIndeterminateVisibility(false);
                }
            }

            /// <summary>
            /// Default close action. It dismisses the dialog that raised the click and drops the
            /// activity's reference to it.
            /// </summary>
            public void OnFechar(object sender, Android.Content.DialogClickEventArgs args)
            {
                ((AlertDialog) sender).Dismiss();
                activity.alertDialogRef = null;
            }

            /// <summary>
            /// Empties the bound EditText when there is one, then dismisses the dialog and drops
            /// the reference to it.
            /// </summary>
            public void OnLimpar(object sender, Android.Content.DialogClickEventArgs args)
            {
                if (this.view is EditText)
                {
                    ((EditText) this.view).Text = string.Empty;
                }
                ((AlertDialog)sender).Dismiss();
                activity.alertDialogRef = null;
            }

            public void OnItemClick(object s1, AdapterView.ItemClickEventArgs e1)
            {
                // Passes limpaJanela as the third argument, so the croqui handler can run it after
                // handling the pick.
                this.evento.Invoke(s1, e1, new Action(activity.limpaJanela));
            }
        }

        /// <summary>
        /// Filter state for the croqui picker: the ListView to refill, and the selector whose
        /// objects are searched.
        /// </summary>
        private sealed class FiltroCroqui<TResult>
        {
            public ListView lv;
            public SeletorCroquiPopup<TResult> seletor;
            public void OnFiltroAlterado(object sender, Android.Text.AfterTextChangedEventArgs args)
            {
                // Runs on the UI thread and rebuilds the adapter on each text change. The match is
                // a case-insensitive substring test against each item's ToString, using the
                // trimmed text. Items whose text is null or empty are left out. For example,
                // typing " Norte " keeps an area whose text is "Área Norte".
                seletor.activity.RunOnUiThread(new Action(() =>
                {
                    string chave = ((EditText) sender).Text.Trim();
                    if (seletor.objects != null)
                    {
                        this.lv.Adapter = new CapturarCroquiAdapter(seletor.activity,
                            seletor.objects.Cast<Croquiarea>()
                                .Where(s => !string.IsNullOrEmpty(s.ToString()) && s.ToString().ToLower().Contains(chave.ToLower())).ToList());
                    }
                }));
            }
        }

        /// <summary>
        /// State for the generic picker. SeletorPopupExibicao builds the dialog from these fields,
        /// and the handlers here close, clear and react to item clicks.
        /// </summary>
        private sealed class SeletorPopup<TResult>
        {
            public CRMActivity activity;
            public View view;
            public string title;
            public bool cancelable;
            public EventHandler<Android.Content.DialogClickEventArgs> eventoFechar;
            public EventHandler<Android.Content.DialogClickEventArgs> eventoLimpar;
            public IList objects;
            /// <summary>
            /// When non-null, the list is driven by a spinner of these items instead of the search
            /// box. The list objects are then treated as Estoque.
            /// </summary>
            public List<global::com.pelnedex.crm.domain.consulta.Item> objectsSubSeletor;
            /// <summary>
            /// Caps the list shown at 100 entries, both at first display and after each filter.
            /// </summary>
            public bool limitarQtdeRegistros;
            public EventHandler<AdapterView.ItemClickEventArgs> evento;
            public EventHandler<Android.Content.DialogClickEventArgs> fecharHandler;
            public EventHandler<Android.Content.DialogClickEventArgs> limparHandler;
            public EventHandler<AdapterView.ItemClickEventArgs> itemClickHandler;
            public void OnFechar(object sender, Android.Content.DialogClickEventArgs args)
            {
                ((AlertDialog) sender).Dismiss();
                activity.alertDialogRef = null;
            }

            public void OnLimpar(object sender, Android.Content.DialogClickEventArgs args)
            {
                if (this.view is EditText)
                {
                    ((EditText) this.view).Text = string.Empty;
                }
                ((AlertDialog)sender).Dismiss();
                activity.alertDialogRef = null;
            }

            public void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
            {
                // For every title except this exact string, a click also runs limpaJanela. Because
                // evento is subscribed first, it runs before this.
                if (this.title != "Vincular Agenda ao Atendimento")
                {
                    activity.limpaJanela();
                }
            }
        }

        /// <summary>
        /// Builds and shows the generic picker for seletor. objectsComQtdeLimitada is the list the
        /// filter searches when limitarQtdeRegistros is on. It is kept apart from seletor.objects,
        /// which is cut to 100 entries below.
        /// </summary>
        private sealed class SeletorPopupExibicao<TResult>
        {
            public IList objectsComQtdeLimitada;
            public SeletorPopup<TResult> seletor;
            public void Exibir()
            {
                try
                {
                    // Same loading-state handling as in the croqui picker. The progress indicator
                    // is turned off in finally, and the EditText is restored only when building
                    // succeeds.
                    seletor.activity.SetProgressBarIndeterminateVisibility(true);
                    string oldText = null;
                    if (this.seletor.view != null && this.seletor.view is EditText)
                    {
                        ISpanned loading = Android.Text.Html.FromHtml(string.Format("<i>{0}</i>", Android.App.Application.Context.GetString(0x7f0d01d9)));
                        this.seletor.view.Enabled = false;
                        oldText = ((EditText)this.seletor.view).Text;
                        ((EditText)this.seletor.view).TextFormatted = loading;
                    }
                    seletor.activity.limpaJanela();
                    using (LayoutInflater inflater = this.seletor.view == null ? seletor.activity.LayoutInflater : LayoutInflater.From(Android.App.Application.Context))
                    {
                        using (View layout = inflater.Inflate(0x7f0b03f4, null))
                        {
                            seletor.activity.alertDialogRef = new AlertDialog.Builder(seletor.activity).Create();
                            seletor.activity.alertDialogRef.SetView(layout);
                            seletor.activity.alertDialogRef.SetTitle(this.seletor.title);
                            seletor.activity.alertDialogRef.SetCancelable(this.seletor.cancelable);
                            if (this.seletor.eventoFechar == null)
                            {
                                seletor.activity.alertDialogRef.SetButton(seletor.activity.GetString(0x7f0d0042), this.seletor.fecharHandler ?? (this.seletor.fecharHandler = new EventHandler<Android.Content.DialogClickEventArgs>(this.seletor.OnFechar)));
                            }
                            else
                            {
                                seletor.activity.alertDialogRef.SetButton(seletor.activity.GetString(0x7f0d0042), this.seletor.eventoFechar);
                            }
                            // Same clear-button test as in the croqui picker. The caller's
                            // handlers run before seletor.OnLimpar, which is appended to
                            // eventoLimpar.
                            if (this.seletor.eventoLimpar != null && ((((this.seletor.view is CustomFormEditText && !((CustomFormEditText) this.seletor.view).attr_isRequired)) || this.seletor.view is EditText) && !string.IsNullOrEmpty(((EditText) this.seletor.view).Text)))
                            {
                                seletor.eventoLimpar = seletor.eventoLimpar + (seletor.limparHandler ?? (seletor.limparHandler = new EventHandler<Android.Content.DialogClickEventArgs>(this.seletor.OnLimpar)));
                                seletor.activity.alertDialogRef.SetButton2(seletor.activity.GetString(0x7f0d0054), seletor.eventoLimpar);
                            }
                            TableRow ovTableRow_CroquiPropriedade = layout.FindViewById<TableRow>(0x7f0919db);
                            LinearLayout ovLinearLayout_Seletor = layout.FindViewById<LinearLayout>(0x7f0919d9);
                            EditText ovTXT_Seletor = layout.FindViewById<EditText>(0x7f0919dc);
                            Spinner ovSpinner_CamposSeletorPopup = layout.FindViewById<Spinner>(0x7f0919da);
                            ListView lv = layout.FindViewById<ListView>(0x7f0919d6);
                            LinearLayout ovEmpty = layout.FindViewById<LinearLayout>(0x7f091e19);
                            View ovFooterBuscaRapidaSeletor = layout.FindViewById<View>(0x7f091ed9);
                            ovSpinner_CamposSeletorPopup.Visibility = ViewStates.Gone;
                            // A null or empty list shows the empty-state panel and wires no list
                            // click handlers. The sub-selector spinner below can still be set up.
                            if (this.seletor.objects == null || this.seletor.objects.Count == 0)
                            {
                                ovEmpty.Visibility = ViewStates.Visible;
                                ovTXT_Seletor.Visibility = ViewStates.Gone;
                                ovFooterBuscaRapidaSeletor.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                // With a sub-selector the list is not filled here. The spinner's
                                // selection handler fills it.
                                if (this.seletor.objectsSubSeletor == null)
                                {
                                    if (this.seletor.objects.Count > 5)
                                    {
                                        ovTableRow_CroquiPropriedade.SetPadding(0, 0, 0, 0);
                                        ovLinearLayout_Seletor.SetPadding(0, 0, 0, 0);
                                        ovTXT_Seletor.Visibility = ViewStates.Visible;
                                        ovSpinner_CamposSeletorPopup.Visibility = ViewStates.Gone;
                                        ovFooterBuscaRapidaSeletor.Visibility = ViewStates.Visible;
                                        // This lambda captures lv and this, so each keystroke
                                        // refilters against the current lists of the selector.
                                        ovTXT_Seletor.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>((sender, args) =>
                                        {
                                            string chave = ((EditText) sender).Text.Trim();
                                            if (this.seletor.objects != null)
                                            {
                                                if (this.seletor.limitarQtdeRegistros)
                                                {
                                                    // The limited path searches objectsComQtdeLimitada,
                                                    // then keeps the first 100 matches. For example, 250
                                                    // matches show only the first 100.
                                                    var objetosFiltrados = objectsComQtdeLimitada.Cast<object>()
                                                        .Where(s => !string.IsNullOrEmpty(s.ToString()) && s.ToString().ToLower().Contains(chave.ToLower())).ToList();

                                                    objetosFiltrados = objetosFiltrados.Cast<object>().Take(100).ToList();

                                                    lv.Adapter = getArrayAdapter(seletor.activity, objetosFiltrados);
                                                }
                                                else
                                                {
                                                    // The unlimited path searches objects with the same
                                                    // trimmed, case-insensitive substring test and shows
                                                    // every match.
                                                    lv.Adapter = CRMActivity.getArrayAdapter(seletor.activity, this.seletor.objects.Cast<object>()
                                                        .Where(s => !string.IsNullOrEmpty(s.ToString()) && s.ToString().ToLower().Contains(chave.ToLower())).ToList<object>());
                                                }
                                            }
                                        });
                                    }
                                    else
                                    {
                                        ovTXT_Seletor.Visibility = ViewStates.Gone;
                                        ovFooterBuscaRapidaSeletor.Visibility = ViewStates.Gone;
                                        ovTableRow_CroquiPropriedade.Visibility = ViewStates.Gone;
                                    }
                                    // With the limit on, 350 objects become the first 100 for the
                                    // initial display. The cut is stored back into objects.
                                    if (this.seletor.limitarQtdeRegistros && this.seletor.objects.Count > 100)
                                    {
                                       this.seletor.objects = this.seletor.objects.Cast<object>().Take(100).ToList();
                                    }

                                    // The exact title "Ração" switches to the product adapter. In
                                    // that case every object must be a Produto, or the Cast throws
                                    // and the dialog is not shown.
                                    if (seletor.title == "Ração")
                                    {
                                        lv.Adapter = new SeletorRacaoAdapter(seletor.activity, this.seletor.objects.Cast<global::com.pelnedex.crm.domain.produto.Produto>().ToList(), DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this.seletor.activity));
                                    }
                                    else
                                    {
                                        // Every other title uses the generic array adapter with
                                        // the given row layout.
                                        lv.Adapter = getArrayAdapter(seletor.activity, this.seletor.objects, 0x7f0b03fa);
                                    }
                                }

                                ovEmpty.Visibility = ViewStates.Gone;
                                // The caller's handler is added before OnItemClick, so it runs
                                // before limpaJanela.
                                lv.ItemClick += this.seletor.evento;
                                lv.ItemClick += this.seletor.itemClickHandler ?? (this.seletor.itemClickHandler = new EventHandler<AdapterView.ItemClickEventArgs>(this.seletor.OnItemClick));
                            }

                            // The sub-selector mode hides the text search and shows the spinner
                            // and footer instead. Picking a spinner entry rebuilds the list.
                            if (this.seletor.objectsSubSeletor != null)
                            {
                                ovTXT_Seletor.Visibility = ViewStates.Gone;
                                ovFooterBuscaRapidaSeletor.Visibility = ViewStates.Visible;
                                ovSpinner_CamposSeletorPopup.Visibility = ViewStates.Visible;

                                ovSpinner_CamposSeletorPopup.Adapter = getArrayAdapter(seletor.activity, this.seletor.objectsSubSeletor);

                                // Android normally raises ItemSelected for the initial selection
                                // once the spinner is laid out. That is how the list gets its
                                // first contents in this mode.
                                ovSpinner_CamposSeletorPopup.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>((sender, e) =>
                                {
                                    var item = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.consulta.Item>(e.Parent.GetItemAtPosition(e.Position));
                                    // An item id of -1 keeps the stocks with no payment condition.
                                    // Any other id keeps the stocks whose idCondicaoDePagamento
                                    // equals it.
                                    lv.Adapter = getArrayAdapter(seletor.activity, this.seletor.objects.Cast<global::com.pelnedex.crm.domain.estoque.Estoque>()
                                        .Where(s => (item.id == -1 && s.idCondicaoDePagamento == null) || s.idCondicaoDePagamento.Equals(item.id)).ToList());
                                    // Shows the empty-state panel whenever the chosen condition
                                    // leaves no stock, and hides it otherwise.
                                    if (lv.Adapter.Count == 0)
                                    {
                                        ovEmpty.Visibility = ViewStates.Visible;
                                    }
                                    else
                                    {
                                        ovEmpty.Visibility = ViewStates.Gone;
                                    }
                                });
                            }

                            seletor.activity.alertDialogRef.Show();
                        }
                    }
                    if (this.seletor.view != null && this.seletor.view is EditText)
                    {
                        ((EditText) this.seletor.view).Text = oldText;
                        this.seletor.view.Enabled = true;
                    }
                }
                catch
                {
                }
                finally
                {
                    seletor.activity.SetProgressBarIndeterminateVisibility(false);
                }
            }
        }
        /// <summary>
        /// Close and clear handlers for the asynchronous picker. Each handler first clears
        /// activity.timerCompleteSeletorPopup.
        /// </summary>
        private sealed class SeletorPopupAsync<TResult>
        {
            public CRMActivity activity;
            public EventHandler<Android.Content.DialogClickEventArgs> eventoFechar;
            public View view;
            public IList objects;
            public bool preSearch;
            /// <summary>
            /// Runs limpaJanela before dismissing the dialog, then drops the activity's reference
            /// to it.
            /// </summary>
            public void OnFechar(object sender, Android.Content.DialogClickEventArgs args)
            {
                activity.timerCompleteSeletorPopup = null;

                this.activity.limpaJanela();
                ((AlertDialog) sender).Dismiss();
                activity.alertDialogRef = null;
            }

            /// <summary>
            /// Neither dismisses the dialog nor clears alertDialogRef. Both are left to
            /// eventoFechar, which is called before limpaJanela.
            /// </summary>
            public void OnFecharComEvento(object sender, Android.Content.DialogClickEventArgs args)
            {
                activity.timerCompleteSeletorPopup = null;

                this.eventoFechar(sender, args);
                this.activity.limpaJanela();
            }

            /// <summary>
            /// Runs limpaJanela, then empties the bound EditText when there is one, then dismisses
            /// the dialog and clears alertDialogRef.
            /// </summary>
            public void OnLimpar(object sender, Android.Content.DialogClickEventArgs args)
            {
                activity.timerCompleteSeletorPopup = null;

                this.activity.limpaJanela();

                if (this.view is EditText)
                {
                    ((EditText)this.view).Text = string.Empty;
                }

                ((AlertDialog) sender).Dismiss();
                activity.alertDialogRef = null;
            }
        }

        private sealed partial class SeletorPopupAsyncViews<TResult>
        {
            /// <summary>
            /// View references and actions kept together for one asynchronous picker, next to the
            /// SeletorPopupAsync whose handlers serve it.
            /// </summary>
            public EditText ovTXT_Seletor;
            public ListView lv;
            public View convertView;
            public View customTitle;
            public LinearLayout ovEmpty;
            public SeletorPopupAsync<TResult> seletor;
            public Action acaoPrincipal;
            public Action acaoSecundaria;
        }
    }
}
