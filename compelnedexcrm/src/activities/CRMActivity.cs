/*
 * Builds and shows modal list-picker dialogs for the activity from one shared selector layout: a
 * custom title, a cancel button, an optional clear button, a filter box, an optional sub-selector
 * spinner and a list. Each variant first dismisses the current window through limpaJanela, keeps
 * the new dialog in alertDialogRef and closes it again after the caller's item-click handler runs.
 * The variants differ in what the filter does: refresh stock data of listed order items after a
 * pause, rebuild the list on every change, recompute the shared chave field, or run a limited
 * database query once typing settles. Errors during setup are swallowed and answered by clearing
 * the window, while the handlers wired here run later, outside that catch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using com.pelnedex.crm.arquitetura;
using Android.Support.V4.App;
using com.pelnedex.crm.arquitetura.regras.pedido;

namespace com.pelnedex.crm.activities
{
	public partial class CRMActivity : FragmentActivity, IDialogInterfaceOnKeyListener
	{
		/// <summary>
		/// Opens a picker in which typing in the filter waits for a one-second pause and then
		/// refreshes stock and reservation values of the listed items in place instead of narrowing
		/// the list. preSearch seeds the filter with the current order's last item query and keeps
		/// the filter shown for short lists; forcarSeletorVisivel keeps the filter shown when
		/// objects is null or empty.
		/// </summary>
		public void abreSeletorPopup2<TResult>(string title, IList objects, bool preSearch, Android.Views.View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, List<domain.consulta.Item> objectsSubSeletor = null, bool cancelable = true, Action<object, AdapterView.ItemClickEventArgs> eventoFinalExecusao = null, bool forcarSeletorVisivel = false)
		{
			try
			{
				// While DroidUtils.consultando is true no dialog is built, but the key listener
				// and eventoFinalExecusao below still run against whatever alertDialogRef already
				// holds; if that is null the exception lands in the catch and limpaJanela runs.
				if (!DroidUtils.consultando)
				{
					// Dismisses any previous picker first so that alertDialogRef, shared by every
					// variant here, refers to the dialog built now.
					limpaJanela();
					// With no anchor view the activity's own inflater is used, otherwise one built
					// from the application context.
					var convertView = (view == null) ? LayoutInflater : LayoutInflater.From(Android.App.Application.Context);
					var layout = convertView.Inflate(Resource.Layout.window_pedido_seletor2, null);

					var customTitle = Android.Views.View.Inflate(this, Resource.Layout.window_title, null);

					alertDialogRef = new AlertDialog.Builder(this).Create();
					alertDialogRef.SetView(layout);
					alertDialogRef.SetCustomTitle(customTitle);
					alertDialogRef.SetCancelable(cancelable);

					var alertTitle = customTitle.FindViewById<TextView>(Resource.Id.alertTitle);
					alertTitle.Text = title;

					// A caller-supplied close handler replaces the default one, so it has to clear
					// the window itself if the dialog should go away.
					if (eventoFechar == null)
					{
						alertDialogRef.SetButton(GetString(Resource.String.cancel), (s, ev) =>
						{
							limpaJanela();
						});
					}
					else
						alertDialogRef.SetButton(GetString(Resource.String.cancel), eventoFechar);

					// Reads as (optional CustomFormEditText or any EditText) with non-empty text,
					// so the clear button appears only when the anchor field holds a value.
					// Appending limpaJanela builds a new combined delegate: the caller's handler
					// runs first, then the dialog closes, and the caller's own delegate stays
					// unchanged.
					if (eventoLimpar != null)
						if (view is CustomFormEditText && !((CustomFormEditText)view).attr_isRequired || view is EditText)
							if (!((TextView)view).Text.IsNullOrEmpty())
							{
								eventoLimpar += (s, ev) =>
								 {
									 limpaJanela();
								 };

								alertDialogRef.SetButton2(GetString(Resource.String.clear), eventoLimpar);
							}

					var ovTableRow = layout.FindViewById<TableRow>(Resource.Id.ovTableRow);
					var ovLinearLayout = layout.FindViewById<LinearLayout>(Resource.Id.ovLinearLayout);
					var ovTXT_Seletor = layout.FindViewById<EditText>(Resource.Id.ovTXT_Seletor);

					// Applied only when preSearch is set and an order is active; a null last query
					// becomes an empty string.
					if (preSearch && RegraPedido.pedido != null)
						ovTXT_Seletor.Text = RegraPedido.pedido.ultimaConsultaItem ?? "";

					var spinner = layout.FindViewById<Spinner>(Resource.Id.ovOptionSearch);
					ListView lv = layout.FindViewById<ListView>(Resource.Id.ovConsulta);
					var ovEmpty = layout.FindViewById<LinearLayout>(Resource.Id.ovEmpty);
					var line = layout.FindViewById<Android.Views.View>(Resource.Id.OVLine);
					spinner.Visibility = ViewStates.Gone;

					// A null or empty list shows the empty placeholder and hides the filter unless
					// forcarSeletorVisivel is set, and that visibility decides below whether the
					// filter handler is wired.
					if (objects == null || objects.Count == 0)
					{
						if (!forcarSeletorVisivel)
						{
							ovEmpty.Visibility = ViewStates.Visible;
							ovTXT_Seletor.Visibility = ViewStates.Gone;
							line.Visibility = ViewStates.Gone;
						}
					}
					else
					{
						// The filter row is hidden only with no sub-selector, five or fewer items
						// and preSearch false: three items without preSearch hides it, while three
						// items with preSearch, or six items, keep it.
						if (objectsSubSeletor == null && !((objects.Count > 5) | preSearch))
						{
							ovTXT_Seletor.Visibility = ViewStates.Gone;
							line.Visibility = ViewStates.Gone;
							ovTableRow.Visibility = ViewStates.Gone;
						}

						ovEmpty.Visibility = ViewStates.Gone;
					}

					// Set whether or not objects is empty; getArrayAdapter receives the list
					// exactly as given.
					lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.window_pedido_seletor_itens2);

					ovTableRow.SetPadding(0, 0, 0, 0);
					ovLinearLayout.SetPadding(0, 0, 0, 0);

					// Gone here means one of the branches above hid the filter; otherwise the
					// filter is shown and gets the pause-based handler.
					if (ovTXT_Seletor.Visibility != ViewStates.Gone)
					{
						ovTXT_Seletor.Visibility = ViewStates.Visible;
						spinner.Visibility = ViewStates.Gone;
						line.Visibility = ViewStates.Visible;
						// Captured by the handler below and overwritten on each change, so the
						// check sees the time of the latest keystroke.
						var ultimoTextChange = Contexto.Instance.DataHoraAtual;

						// Each change schedules a check one second later, and only a check that
						// finds more than one second since the latest change does the work. Typing
						// at 0.0 s and 0.5 s makes the first check, near 1.0 s, see 0.5 s and
						// skip, while the second, just after 1.5 s, goes ahead.
						ovTXT_Seletor.AfterTextChanged += (sender, args) =>
						{
							var textoParaComparacao = args.Editable.ToString();
							ultimoTextChange = Contexto.Instance.DataHoraAtual;

							Task tarefa = Task.Delay(1000);
							tarefa.ContinueWith((t) =>
							{
								if ((Contexto.Instance.DataHoraAtual - ultimoTextChange).TotalSeconds > 1 && ((EditText)sender) != null)
									RunOnUiThread(async () =>
									{
										// Runs on the UI thread because it changes list items and
										// the adapter; each item is cast to ItemPedido, passed to
										// RegraPedido.atualizaEstoqueReservaRepresentante, and the
										// returned values are copied into the same object with
										// ObjectUtils.updateProperties before it is stored back.
										for (int i = 1; i < objects.Count; i++)
										{
											var item = objects[i];
											var itemAtualizado = RegraPedido.atualizaEstoqueReservaRepresentante(((domain.pedido.ItemPedido)objects[i]));
											ObjectUtils.updateProperties(ref item, itemAtualizado);
											objects[i] = item;

											// Yields between items so the UI thread is not held
											// for the whole list.
											await Task.Delay(1);
										}

										((BaseAdapter)lv.Adapter).NotifyDataSetChanged();
									});
							}).ConfigureAwait(false);
						};
					}

					// The caller's handler is subscribed first, so it sees the click before
					// limpaJanela closes the dialog.
					lv.ItemClick += evento;
					lv.ItemClick += (s, ev) => limpaJanela();

					// The sub-selector swaps the filter box for the spinner; choosing an entry
					// scrolls the list to the index held in its Chave, so a Chave of "12" selects
					// row 12. int.Parse throws on a non-numeric key, and since the handler runs
					// after this method returns, that error is not caught here.
					if (objectsSubSeletor != null)
					{
						ovTXT_Seletor.Visibility = ViewStates.Gone;
						line.Visibility = ViewStates.Visible;
						spinner.Visibility = ViewStates.Visible;
						spinner.Adapter = getArrayAdapter(this, objectsSubSeletor, null);
						spinner.ItemSelected += (s, args) =>
						{
							var item = (CRM.Entidades.Item)spinner.GetItemAtPosition((int)args.Id);
							var indice = int.Parse(item.Chave);
							((BaseAdapter)lv.Adapter).NotifyDataSetChanged();
							lv.SetSelection(indice);
						};
					}

					// Shown only after every view and handler is in place.
					alertDialogRef.Show();
				}

				// Reached even when consultando skipped the build, so it then applies to a dialog
				// left from an earlier call.
				alertDialogRef.SetOnKeyListener(this);
				function = null;
				eventoFinalExecusao?.Invoke(null, null);
			}
			catch
			{
				limpaJanela();
			}
		}

		/// <summary>
		/// Rebuilds the list adapter on every filter change, with no pause, passing the typed text
		/// to getArrayAdapter; the filter appears only for more than five items and no
		/// sub-selector.
		/// </summary>
		[Obsolete("prefira a utilização da abreSeletorPopupProdutosLimitados")]
		public void abreSeletorPopupProdutosSuperiores<TResult>(string title, IList objects, Android.Views.View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, List<domain.consulta.Item> objectsSubSeletor = null, bool cancelable = true, Action<object, AdapterView.ItemClickEventArgs> eventoFinalExecusao = null)
		{
			try
			{
				if (!DroidUtils.consultando)
				{
					limpaJanela();
					var convertView = (view == null) ? LayoutInflater : LayoutInflater.From(Android.App.Application.Context);
					var layout = convertView.Inflate(Resource.Layout.window_pedido_seletor2, null);

					var customTitle = Android.Views.View.Inflate(this, Resource.Layout.window_title, null);

					alertDialogRef = new AlertDialog.Builder(this).Create();
					alertDialogRef.SetView(layout);
					alertDialogRef.SetCustomTitle(customTitle);
					alertDialogRef.SetCancelable(cancelable);

					var alertTitle = customTitle.FindViewById<TextView>(Resource.Id.alertTitle);
					alertTitle.Text = title;

					if (eventoFechar == null)
					{
						alertDialogRef.SetButton(GetString(Resource.String.cancel), (s, ev) =>
						{
							limpaJanela();
						});
					}
					else
						alertDialogRef.SetButton(GetString(Resource.String.cancel), eventoFechar);

					if (eventoLimpar != null)
						if (view is CustomFormEditText && !((CustomFormEditText)view).attr_isRequired || view is EditText)
							if (!((TextView)view).Text.IsNullOrEmpty())
							{
								eventoLimpar += (s, ev) =>
								{
									limpaJanela();
								};

								alertDialogRef.SetButton2(GetString(Resource.String.clear), eventoLimpar);
							}

					var ovTableRow = layout.FindViewById<TableRow>(Resource.Id.ovTableRow);
					var ovLinearLayout = layout.FindViewById<LinearLayout>(Resource.Id.ovLinearLayout);

					var ovTXT_Seletor = layout.FindViewById<EditText>(Resource.Id.ovTXT_Seletor);

					var spinner = layout.FindViewById<Spinner>(Resource.Id.ovOptionSearch);
					ListView lv = layout.FindViewById<ListView>(Resource.Id.ovConsulta);
					var ovEmpty = layout.FindViewById<LinearLayout>(Resource.Id.ovEmpty);
					var line = layout.FindViewById<Android.Views.View>(Resource.Id.OVLine);
					spinner.Visibility = ViewStates.Gone;

					// There is no option to keep the filter on an empty list, and in that case no
					// item-click handler is attached and the list gets an adapter only through the
					// sub-selector block.
					if (objects == null || objects.Count == 0)
					{
						ovEmpty.Visibility = ViewStates.Visible;
						ovTXT_Seletor.Visibility = ViewStates.Gone;
						line.Visibility = ViewStates.Gone;
					}
					else
					{
						// With a sub-selector present the list gets its adapter in the sub-selector
						// block below.
						if (objectsSubSeletor == null)
						{
							if (objects.Count > 5)
							{
								ovTableRow.SetPadding(0, 0, 0, 0);
								ovLinearLayout.SetPadding(0, 0, 0, 0);

								ovTXT_Seletor.Visibility = ViewStates.Visible;
								spinner.Visibility = ViewStates.Gone;
								line.Visibility = ViewStates.Visible;

								// Each change builds a new adapter from the full objects list plus
								// the current text, so every filter pass starts from all items
								// rather than from the previous result.
								ovTXT_Seletor.AfterTextChanged += (s, arg) =>
								{
									var adapter = getArrayAdapter(this, objects, Resource.Layout.window_pedido_seletor_itens2, ovTXT_Seletor.Text);
									lv.Adapter = adapter;
								};

							}
							else
							{
								ovTXT_Seletor.Visibility = ViewStates.Gone;
								line.Visibility = ViewStates.Gone;
								ovTableRow.Visibility = ViewStates.Gone;
							}

							lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.window_pedido_seletor_itens2);
						}

						ovEmpty.Visibility = ViewStates.Gone;

						// Inside the non-empty branch, so only a list with items gets click
						// handling.
						lv.ItemClick += evento;
						lv.ItemClick += (s, ev) => limpaJanela();
					}

					if (objectsSubSeletor != null)
					{
						ovTXT_Seletor.Visibility = ViewStates.Gone;
						line.Visibility = ViewStates.Visible;
						spinner.Visibility = ViewStates.Visible;
						spinner.Adapter = getArrayAdapter(this, objectsSubSeletor, null);
						// With a sub-selector this is the only place where the list receives its
						// adapter.
						lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.window_pedido_seletor_itens2);
						spinner.ItemSelected += (s, args) =>
						{
							var item = (CRM.Entidades.Item)spinner.GetItemAtPosition((int)args.Id);
							var indice = int.Parse(item.Chave);
							((BaseAdapter)lv.Adapter).NotifyDataSetChanged();
							lv.SetSelection(indice);
						};
					}

					alertDialogRef.Show();
				}

				alertDialogRef.SetOnKeyListener(this);
				function = null;
				eventoFinalExecusao?.Invoke(null, null);
			}
			catch
			{
				limpaJanela();
			}
		}

		/// <summary>
		/// Works like the filter-rebuilding picker, but each filter change and each spinner
		/// selection also recompute the class-level chave field from view.Tag through
		/// Contexto.getDataHashBySecret.
		/// </summary>
		public void abreSeletorPopupProdutosDoVendedor_ConsultaProduto<TResult>(string title, IList objects, Android.Views.View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, List<domain.consulta.Item> objectsSubSeletor = null, bool cancelable = true, Action<object, AdapterView.ItemClickEventArgs> eventoFinalExecusao = null)
		{
			try
			{
				// Cleared before the consultando check, so it is reset even when no dialog is
				// built.
				chave = string.Empty;
				if (!DroidUtils.consultando)
				{
					limpaJanela();
					var convertView = (view == null) ? LayoutInflater : LayoutInflater.From(Android.App.Application.Context);
					var layout = convertView.Inflate(Resource.Layout.window_pedido_seletor2, null);

					var customTitle = Android.Views.View.Inflate(this, Resource.Layout.window_title, null);

					alertDialogRef = new AlertDialog.Builder(this).Create();
					alertDialogRef.SetView(layout);
					alertDialogRef.SetCustomTitle(customTitle);
					alertDialogRef.SetCancelable(cancelable);

					var alertTitle = customTitle.FindViewById<TextView>(Resource.Id.alertTitle);
					alertTitle.Text = title;

					if (eventoFechar == null)
					{
						alertDialogRef.SetButton(GetString(Resource.String.cancel), (s, ev) =>
						{
							limpaJanela();
						});
					}
					else
						alertDialogRef.SetButton(GetString(Resource.String.cancel), eventoFechar);

					if (eventoLimpar != null)
						if (view is CustomFormEditText && !((CustomFormEditText)view).attr_isRequired || view is EditText)
							if (!((TextView)view).Text.IsNullOrEmpty())
							{
								eventoLimpar += (s, ev) =>
								{
									limpaJanela();
								};

								alertDialogRef.SetButton2(GetString(Resource.String.clear), eventoLimpar);
							}

					var ovTableRow = layout.FindViewById<TableRow>(Resource.Id.ovTableRow);
					var ovLinearLayout = layout.FindViewById<LinearLayout>(Resource.Id.ovLinearLayout);

					var ovTXT_Seletor = layout.FindViewById<EditText>(Resource.Id.ovTXT_Seletor);

					var spinner = layout.FindViewById<Spinner>(Resource.Id.ovOptionSearch);
					ListView lv = layout.FindViewById<ListView>(Resource.Id.ovConsulta);
					var ovEmpty = layout.FindViewById<LinearLayout>(Resource.Id.ovEmpty);
					var line = layout.FindViewById<Android.Views.View>(Resource.Id.OVLine);
					spinner.Visibility = ViewStates.Gone;

					if (objects == null || objects.Count == 0)
					{
						ovEmpty.Visibility = ViewStates.Visible;
						ovTXT_Seletor.Visibility = ViewStates.Gone;
						line.Visibility = ViewStates.Gone;
					}
					else
					{
						if (objectsSubSeletor == null)
						{
							if (objects.Count > 5)
							{
								ovTableRow.SetPadding(0, 0, 0, 0);
								ovLinearLayout.SetPadding(0, 0, 0, 0);

								ovTXT_Seletor.Visibility = ViewStates.Visible;
								spinner.Visibility = ViewStates.Gone;
								line.Visibility = ViewStates.Visible;

								ovTXT_Seletor.AfterTextChanged += (s, arg) =>
								{
									// view.Tag is read when the handler runs, so the anchor view
									// must be non-null and tagged; a failure here happens after
									// this method has returned and escapes its catch.
									chave = CRM.DAO.Contexto.Instance.getDataHashBySecret(view.Tag.ToString());
									var adapter = getArrayAdapter(this, objects, Resource.Layout.window_pedido_seletor_itens2, ovTXT_Seletor.Text);
									lv.Adapter = adapter;
								};
							}
							else
							{
								ovTXT_Seletor.Visibility = ViewStates.Gone;
								line.Visibility = ViewStates.Gone;
								ovTableRow.Visibility = ViewStates.Gone;
							}
							lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.window_pedido_seletor_itens2);
						}

						ovEmpty.Visibility = ViewStates.Gone;

						lv.ItemClick += evento;
						lv.ItemClick += (s, ev) => limpaJanela();
					}

					if (objectsSubSeletor != null)
					{
						ovTXT_Seletor.Visibility = ViewStates.Gone;
						line.Visibility = ViewStates.Visible;
						spinner.Visibility = ViewStates.Visible;
						spinner.Adapter = getArrayAdapter(this, objectsSubSeletor, null);
						lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.window_pedido_seletor_itens2);
						spinner.ItemSelected += (s, args) =>
						{
							var item = (CRM.Entidades.Item)spinner.GetItemAtPosition((int)args.Id);

							chave = CRM.DAO.Contexto.Instance.getDataHashBySecret(view.Tag.ToString());
							((BaseAdapter)lv.Adapter).NotifyDataSetChanged();
							// Scrolls back to the top instead of to an index taken from the chosen
							// entry.
							lv.SetSelection(0);
						};
					}

					alertDialogRef.Show();
				}

				alertDialogRef.SetOnKeyListener(this);
				function = null;
				eventoFinalExecusao?.Invoke(null, null);
			}
			catch
			{
				limpaJanela();
			}
		}

		/// <summary>
		/// Picker whose filter, for lists over five items with no sub-selector, runs a limited
		/// database query one second after typing stops, once at least three characters are
		/// present; tela's base type picks the query. The spinner of the sub-selector mode reruns
		/// it for the current filter text. Both cases cast this to a consulta_* screen type, so the
		/// activity must be an instance of that type or the cast throws.
		/// </summary>
		public void abreSeletorPopupProdutosLimitados<TResult>(SeletorProdutoTela tela, object[] parametros, string title, IList objects, Android.Views.View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, List<domain.consulta.Item> objectsSubSeletor = null, bool cancelable = true, Action<object, AdapterView.ItemClickEventArgs> eventoFinalExecusao = null)
		{
			try
			{
				chave = string.Empty;
				if (!DroidUtils.consultando)
				{
					limpaJanela();
					var convertView = (view == null) ? LayoutInflater : LayoutInflater.From(Android.App.Application.Context);
					var layout = convertView.Inflate(Resource.Layout.window_pedido_seletor2, null);

					var customTitle = Android.Views.View.Inflate(this, Resource.Layout.window_title, null);

					alertDialogRef = new AlertDialog.Builder(this).Create();
					alertDialogRef.SetView(layout);
					alertDialogRef.SetCustomTitle(customTitle);
					alertDialogRef.SetCancelable(cancelable);

					var alertTitle = customTitle.FindViewById<TextView>(Resource.Id.alertTitle);
					alertTitle.Text = title;

					if (eventoFechar == null)
					{
						alertDialogRef.SetButton(GetString(Resource.String.cancel), (s, ev) =>
						{
							limpaJanela();
						});
					}
					else
						alertDialogRef.SetButton(GetString(Resource.String.cancel), eventoFechar);

					if (eventoLimpar != null)
						if (view is CustomFormEditText && !((CustomFormEditText)view).attr_isRequired || view is EditText)
							if (!((TextView)view).Text.IsNullOrEmpty())
							{
								eventoLimpar += (s, ev) =>
								{
									limpaJanela();
								};

								alertDialogRef.SetButton2(GetString(Resource.String.clear), eventoLimpar);
							}

					var ovTableRow = layout.FindViewById<TableRow>(Resource.Id.ovTableRow);
					var ovLinearLayout = layout.FindViewById<LinearLayout>(Resource.Id.ovLinearLayout);

					var ovTXT_Seletor = layout.FindViewById<EditText>(Resource.Id.ovTXT_Seletor);

					var spinner = layout.FindViewById<Spinner>(Resource.Id.ovOptionSearch);
					ListView lv = layout.FindViewById<ListView>(Resource.Id.ovConsulta);
					var ovEmpty = layout.FindViewById<LinearLayout>(Resource.Id.ovEmpty);
					var line = layout.FindViewById<Android.Views.View>(Resource.Id.OVLine);
					spinner.Visibility = ViewStates.Gone;

					if (objects == null || objects.Count == 0)
					{
						ovEmpty.Visibility = ViewStates.Visible;
						ovTXT_Seletor.Visibility = ViewStates.Gone;
						line.Visibility = ViewStates.Gone;
					}
					else
					{
						if (objectsSubSeletor == null)
						{
							if (objects.Count > 5)
							{
								ovTableRow.SetPadding(0, 0, 0, 0);
								ovLinearLayout.SetPadding(0, 0, 0, 0);

								ovTXT_Seletor.Visibility = ViewStates.Visible;
								spinner.Visibility = ViewStates.Gone;
								line.Visibility = ViewStates.Visible;

								var ultimoTextChange = CRM.DAO.Contexto.Instance.DataHoraAtual;
								ovTXT_Seletor.AfterTextChanged += (s, arg) =>
								{
									// Criando um Task para poder dar um delay de 1 segundo.
									// O objetivo era traser o resultado da consulta na base somente 1 segundo depois de parar de digitar na caixa de texto, para filtrar o ListView
									Task tarefa = Task.Delay(1000);

									// recebe a data e hora do último texto que foi inserido
									ultimoTextChange = CRM.DAO.Contexto.Instance.DataHoraAtual;

									// executa em task quando o delay for efetuado
									tarefa.ContinueWith((t) =>
									{
										// compara a data e hora antiga com a atual.
										// verifica se passou 1 segundo do último texto inserido na caixa de texto e da data antiga tbm
										if ((CRM.DAO.Contexto.Instance.DataHoraAtual - ultimoTextChange).TotalSeconds > 1 && ((EditText)s) != null)
											RunOnUiThread(() =>
											{
												// Disabled while the query runs so typing cannot
												// change the text mid-query, and enabled again at
												// the end.
												ovTXT_Seletor.Enabled = false;
												EditText e = (EditText)s;
												// Length gate: "ab" runs nothing, "abc" runs the
												// query.
												if (e.Text.Length > 2)
												{
													List<object> itensLista = new List<object>();
													var chave = DroidUtils.getDataHash(tela.GetType().Name);

													// Matches on the name of tela's base class, and any
													// other name leaves the list as it is. Only the
													// product-table case rebinds the list here, passing
													// the results with view.Tag's string; its query also
													// takes parametros[0], which must then exist.
													switch (tela.GetType().BaseType.Name)
													{
														case "consulta_telaTipoPedido":
															itensLista = ((estruturaClient.consulta_telaTipoPedido)this).consultasTablet.consultaPedidoTipoPedidoLimitado(e.Text);
															break;
														case "consulta_telaProdutoTabela":
															var objsRetorno = ((estruturaClient.consulta_telaProdutoTabela)this).consultasTablet.consultaPedidoProdutoTabelaLimitado(e.Text, parametros[0].ToString());
															var regraPedido = new RegraPedido().updateDependenciasPedidoAspNaoPesquisadores();
															foreach (pedidoProdutoTabela.obj_produtoTabela_list obj in objsRetorno)
																itensLista.Add(obj);

															lv.Adapter = getArrayAdapter(this, itensLista, Resource.Layout.window_pedido_seletor_itens2, view.Tag.ToString());
															break;
														default:
															break;
													}
												}
												else
												{
													List<object> lista = new List<object>();
													getArrayAdapter(this, lista, Resource.Layout.window_pedido_seletor_itens2, view.Tag.ToString());
												}
												ovTXT_Seletor.Enabled = true;
											});
									});
								};

							}
							else
							{
								ovTXT_Seletor.Visibility = ViewStates.Gone;
								line.Visibility = ViewStates.Gone;
								ovTableRow.Visibility = ViewStates.Gone;
							}

							lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.window_pedido_seletor_itens2);
						}

						ovEmpty.Visibility = ViewStates.Gone;

						lv.ItemClick += evento;
						lv.ItemClick += (s, ev) => limpaJanela();
					}

					if (objectsSubSeletor != null)
					{
						ovTXT_Seletor.Visibility = ViewStates.Gone;
						line.Visibility = ViewStates.Visible;
						spinner.Visibility = ViewStates.Visible;
						spinner.Adapter = getArrayAdapter(this, objectsSubSeletor, null);
						lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.window_pedido_seletor_itens2);
						// Each selection starts its own one-second wait; ultimoTextChange is local
						// to this handler, so the check compares only against this selection's own
						// time. The refresh and scroll to the top below happen at once, before the
						// delayed query replaces the adapter.
						spinner.ItemSelected += (s, args) =>
						{
							var item = (CRM.Entidades.Item)spinner.GetItemAtPosition((int)args.Id);

							var ultimoTextChange = CRM.DAO.Contexto.Instance.DataHoraAtual;
							Task tarefa = Task.Delay(1000);
							tarefa.ContinueWith((t) =>
							{
								if ((CRM.DAO.Contexto.Instance.DataHoraAtual - ultimoTextChange).TotalSeconds > 1 && ovTXT_Seletor != null)
									RunOnUiThread(() =>
									{
										ovTXT_Seletor.Enabled = false;
										EditText e = ovTXT_Seletor;
										// Same three-character gate, but here the adapter is
										// replaced after the switch for every tela type, including
										// the order-type result and, for an unmatched type, an
										// empty list.
										if (e.Text.Length > 2)
										{
											List<object> itensLista = new List<object>();
											switch (tela.GetType().BaseType.Name)
											{
												case "consulta_telaTipoPedido":
													itensLista = ((estruturaClient.consulta_telaTipoPedido)this).consultasTablet.consultaPedidoTipoPedidoLimitado(e.Text);
													break;
												case "consulta_telaProdutoTabela":
													var objsRetorno = ((estruturaClient.consulta_telaProdutoTabela)this).consultasTablet.consultaPedidoProdutoTabelaLimitado(e.Text, parametros[0].ToString());
													var regraPedido = new RegraPedido().updateDependenciasPedidoAspNaoPesquisadores();
													foreach (pedidoProdutoTabela.obj_produtoTabela_list obj in objsRetorno)
														itensLista.Add(obj);

													break;
												default:
													break;
											}

											var chave = DroidUtils.getDataHash(tela.GetType().Name);
											lv.Adapter = getArrayAdapter(this, itensLista, Resource.Layout.window_pedido_seletor_itens2, view.Tag.ToString());
										}
										ovTXT_Seletor.Enabled = true;
									});
							});

							((BaseAdapter)lv.Adapter).NotifyDataSetChanged();
							lv.SetSelection(0);
						};
					}

					// Shown only after every view and handler is in place.
					alertDialogRef.Show();
				}

				alertDialogRef.SetOnKeyListener(this);
				function = null;
				eventoFinalExecusao?.Invoke(null, null);
			}
			catch
			{
				limpaJanela();
			}
		}
	}
}
