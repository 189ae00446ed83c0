/*
 * Shows the activity's search pop-ups. Each one is an AlertDialog with a search box and progress
 * bar in a custom title and a list as its body. The list is filled from a lookup passed in by the
 * caller: OnSearch calls it directly and OnSearchAsync awaits it. onSubSearchProduto instead fills
 * the list from a product repository chosen by a SeletorProdutoTela value. All three share three
 * activity fields: alertDialogRef blocks a second pop-up while one is shown, chave holds the
 * trimmed search term that every query reads, and timerCompleteSeletorPopup is a one-second
 * debounce timer. An empty term reloads at once, one character does nothing, and two or more
 * characters start or restart the debounce; because the timer fires off the UI thread, every
 * reload is posted back with RunOnUiThread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;

using Android.Media;
using Android.Util;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Integracao;
using CRM.Regras;
using Java.Lang;
using Item = com.pelnedex.crm.domain.consulta.Item;
using File = System.IO.File;
using HashMap = Java.Util.HashMap;
using System.Threading;

using Android.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Webkit;
using Android.Support.V4.Content;

using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.relatorio;
using Java.IO;
using AlertDialog = Android.App.AlertDialog;
using com.pelnedex.crm.domain.estoque;
using Estoque = com.pelnedex.crm.domain.estoque.Estoque;
using com.pelnedex.crm.domain.campanhatroca;
using com.pelnedex.crm.domain.empresa;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.arquitetura.repository.pedido;
using Refractored.Controls;
using ANDROID = Android;

namespace com.pelnedex.crm.activities
{
    public partial class CRMActivity : FragmentActivity, IDialogInterfaceOnKeyListener
    {
        /// <summary>
        /// Handler signature taking the list's sender, the item-click arguments and an Action named
        /// FecharModal that closes the modal.
        /// </summary>
        public delegate void CapturarCroquiDelegate(object s1, AdapterView.ItemClickEventArgs e1, Action FecharModal);

        /// <summary>
        /// Picks which product query onSubSearchProduto runs. Only the first three values have a
        /// case in its switches; for Pedido or Consulta no query runs and the adapter is built from
        /// a null objects.
        /// </summary>
        public enum SeletorProdutoTela
        {
            /// <summary>
            /// Needs parametros[0] and parametros[1], and each load also passes chave to the
            /// campaign repository.
            /// </summary>
            CAMPANHATROCA = 0,
            /// <summary>
            /// Reads an optional id from view.Tag and never passes the search term, so every reload
            /// returns the same list.
            /// </summary>
            PRODUTOS_SUPERIORES = 1,
            /// <summary>
            /// Reads a pair of optional ids from view.Tag; only the debounced reload passes chave
            /// to the repository.
            /// </summary>
            PRODUTOS_VENDEDOR = 2,
            // Pedido and Consulta (from CRMActivity.SeletorLista) name the screen that opens the product selector.
            Pedido = 3,
            Consulta = 4,
        }

        /// <summary>
        /// Opens a search pop-up whose list is filled by function, called with the current search
        /// term. Only one pop-up may be open at a time: alertDialogRef stays set until the pop-up
        /// is closed, and while it is set this method returns without doing anything.
        /// </summary>
        private void OnSearch(View view, string titulo, Func<string, IList> function)
        {
            if (alertDialogRef != null)
            {
                return;
            }
            try
            {
                LayoutInflater factory = LayoutInflater.From(this);
                // limpaJanela runs before the first lookup, which is then called with whatever
                // chave holds at that point.
                limpaJanela();

                IList objects = function(chave);

                // The title layout carries the title text, the search box and progress bar, while
                // seletor_list carries the ListView. Both are found by resource id, so those
                // layouts must keep these ids.
                View customTitle = factory.Inflate(Resource.Layout.seletor_list_model, null);
                customTitle.FindViewById<TextView>(Resource.Id.txTitle).Text = titulo;
                View convertView = factory.Inflate(Resource.Layout.seletor_list, null);
                EditText ovTXT_Seletor = customTitle.FindViewById<EditText>(Resource.Id.TXT_Seletor);
                ListView lv = convertView.FindViewById<ListView>(Resource.Id.lvSeletor);
                lv.Adapter = getArrayAdapter(this, objects);

                // Runs after every edit. The trimmed text is stored in the shared chave, so a
                // timer that fires later queries the newest term and not the one that started it.
                ovTXT_Seletor.AfterTextChanged += (sender, args) =>
                {
                    chave = ovTXT_Seletor.Text.Trim();

                    // An empty term skips the debounce and reloads immediately; for example,
                    // erasing "ab" brings back the list for an empty key.
                    if (chave.Length == 0)
                    {
                        try
                        {
                            // The reload is queued on the UI thread. The progress bar is shown
                            // around the lookup and hidden again on both success and failure.
                            RunOnUiThread(() =>
                            {
                                try
                                {
                                    lv = convertView.FindViewById<ListView>(Resource.Id.lvSeletor);
                                    customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Visible;
                                    objects = function(chave);
                                    lv.Adapter = getArrayAdapter(this, objects);
                                    customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                }
                                catch
                                {
                                    customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                }
                            });
                        }
                        catch
                        {
                            customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                        }
                        return;
                    }

                    // A single character triggers no query and leaves the current list as it is.
                    if (chave.Length < 2)
                        return;

                    // Debounce: typing "a", "ab" and "abc" quickly creates the timer at "ab" and
                    // only calls Start again at "abc". When it fires, the query reads chave as
                    // "abc", so one query runs with the latest term.
                    if (timerCompleteSeletorPopup == null)
                    {
                        ArrayAdapter adapter = null;
                        timerCompleteSeletorPopup = new System.Timers.Timer();
                        timerCompleteSeletorPopup.Interval = 1000;

                        // Elapsed runs on a thread-pool thread. Clearing the field first lets the
                        // next keystroke build a new timer.
                        timerCompleteSeletorPopup.Elapsed += delegate
                        {
                            timerCompleteSeletorPopup.Stop();
                            timerCompleteSeletorPopup = null;

                            // A reload runs only while objects holds a list. Inside, a null result
                            // is swapped for an empty list, so later keystrokes keep triggering
                            // reloads.
                            if (objects != null)
                            {
                                try
                                {
                                    RunOnUiThread(() =>
                                    {
                                        try
                                        {
                                            customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Visible;

                                            objects = function(chave);

                                            if (objects == null)
                                                objects = new List<object>();

                                            adapter = getArrayAdapter(this, objects);

                                            // A fresh adapter replaces the old one instead of
                                            // changing the old one's data.
                                            lv.Adapter = adapter;

                                            adapter.NotifyDataSetChanged();

                                            customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                        }
                                        catch (System.Exception)
                                        {
                                            customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                        }
                                    });
                                }
                                catch (System.Exception)
                                {
                                    // If posting the reload itself throws, hiding the progress bar
                                    // is posted separately.
                                    RunOnUiThread(() =>
                                    {
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                    });
                                }
                            }
                        };
                    }

                    timerCompleteSeletorPopup.EndInit();
                    timerCompleteSeletorPopup.Start();
                };

                // OK only closes the pop-up. Limpar also empties the field that opened it when
                // that field is an EditText. Both clear alertDialogRef so the next search can
                // open.
                AlertDialog.Builder builderWithItems = new AlertDialog.Builder(this);
                builderWithItems.SetNegativeButton("OK", delegate (object sender, DialogClickEventArgs args)
                {
                    ((Dialog)sender).Dismiss();
                    alertDialogRef = null;
                });
                builderWithItems.SetNeutralButton("Limpar", delegate (object sender, DialogClickEventArgs args)
                {
                    if (view is EditText)
                        ((EditText)view).Text = string.Empty;
                    ((Dialog)sender).Dismiss();
                    alertDialogRef = null;
                });
                builderWithItems.SetView(convertView);
                builderWithItems.SetCustomTitle(customTitle);
                // Show returns the live dialog, and keeping it here makes the guard at the top
                // block any second pop-up.
                alertDialogRef = builderWithItems.Show();
                // Also clears the reference on dismissals that bypass the buttons, such as the
                // back key or a touch outside, so the guard does not stay set after the pop-up is
                // gone.
                alertDialogRef.DismissEvent += delegate { alertDialogRef = null; };
                // A click drops the timer reference, so the next text change builds a new timer,
                // and calls limpaJanela.
                lv.ItemClick += delegate
                {
                    timerCompleteSeletorPopup = null;
                    limpaJanela();
                };
            }
            catch (System.Exception e)
            {
                // Errors from the first lookup or from building the dialog are logged through
                // logError. If the error comes before Show, no pop-up appears and alertDialogRef
                // stays null.
                logError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Same flow as OnSearch, except the lookup returns Task&lt;IList&gt; and every call is
        /// awaited. The pop-up appears only after the first lookup finishes.
        /// </summary>
        private async Task OnSearchAsync(View view, string titulo, Func<string, Task<IList>> function)
        {
            if (alertDialogRef != null)
            {
                return;
            }
            try
            {
                LayoutInflater factory = LayoutInflater.From(this);
                limpaJanela();

                IList objects = await function(chave);

                View customTitle = factory.Inflate(Resource.Layout.seletor_list_model, null);
                customTitle.FindViewById<TextView>(Resource.Id.txTitle).Text = titulo;
                View convertView = factory.Inflate(Resource.Layout.seletor_list, null);
                EditText ovTXT_Seletor = customTitle.FindViewById<EditText>(Resource.Id.TXT_Seletor);
                ListView lv = convertView.FindViewById<ListView>(Resource.Id.lvSeletor);
                lv.Adapter = getArrayAdapter(this, objects);

                ovTXT_Seletor.AfterTextChanged += (sender, args) =>
                {
                    chave = ovTXT_Seletor.Text.Trim();

                    if (chave.Length == 0)
                    {
                        try
                        {
                            // The async lambda runs as a fire-and-forget Action. Failures after
                            // the await land in the inner catch; the outer catch only sees
                            // failures to post.
                            RunOnUiThread(async () =>
                            {
                                try
                                {
                                    lv = convertView.FindViewById<ListView>(Resource.Id.lvSeletor);
                                    customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Visible;
                                    objects = await function(chave);
                                    lv.Adapter = getArrayAdapter(this, objects);
                                    customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                }
                                catch
                                {
                                    customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                }
                            });
                        }
                        catch
                        {
                            customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                        }
                        return;
                    }

                    if (chave.Length < 2)
                        return;

                    if (timerCompleteSeletorPopup == null)
                    {
                        ArrayAdapter adapter = null;
                        timerCompleteSeletorPopup = new System.Timers.Timer();
                        timerCompleteSeletorPopup.Interval = 1000;

                        timerCompleteSeletorPopup.Elapsed += delegate
                        {
                            timerCompleteSeletorPopup.Stop();
                            timerCompleteSeletorPopup = null;

                            // A reload runs only while objects is non-null, which is the same rule
                            // as in OnSearch.
                            if (objects != null)
                            {
                                try
                                {
                                    // Elapsed fires off the UI thread, so the awaited lookup and
                                    // the adapter swap are posted to it.
                                    RunOnUiThread(async () =>
                                    {
                                        try
                                        {
                                            customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Visible;

                                            objects = await function(chave);

                                            // Only the adapter receives the empty list. objects
                                            // keeps a null result, so the next debounced reload is
                                            // skipped until an empty term reloads objects.
                                            adapter = getArrayAdapter(this, objects ?? new List<object>());

                                            lv.Adapter = adapter;

                                            adapter.NotifyDataSetChanged();

                                            customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                        }
                                        catch (System.Exception)
                                        {
                                            customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                        }
                                    });
                                }
                                catch (System.Exception)
                                {
                                    RunOnUiThread(() =>
                                    {
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                    });
                                }
                            }
                        };
                    }

                    timerCompleteSeletorPopup.EndInit();
                    timerCompleteSeletorPopup.Start();
                };

                AlertDialog.Builder builderWithItems = new AlertDialog.Builder(this);
                builderWithItems.SetNegativeButton("OK", delegate (object sender, DialogClickEventArgs args)
                {
                    ((Dialog)sender).Dismiss();
                    alertDialogRef = null;
                });
                builderWithItems.SetNeutralButton("Limpar", delegate (object sender, DialogClickEventArgs args)
                {
                    if (view is EditText)
                        ((EditText)view).Text = string.Empty;
                    ((Dialog)sender).Dismiss();
                    alertDialogRef = null;
                });
                builderWithItems.SetView(convertView);
                builderWithItems.SetCustomTitle(customTitle);
                alertDialogRef = builderWithItems.Show();
                // Clears the guard on dismissals that bypass the OK and Limpar buttons.
                alertDialogRef.DismissEvent += delegate { alertDialogRef = null; };
                // Drops the pending timer reference and clears the window after a pick, as
                // OnSearch does.
                lv.ItemClick += delegate
                {
                    timerCompleteSeletorPopup = null;
                    limpaJanela();
                };
            }
            catch (System.Exception e)
            {
                // Errors from the awaited first lookup or from building the dialog are logged
                // through logError.
                logError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Product pop-up titled "Produtos". The same three-way switch picks the query for the
        /// first load, the empty-term reload and the debounced reload. It shares the guard, chave
        /// and the debounce timer with the other two pop-ups.
        /// </summary>
        private async Task onSubSearchProduto<TResult>(View view, SeletorProdutoTela tela, params long[] parametros)
        {
            if (alertDialogRef != null)
                return;

            try
            {
                LayoutInflater factory = LayoutInflater.From(this);

                limpaJanela();

                // Stays null unless tela matches a case below.
                IList objects = null;

                View customTitle = factory.Inflate(Resource.Layout.seletor_list_model, null);
                customTitle.FindViewById<TextView>(Resource.Id.txTitle).Text = "Produtos";

                View convertView = factory.Inflate(Resource.Layout.seletor_list, null);
                LinearLayout ovEmpty = convertView.FindViewById<LinearLayout>(Resource.Id.ovEmpty);
                ListView lv = convertView.FindViewById<ListView>(Resource.Id.lvSeletor);
                // White list background, unlike the other two pop-ups.
                lv.SetBackgroundColor(Color.White);

                // The progress bar is shown before the first product query runs.
                customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Visible;

                switch (tela)
                {
                    case SeletorProdutoTela.CAMPANHATROCA:
                        // Indices 0 and 1 must be present for this screen; fewer arguments throw
                        // and end up in the outer catch.
                        objects = CampanhaTrocaRepository.Instance.GetProdutosDisponiveisPorCampanhaTroca(parametros[0], parametros[1], chave);
                        break;
                    case SeletorProdutoTela.PRODUTOS_SUPERIORES:
                        // The Tag must be null or a JavaObject<long?>. A null Tag passes a null
                        // id.
                        objects = await PedidoRepository.Instance.findProdutosSuperioresAsync(view.Tag == null ? null : ((JavaObject<long?>)view.Tag)?.Value);
                        break;
                    case SeletorProdutoTela.PRODUTOS_VENDEDOR:
                        // The Tag must be a JavaObject<Tuple<long?, long?>>. Item1 and Item2
                        // become the two ids, and the date is Contexto's current date with the
                        // time part dropped.
                        var tagget = view.Tag != null ? ((JavaObject<Tuple<long?, long?>>)view.Tag)?.Value : null;
                        objects = await PedidoRepository.Instance.findProdutosDoVendedor_ConsultaProdutoAsync(Contexto.Instance.DataHoraAtual.Date, tagget.Item1, false, tagget.Item2, null, null);
                        break;
                }

                // The first list is shown with everything the chosen query returned.
                lv.Adapter = getArrayAdapter(this, objects);

                // Treats each loaded entry as an Estoque and keeps those whose
                // idCondicaoDePagamento matches the selected Item's id. An id of -1 keeps only
                // entries with no payment condition, while an id of 5 keeps those whose condition
                // is 5.
                lv.ItemSelected += (sender, e) =>
                {
                    Item item = ObjectTypeHelper.Cast<Item>(e.Parent.GetItemAtPosition(e.Position));
                    // Each filter starts from the full objects list, not from the adapter on
                    // screen, so changing the selection never narrows the list step by step.
                    lv.Adapter = getArrayAdapter(this, ((from s in objects.Cast<Estoque>() where (item.id == -1 && s.idCondicaoDePagamento == null) || s.idCondicaoDePagamento.Equals(item.id) select s).ToList()));

                    // ovEmpty is an empty-state panel shown only when the filter leaves no rows.
                    if (lv.Adapter.Count == 0)
                        ovEmpty.Visibility = ViewStates.Visible;
                    else
                        ovEmpty.Visibility = ViewStates.Gone;
                };

                EditText ovTXT_Seletor = customTitle.FindViewById<EditText>(Resource.Id.TXT_Seletor);

                // Follows the same term rules as the other pop-ups: an empty term reloads at once,
                // one character is ignored, and longer terms go through the debounce.
                ovTXT_Seletor.AfterTextChanged += (sender, args) =>
                {
                    chave = ovTXT_Seletor.Text.Trim();

                    if (chave.Length == 0)
                    {
                        // Reloads the unfiltered product list for the selected screen with the
                        // cleared term.
                        RunOnUiThread(async () =>
                        {
                            try
                            {
                                lv = convertView.FindViewById<ListView>(Resource.Id.lvSeletor);
                                customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Visible;

                                switch (tela)
                                {
                                    case SeletorProdutoTela.CAMPANHATROCA:
                                        objects = CampanhaTrocaRepository.Instance.GetProdutosDisponiveisPorCampanhaTroca(parametros[0], parametros[1], chave);
                                        break;
                                    case SeletorProdutoTela.PRODUTOS_SUPERIORES:
                                        objects = await PedidoRepository.Instance.findProdutosSuperioresAsync(view.Tag == null ? null : ((JavaObject<long?>)view.Tag)?.Value);
                                        break;
                                    case SeletorProdutoTela.PRODUTOS_VENDEDOR:
                                        var tagget = view.Tag != null ? ((JavaObject<Tuple<long?, long?>>)view.Tag)?.Value : null;
                                        // Passes null for the last two arguments, so this reload
                                        // does not filter by text.
                                        objects = await PedidoRepository.Instance.findProdutosDoVendedor_ConsultaProdutoAsync(Contexto.Instance.DataHoraAtual.Date, tagget.Item1, false, tagget.Item2, null, null);
                                        break;
                                }

                                lv.Adapter = getArrayAdapter(this, objects);

                                customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                            }
                            catch
                            {
                                customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                            }
                        });
                        return;
                    }

                    if (chave.Length < 2)
                        return;

                    if (timerCompleteSeletorPopup == null)
                    {
                        ArrayAdapter adapter = null;
                        timerCompleteSeletorPopup = new System.Timers.Timer();
                        timerCompleteSeletorPopup.Interval = 1000;

                        // Runs on a thread-pool thread once the term has been unchanged for one
                        // second.
                        timerCompleteSeletorPopup.Elapsed += delegate
                        {
                            timerCompleteSeletorPopup.Stop();
                            timerCompleteSeletorPopup = null;

                            // Skipped when the previous load returned null.
                            if (objects != null)
                            {
                                try
                                {
                                    RunOnUiThread(async () =>
                                    {
                                        try
                                        {
                                            customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Visible;

                                            switch (tela)
                                            {
                                                case SeletorProdutoTela.CAMPANHATROCA:
                                                    objects = CampanhaTrocaRepository.Instance.GetProdutosDisponiveisPorCampanhaTroca(parametros[0], parametros[1], chave);
                                                    break;
                                                case SeletorProdutoTela.PRODUTOS_SUPERIORES:
                                                    objects = await PedidoRepository.Instance.findProdutosSuperioresAsync(view.Tag == null ? null : ((JavaObject<long?>)view.Tag)?.Value);
                                                    break;
                                                case SeletorProdutoTela.PRODUTOS_VENDEDOR:
                                                    var tagget = view.Tag != null ? ((JavaObject<Tuple<long?, long?>>)view.Tag)?.Value : null;
                                                    // Only this call passes chave to the vendor query,
                                                    // so typed text filters this screen only after the
                                                    // debounce.
                                                    objects = await PedidoRepository.Instance.findProdutosDoVendedor_ConsultaProdutoAsync(Contexto.Instance.DataHoraAtual.Date, tagget.Item1, false, tagget.Item2, chave);
                                                    break;
                                            }

                                            // The adapter is replaced and notified on the UI
                                            // thread.
                                            adapter = getArrayAdapter(this, objects);

                                            lv.Adapter = adapter;

                                            adapter.NotifyDataSetChanged();

                                            customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                        }
                                        catch
                                        {
                                            customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                        }
                                    });
                                }
                                catch
                                {
                                    // If posting the reload throws, hiding the progress bar is
                                    // posted separately.
                                    RunOnUiThread(() =>
                                    {
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Invisible;
                                    });
                                }
                            }
                        };
                    }

                    timerCompleteSeletorPopup.EndInit();
                    timerCompleteSeletorPopup.Start();
                };

                AlertDialog.Builder builderWithItems = new AlertDialog.Builder(this);

                // OK only closes the pop-up. Limpar also empties the calling EditText. Both free
                // the guard for the next pop-up.
                builderWithItems.SetNegativeButton("OK", delegate (object sender, DialogClickEventArgs args)
                {
                    ((Dialog)sender).Dismiss();
                    alertDialogRef = null;
                });
                builderWithItems.SetNeutralButton("Limpar", delegate (object sender, DialogClickEventArgs args)
                {
                    if (view is EditText)
                        ((EditText)view).Text = string.Empty;

                    ((Dialog)sender).Dismiss();
                    alertDialogRef = null;
                });

                builderWithItems.SetView(convertView);
                builderWithItems.SetCustomTitle(customTitle);
                // Storing the shown dialog keeps any other pop-up from opening while this one is
                // visible.
                alertDialogRef = builderWithItems.Show();
                // Frees the guard however the dialog is closed.
                alertDialogRef.DismissEvent += delegate { alertDialogRef = null; };

                // Drops the debounce timer reference and clears the window after a product is
                // picked.
                lv.ItemClick += delegate
                {
                    timerCompleteSeletorPopup = null;

                    limpaJanela();
                };

            }
            catch (System.Exception e)
            {
                // Errors here are written to the Android log under the tag "error" instead of
                // going through logError.
                Android.Util.Log.Error("error", e.Message);
            }
        }

    }
}
