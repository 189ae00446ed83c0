/*
 * Four CRMActivity methods each open a modal search dialog built from the same selector layout.
 * Each lists objects through getArrayAdapter and queries a repository again as the user types.
 * Clearing the box reloads the list with no key at once, and one or two characters start no new
 * search. Three or more characters arm the shared timerCompleteSeletorPopup field, whose Elapsed
 * handler runs off the UI thread and returns through RunOnUiThread to await the keyed query and
 * replace the adapter. The dialog is kept in alertDialogRef, and an item click drops the timer and
 * calls limpaJanela.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.estoque;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace com.pelnedex.crm.activities
{
    public partial class CRMActivity : FragmentActivity, IDialogInterfaceOnKeyListener
	{
		/// <summary>
		/// Product picker for the current order: searches are scoped by RegraPedido.pedido's
		/// payment condition and RegraAtendimento.atendimento's start date, plus an optional long
		/// id carried in view.Tag. When preSearch is true and an order exists, the text in the box
		/// at the moment of an item click is saved to the order's ultimaConsultaItem.
		/// </summary>
		protected void seleciona(System.Collections.IList objects, TextView view, bool preSearch = false)
		{
			AlertDialog.Builder builderSingle = new AlertDialog.Builder(this);
			Android.Views.View convertView = LayoutInflater.Inflate(Resource.Layout.activity_seletor, null);
			Android.Views.View customTitle = LayoutInflater.Inflate(Resource.Layout.activity_seletor_titulo, null);
			builderSingle.SetView(convertView);
			builderSingle.SetCustomTitle(customTitle);

			// Cancel dismisses and resets alertDialogRef, so later checks of that field no longer
			// see this dialog.
			builderSingle.SetNegativeButton(Resource.String.general_cancel, delegate (object sender, DialogClickEventArgs args)
			{
				((AlertDialog)sender).Dismiss();
				alertDialogRef = null;
			});
			// The positive button acts as Clear: it empties the target only when it is an
			// EditText, and a plain TextView keeps its text.
			builderSingle.SetPositiveButton(Resource.String.general_clear, delegate (object sender, DialogClickEventArgs args)
			{
				if (view is EditText)
				{
					((EditText)view).Text = string.Empty;
				}
				((AlertDialog)sender).Dismiss();
				alertDialogRef = null;
			});

			// alertDialogRef must be set here because the DismissEvent handler attached at the end
			// of the method is hooked through it.
			alertDialogRef = builderSingle.Create();
			alertDialogRef.Show();
			EditText ovTXT_Seletor = convertView.FindViewById<EditText>(Resource.Id.txt_seletor);
			ListView lv = convertView.FindViewById<ListView>(Resource.Id.listview);
			LinearLayout ovEmpty = convertView.FindViewById<LinearLayout>(Resource.Id.ovEmpty);
			// Captured by the text handler to time keystrokes with Contexto's clock. It starts at
			// DateTime's default, so unless a shorter key already stamped it, the first two-second
			// check sees a very old time.
			DateTime ultimoTextChange = default(DateTime);
            ovTXT_Seletor.AfterTextChanged += delegate
            {
                // Stopping on every keystroke cancels any pending search. The Start further down
                // then begins a new countdown, so a search fires only once typing pauses.
                if (timerCompleteSeletorPopup != null)
                {
                    timerCompleteSeletorPopup.Stop();
                }
                string chave = ovTXT_Seletor.Text.Trim();
                // An emptied box reloads the list without a key and without waiting for the timer.
                if (chave.Length == 0)
                {
                    ultimoTextChange = CRM.DAO.Contexto.Instance.DataHoraAtual;
                    this.RunOnUiThread(async () =>
                    {
                        try
                        {
                            lv = convertView.FindViewById<ListView>(Resource.Id.listview);
                            customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Visible;
                            // A null Tag gives a null id. Any other Tag must be a
                            // JavaObject<long?>, or the cast throws and the catch only hides the
                            // progress bar.
                            objects = await global::com.pelnedex.crm.arquitetura.repository.produto.ProdutoRepository.Instance.findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamentoAsync(global::com.pelnedex.crm.arquitetura.regras.pedido.RegraPedido.pedido.idCondicaoPagamento, global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.dataInicio, view.Tag == null ? default(long?) : ((JavaObject<long?>)view.Tag)?.Value);
                            lv.Adapter = getArrayAdapter(this, objects);
                            customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                        }
                        catch
                        {
                            customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                        }
                    });
                    return;
                }
                // The timer is created once and shared through a field. Its Elapsed handler
                // captures this call's views and objects; closing the dialog drops it.
                if (timerCompleteSeletorPopup == null)
                {
                    timerCompleteSeletorPopup = new Timer();
                    timerCompleteSeletorPopup.Interval = 1000;
                    // System.Timers.Timer raises Elapsed on a pool thread, so all view work goes
                    // through RunOnUiThread. Stopping first makes the auto-repeating timer fire
                    // once per Start.
                    timerCompleteSeletorPopup.Elapsed += (e, a) =>
                    {
                        timerCompleteSeletorPopup.Stop();
                        // While objects is null the timer fires without querying. A dialog opened
                        // with a null list therefore searches only after the empty-text reload has
                        // assigned one.
                        if (objects != null)
                        {
                            try
                            {
                                this.RunOnUiThread(async () =>
                                {
                                    try
                                    {
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Visible;
                                        // The key is read again from the box when the timer fires,
                                        // not taken from the keystroke that armed it. It is stored
                                        // in the class-level chave that the other selectors also
                                        // write.
                                        CRMActivity.chave = convertView.FindViewById<EditText>(Resource.Id.txt_seletor).Text.Trim();
                                        objects = await global::com.pelnedex.crm.arquitetura.repository.produto.ProdutoRepository.Instance.findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamentoPedidoAsync(CRMActivity.chave, global::com.pelnedex.crm.arquitetura.regras.pedido.RegraPedido.pedido.idCondicaoPagamento, global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.dataInicio, view.Tag == null ? default(long?) : ((JavaObject<long?>)view.Tag)?.Value);
                                        var adapter = getArrayAdapter(this, objects);
                                        lv.Adapter = adapter;
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                                        // Only this search path updates the empty-state panel. The
                                        // initial fill and the empty-text reload leave it as it
                                        // was.
                                        ovEmpty.Visibility = objects.Count == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                                    }
                                    catch
                                    {
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                                    }
                                });
                            }
                            catch
                            {
                                this.RunOnUiThread(() =>
                                {
                                    customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                                });
                            }
                        }
                    };
                    // A new timer is not enabled. This keeps it stopped until the pacing steps
                    // below pick an interval and start it.
                    timerCompleteSeletorPopup.Stop();
                }
                // Short keys only stamp the time. With the timer stopped above, nothing is
                // searched until the third character.
                if (chave.Length < 3)
                {
                    ultimoTextChange = CRM.DAO.Contexto.Instance.DataHoraAtual;
                    return;
                }
                // Pacing example: a key at t=0 s followed by one at t=1.2 s falls inside the
                // two-second window, so the search waits 1000 ms. If the next key comes at t=3.5 s
                // the window has passed, so it waits only 500 ms.
                if (ultimoTextChange.AddSeconds(2) > CRM.DAO.Contexto.Instance.DataHoraAtual)
                {
                    ultimoTextChange = CRM.DAO.Contexto.Instance.DataHoraAtual;
                    timerCompleteSeletorPopup.Interval = 1000;
                    timerCompleteSeletorPopup.Start();
                    return;
                }
                ultimoTextChange = CRM.DAO.Contexto.Instance.DataHoraAtual;
                timerCompleteSeletorPopup.Interval = 500;
                timerCompleteSeletorPopup.Start();
            };
			// Before any typing the list shows the caller's objects unfiltered.
			lv.Adapter = getArrayAdapter(this, objects);
			// Clearing the field makes the next qualifying keystroke in any selector build a new
			// timer.
			lv.ItemClick += delegate
			{
				timerCompleteSeletorPopup = null;
				limpaJanela();
				if (preSearch && global::com.pelnedex.crm.arquitetura.regras.pedido.RegraPedido.pedido != null)
				{
					global::com.pelnedex.crm.arquitetura.regras.pedido.RegraPedido.pedido.ultimaConsultaItem = ovTXT_Seletor.Text;
				}
			};
            // Treats the chosen entry as an Item and objects as Estoque records. An id of -1 keeps
            // records with no payment condition, and any other id keeps records whose
            // idCondicaoDePagamento equals it; choosing id 7 keeps only condition-7 records.
            // Objects of another type make Cast throw when ToList runs.
            lv.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                var item = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.consulta.Item>(e.Parent!.GetItemAtPosition(e.Position));
                lv.Adapter = getArrayAdapter(this, objects!.Cast<global::com.pelnedex.crm.domain.estoque.Estoque>().Where(s => (item.id == -1 && s.idCondicaoDePagamento == null) || s.idCondicaoDePagamento.Equals(item.id)).ToList());
                // The empty-state panel shows when the filter leaves nothing.
                if (lv.Adapter!.Count == 0)
                {
                    ovEmpty.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    ovEmpty.Visibility = Android.Views.ViewStates.Gone;
                }
            };
			// Any dismissal, by button or back key, stops a pending search, clears the shared
			// timer and returns focus to the field that opened the dialog.
			alertDialogRef.DismissEvent += delegate
			{
				timerCompleteSeletorPopup?.Stop();
				timerCompleteSeletorPopup = null;
				view?.RequestFocus();
			};
			ovTXT_Seletor.OnFocusChangeListener = new TextViewFocusChangeListener(this);
		}

		/// <summary>
		/// Picker for superior products: view.Tag optionally carries a long id passed to
		/// findProdutosSuperioresAsync, with the typed key added as second argument on searches.
		/// Unlike seleciona, there is no keystroke timing or focus listener, the timer is not
		/// stopped on each keystroke, and dismissal does not return focus.
		/// </summary>
		protected void selecionaProdutoSuperior(System.Collections.IList objects, Android.Views.View view)
		{
			AlertDialog.Builder builderSingle = new AlertDialog.Builder(this);
			Android.Views.View convertView = LayoutInflater.Inflate(Resource.Layout.activity_seletor, null);
			Android.Views.View customTitle = LayoutInflater.Inflate(Resource.Layout.activity_seletor_titulo, null);
			builderSingle.SetView(convertView);
			builderSingle.SetCustomTitle(customTitle);

			builderSingle.SetNegativeButton(Resource.String.general_cancel, delegate (object sender, DialogClickEventArgs args)
			{
				((AlertDialog)sender).Dismiss();
				alertDialogRef = null;
			});
			builderSingle.SetPositiveButton(Resource.String.general_clear, delegate (object sender, DialogClickEventArgs args)
			{
				if (view is EditText)
				{
					((EditText)view).Text = string.Empty;
				}
				((AlertDialog)sender).Dismiss();
				alertDialogRef = null;
			});

			alertDialogRef = builderSingle.Create();
			alertDialogRef.Show();
			EditText ovTXT_Seletor = convertView.FindViewById<EditText>(Resource.Id.txt_seletor);
			ListView lv = convertView.FindViewById<ListView>(Resource.Id.listview);
			LinearLayout ovEmpty = convertView.FindViewById<LinearLayout>(Resource.Id.ovEmpty);
			ovTXT_Seletor.AfterTextChanged += delegate
			{
				// chave is local to each keystroke call. The timer handler reads the box again
				// instead of trusting it.
				string chave = ovTXT_Seletor.Text.Trim();
				if (chave.Length == 0)
				{
					this.RunOnUiThread(async () =>
					{
						try
						{
							lv = convertView.FindViewById<ListView>(Resource.Id.listview);
							customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Visible;
							// A null Tag gives a null id. Any other Tag must be a
							// JavaObject<long?>, otherwise the catch hides the progress bar.
							objects = await PedidoRepository.Instance.findProdutosSuperioresAsync(view.Tag == null ? default(long?) : ((JavaObject<long?>)view.Tag)?.Value);
							lv.Adapter = getArrayAdapter(this, objects);
							customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
						}
						catch
						{
							customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
						}
					});
					return;
				}
				// Returning here leaves a countdown started by an earlier keystroke running. Its
				// Elapsed reads the box again, so it searches with whatever text is there when it
				// fires.
				if (chave.Length < 3)
				{
					return;
				}
				// The timer is built only once per field value and is never set to null on
				// Elapsed, so it is reused across searches until an item is clicked or the dialog closes.
				if (timerCompleteSeletorPopup == null)
				{
					// Captured by the Elapsed handler and replaced on each search, so it only ever
					// holds the latest adapter.
					ArrayAdapter adapter = null;
					timerCompleteSeletorPopup = new Timer();
					timerCompleteSeletorPopup.Interval = 1000;
					// Elapsed runs on a pool thread, so the query and all view changes are sent to
					// the UI thread.
					timerCompleteSeletorPopup.Elapsed += (e, a) =>
					{
						timerCompleteSeletorPopup.Stop();
						// While objects is null the timer fires without querying.
						if (objects != null)
						{
							try
							{
								this.RunOnUiThread(async () =>
								{
									try
									{
										customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Visible;
										// Overwrites the captured chave of the keystroke that
										// created the timer with the box text at fire time.
										chave = convertView.FindViewById<EditText>(Resource.Id.txt_seletor).Text.Trim();
										objects = await PedidoRepository.Instance.findProdutosSuperioresAsync(view.Tag == null ? default(long?) : ((JavaObject<long?>)view.Tag)?.Value, chave);
										adapter = getArrayAdapter(this, objects);
										lv.Adapter = adapter;
										customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
									}
									catch
									{
										customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
									}
								});
							}
							catch
							{
								this.RunOnUiThread(() =>
								{
									customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
								});
							}
						}
					};
				}
				// Start arms the one-second countdown. The search then uses the text present when
				// it fires, not the text at this keystroke.
				if (chave.Length > 2)
				{
					timerCompleteSeletorPopup.EndInit();
					timerCompleteSeletorPopup.Start();
					return;
				}
				timerCompleteSeletorPopup.Stop();
			};
			// Initial contents are the caller's objects, unfiltered.
			lv.Adapter = getArrayAdapter(this, objects);
			// Dropping the shared timer reference lets the next qualifying keystroke build a new
			// timer and handler.
			lv.ItemClick += delegate
			{
				timerCompleteSeletorPopup = null;
				limpaJanela();
			};
			// Dismissal stops and drops the shared timer. Unlike seleciona, focus is not moved
			// back to view.
			alertDialogRef.DismissEvent += delegate
			{
				timerCompleteSeletorPopup?.Stop();
				timerCompleteSeletorPopup = null;
			};
			// Same Item/Estoque filter as in seleciona: id -1 keeps records with no payment
			// condition, any other id keeps records whose condition matches.
			lv.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs e)
			{
				var item = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.consulta.Item>(e.Parent!.GetItemAtPosition(e.Position));
				lv.Adapter = getArrayAdapter(this, objects!.Cast<global::com.pelnedex.crm.domain.estoque.Estoque>().Where(s => (item.id == -1 && s.idCondicaoDePagamento == null) || s.idCondicaoDePagamento.Equals(item.id)).ToList());
				if (lv.Adapter!.Count == 0)
				{
					ovEmpty.Visibility = Android.Views.ViewStates.Visible;
				}
				else
				{
					ovEmpty.Visibility = Android.Views.ViewStates.Gone;
				}
			};
		}

		/// <summary>
		/// Picker for a seller's products: view.Tag optionally carries a
		/// JavaObject&lt;Tuple&lt;long?, long?&gt;&gt;, whose Item1 and Item2 are passed as
		/// idCidade and idVendedor. The query also gets today's date from Contexto and
		/// filterBySuperiores false. The typed key goes in the class-level chave field rather than
		/// a local.
		/// </summary>
		protected void selecionaLista(System.Collections.IList objects, Android.Views.View view)
        {
            AlertDialog.Builder builderSingle = new AlertDialog.Builder(this);
            Android.Views.View convertView = LayoutInflater.Inflate(Resource.Layout.activity_seletor, null);
            Android.Views.View customTitle = LayoutInflater.Inflate(Resource.Layout.activity_seletor_titulo, null);
            builderSingle.SetView(convertView);
            builderSingle.SetCustomTitle(customTitle);

            builderSingle.SetNegativeButton(Resource.String.general_cancel, delegate (object sender, DialogClickEventArgs args)
            {
                ((AlertDialog)sender).Dismiss();
                alertDialogRef = null;
            });
            builderSingle.SetPositiveButton(Resource.String.general_clear, delegate (object sender, DialogClickEventArgs args)
            {
                if (view is EditText)
                {
                    ((EditText)view).Text = string.Empty;
                }
                ((AlertDialog)sender).Dismiss();
                alertDialogRef = null;
            });

            alertDialogRef = builderSingle.Create();
            alertDialogRef.Show();
            EditText ovTXT_Seletor = convertView.FindViewById<EditText>(Resource.Id.txt_seletor);
            ListView lv = convertView.FindViewById<ListView>(Resource.Id.listview);
            LinearLayout ovEmpty = convertView.FindViewById<LinearLayout>(Resource.Id.ovEmpty);
            ovTXT_Seletor.AfterTextChanged += delegate
            {
                // Written on every keystroke. The Elapsed handler below passes this field, so it
                // searches with the text saved at the latest keystroke.
                chave = ovTXT_Seletor.Text.Trim();
                if (chave.Length == 0)
                {
                    this.RunOnUiThread(async () =>
                    {
                        try
                        {
                            lv = convertView.FindViewById<ListView>(Resource.Id.listview);
                            customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Visible;
                            // A null Tag yields null city and seller ids. The null-conditional on
                            // the cast only covers a null JavaObject, not a Tag of another type.
                            var tupla = view.Tag == null ? null : ((JavaObject<Tuple<long?, long?>>)view.Tag)?.Value;
                            objects = await global::com.pelnedex.crm.arquitetura.repository.pedido.PedidoRepository.Instance.findProdutosDoVendedor_ConsultaProdutoAsync(dataReferencia: CRM.DAO.Contexto.Instance.DataHoraAtual.Date, idCidade: tupla?.Item1, idVendedor: tupla?.Item2, filterBySuperiores: false);
                            lv.Adapter = getArrayAdapter(this, objects);
                            customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                        }
                        catch
                        {
                            customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                        }
                    });
                    return;
                }
                if (chave.Length < 3)
                {
                    return;
                }
                if (timerCompleteSeletorPopup == null)
                {
                    ArrayAdapter adapter = null;
                    timerCompleteSeletorPopup = new Timer();
                    timerCompleteSeletorPopup.Interval = 1000;
                    timerCompleteSeletorPopup.Elapsed += (e, a) =>
                    {
                        // Clearing the field right after stopping means the next qualifying
                        // keystroke builds a new timer whose handler captures the current
                        // closures.
                        timerCompleteSeletorPopup.Stop();
                        timerCompleteSeletorPopup = null;
                        // While objects is null the timer only clears itself and does not query.
                        if (objects != null)
                        {
                            try
                            {
                                this.RunOnUiThread(async () =>
                                {
                                    try
                                    {
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Visible;
                                        var tupla = view.Tag == null ? null : ((JavaObject<Tuple<long?, long?>>)view.Tag)?.Value;
                                        // Unlike the empty-text reload, this passes the shared
                                        // chave as the search key.
                                        objects = await global::com.pelnedex.crm.arquitetura.repository.pedido.PedidoRepository.Instance.findProdutosDoVendedor_ConsultaProdutoAsync(dataReferencia: CRM.DAO.Contexto.Instance.DataHoraAtual.Date, idCidade: tupla?.Item1, idVendedor: tupla?.Item2, filterBySuperiores: false, chave: chave);
                                        adapter = getArrayAdapter(this, objects);
                                        lv.Adapter = adapter;
                                        adapter.NotifyDataSetChanged();
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                                    }
                                    catch
                                    {
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                                    }
                                });
                            }
                            catch
                            {
                                this.RunOnUiThread(() =>
                                {
                                    customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                                });
                            }
                        }
                    };
                }
                if (chave.Length > 2)
                {
                    timerCompleteSeletorPopup.EndInit();
                    timerCompleteSeletorPopup.Start();
                    return;
                }
                timerCompleteSeletorPopup.Stop();
            };
            // Initial contents are the caller's objects, unfiltered.
            lv.Adapter = getArrayAdapter(this, objects);
            // Dropping the shared timer reference lets the next qualifying keystroke build a new
            // timer.
            lv.ItemClick += delegate
            {
                timerCompleteSeletorPopup = null;
                limpaJanela();
            };
            // Same Item/Estoque filter as in seleciona. The empty-state panel shows when nothing
            // matches.
            lv.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                var item = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.consulta.Item>(e.Parent!.GetItemAtPosition(e.Position));
                lv.Adapter = getArrayAdapter(this, objects!.Cast<global::com.pelnedex.crm.domain.estoque.Estoque>().Where(s => (item.id == -1 && s.idCondicaoDePagamento == null) || s.idCondicaoDePagamento.Equals(item.id)).ToList());
                if (lv.Adapter!.Count == 0)
                {
                    ovEmpty.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    ovEmpty.Visibility = Android.Views.ViewStates.Gone;
                }
            };
            ovTXT_Seletor.OnFocusChangeListener = new TextViewFocusChangeListener(this);
        }

		/// <summary>
		/// Runs the same seller-product query as selecionaLista, reading city and seller ids from a
		/// Tuple in view.Tag. The list gets an adapter only from the text handlers, not from
		/// objects when the dialog opens. On success the progress bar is set to Gone, which removes
		/// its space, while failures set it to Invisible, which keeps the space.
		/// </summary>
		protected void selecionaProdutoTela(SeletorProdutoTela tela, System.Collections.IList objects, Android.Views.View view, params object?[]? parametros)
		{
			AlertDialog.Builder builderSingle = new AlertDialog.Builder(this);
			Android.Views.View convertView = LayoutInflater.Inflate(Resource.Layout.activity_seletor, null);
			Android.Views.View customTitle = LayoutInflater.Inflate(Resource.Layout.activity_seletor_titulo, null);
			builderSingle.SetView(convertView);
			builderSingle.SetCustomTitle(customTitle);

			builderSingle.SetNegativeButton(Resource.String.general_cancel, delegate (object sender, DialogClickEventArgs args)
			{
				((AlertDialog)sender).Dismiss();
				alertDialogRef = null;
			});
			builderSingle.SetPositiveButton(Resource.String.general_clear, delegate (object sender, DialogClickEventArgs args)
			{
				if (view is EditText)
				{
					((EditText)view).Text = string.Empty;
				}
				((AlertDialog)sender).Dismiss();
				alertDialogRef = null;
			});

			alertDialogRef = builderSingle.Create();
			alertDialogRef.Show();
			EditText ovTXT_Seletor = convertView.FindViewById<EditText>(Resource.Id.txt_seletor);
			ListView lv = convertView.FindViewById<ListView>(Resource.Id.listview);
			LinearLayout ovEmpty = convertView.FindViewById<LinearLayout>(Resource.Id.ovEmpty);
            ovTXT_Seletor.AfterTextChanged += delegate
            {
                // Stored in the class-level chave shared with the other selectors.
                chave = ovTXT_Seletor.Text.Trim();
                // The empty-text reload still passes chave, which is empty here, as the key.
                if (chave.Length == 0)
                {
                    this.RunOnUiThread(async () =>
                    {
                        // A failed load hides the progress bar in the catch below.
                        try
                        {
                            customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Visible;

                            // Without a null-conditional after the cast, a Tag of another type
                            // throws here and the catch hides the progress bar.
                            var tupla = view.Tag == null ? null : ((JavaObject<Tuple<long?, long?>>)view.Tag).Value;
                            objects = await PedidoRepository.Instance.findProdutosDoVendedor_ConsultaProdutoAsync(dataReferencia: CRM.DAO.Contexto.Instance.DataHoraAtual.Date, idCidade: tupla?.Item1, idVendedor: tupla?.Item2, filterBySuperiores: false, chave: chave);

                            lv.Adapter = getArrayAdapter(this, objects);

                            customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Gone;
                        }
                        catch
                        {
                            customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                        }
                    });
                    return;
                }
                if (chave.Length < 3)
                {
                    return;
                }
                // The timer and its handler are built once per cleared field. Because Elapsed
                // clears the field, each finished search leads to a new timer on the next
                // qualifying keystroke.
                if (timerCompleteSeletorPopup == null)
                {
                    ArrayAdapter adapter = null;
                    timerCompleteSeletorPopup = new Timer();
                    timerCompleteSeletorPopup.Interval = 1000;
                    timerCompleteSeletorPopup.Elapsed += (e, a) =>
                    {
                        timerCompleteSeletorPopup.Stop();
                        // Clearing the field before the query lets typing during the await start a
                        // new timer and a new search.
                        timerCompleteSeletorPopup = null;
                        if (objects != null)
                        {
                            try
                            {
                                this.RunOnUiThread(async () =>
                                {
                                    try
                                    {
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Visible;

                                        // Reads the box again when the timer fires, so the key
                                        // reflects text typed after the arming keystroke.
                                        chave = ovTXT_Seletor.Text.Trim();
                                        var tupla = view.Tag == null ? null : ((JavaObject<Tuple<long?, long?>>)view.Tag).Value;
                                        objects = await PedidoRepository.Instance.findProdutosDoVendedor_ConsultaProdutoAsync(dataReferencia: CRM.DAO.Contexto.Instance.DataHoraAtual.Date, idCidade: tupla?.Item1, idVendedor: tupla?.Item2, filterBySuperiores: false, chave: chave);
                                        adapter = getArrayAdapter(this, objects);
                                        lv.Adapter = adapter;

                                        // Gone is used on success, while the catch blocks use
                                        // Invisible.
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Gone;
                                    }
                                    catch
                                    {
                                        customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                                    }
                                });
                            }
                            catch
                            {
                                this.RunOnUiThread(() =>
                                {
                                    customTitle.FindViewById<ProgressBar>(Resource.Id.seletor_produto_progress).Visibility = Android.Views.ViewStates.Invisible;
                                });
                            }
                        }
                    };
                }
                if (chave.Length > 2)
                {
                    timerCompleteSeletorPopup.EndInit();
                    timerCompleteSeletorPopup.Start();
                    return;
                }
                timerCompleteSeletorPopup.Stop();
            };
            // Clears the shared timer reference and calls limpaJanela. There is no DismissEvent
            // handler in this method, so closing the dialog leaves the field as it is.
            lv.ItemClick += delegate
			{
				timerCompleteSeletorPopup = null;
				limpaJanela();
			};
            // Same Item/Estoque filter as in seleciona: id -1 keeps records with no payment
            // condition, any other id keeps records whose condition matches, and the empty-state
            // panel shows when nothing remains.
            lv.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                var item = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.consulta.Item>(e.Parent!.GetItemAtPosition(e.Position));
                lv.Adapter = getArrayAdapter(this, objects!.Cast<global::com.pelnedex.crm.domain.estoque.Estoque>().Where(s => (item.id == -1 && s.idCondicaoDePagamento == null) || s.idCondicaoDePagamento.Equals(item.id)).ToList());
                if (lv.Adapter!.Count == 0)
                {
                    ovEmpty.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    ovEmpty.Visibility = Android.Views.ViewStates.Gone;
                }
            };
			ovTXT_Seletor.OnFocusChangeListener = new TextViewFocusChangeListener(this);
		}
	}
}
