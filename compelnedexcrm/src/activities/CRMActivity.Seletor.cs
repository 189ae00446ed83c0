using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using Item = com.pelnedex.crm.domain.consulta.Item;

namespace com.pelnedex.crm.activities
{
    /// <summary>
    /// The general picker window the screens open (abreSeletorPopup) and the database path setup
    /// the screens, services and receivers call (SetupBanco).
    /// </summary>
    public partial class CRMActivity
    {
        /// <summary>Name of the screen, for the logs and messages of the services.</summary>
        public string activityName => GetType().Name;

        /// <summary>
        /// The picker's title from its resource id; some screens give a layout there (the rows'
        /// layout of their picker), which names no title.
        /// </summary>
        string TituloSeletor(int title) => Resources.GetResourceTypeName(title) == "string" ? GetString(title) : string.Empty;

        public void abreSeletorPopup(int title, IList objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento)
        {
            abreSeletorPopup<DBNull>(TituloSeletor(title), objects, view, evento);
        }

        public void abreSeletorPopup(string title, IList objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento)
        {
            abreSeletorPopup<DBNull>(title, objects, view, evento);
        }

        public void abreSeletorPopup<TResult>(int title, IList objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, List<Item> objectsSubSeletor = null, bool cancelable = true, bool preSearch = false, bool allowNull = false, bool autoSelect = false, bool ignoreNulos = false, bool adicionarNenhum = false, EventHandler<DialogClickEventArgs> nenhum = null, bool adicionarBtnVoltar = true, bool ordenar = false, Func<TResult> selectedItemNull = null, EventHandler<DialogClickEventArgs> deselect = null, Func<TResult> todos = null, bool adicionarTodas = false, List<Item> consulta = null, bool incluirBotaoAgrupamentoProdutosSelecao = false, bool showAdd = true, EventHandler<DialogClickEventArgs> buttonDelete = null, Func<TResult> limpaFiltro = null, bool comSugestao = false, EventHandler<DialogClickEventArgs> btnLimpar_Click = null, object options = null, bool showBtnLimpar = false)
        {
            abreSeletorPopup(TituloSeletor(title), objects, view, evento, function, eventoFechar, eventoLimpar, objectsSubSeletor, cancelable, preSearch, allowNull, autoSelect, ignoreNulos, adicionarNenhum, nenhum, adicionarBtnVoltar, ordenar, selectedItemNull, deselect, todos, adicionarTodas, consulta, incluirBotaoAgrupamentoProdutosSelecao, showAdd, buttonDelete, limpaFiltro, comSugestao, btnLimpar_Click, options, showBtnLimpar);
        }

        /// <summary>
        /// The picker of the sketches found near the capture position (property screen). Unlike
        /// the general picker it stays open after a pick: evento gets, with the pick, the action
        /// that closes it, and runs it once the pick went through. The search box shows from the
        /// start with preSearch (or for more than five items).
        /// </summary>
        public void abreSeletorPopupColetarCroqui<TResult>(string title, IList objects, View view, Action<object, AdapterView.ItemClickEventArgs, Action> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, bool preSearch = false)
        {
            try
            {
                limpaJanela();
                var convertView = LayoutInflater.Inflate(Resource.Layout.seletor_template_dinamico_full_screen, null);
                var customTitle = Android.Views.View.Inflate(this, Resource.Layout.layout_title_alert, null);
                alertDialogRef = new AlertDialog.Builder(this).Create();
                alertDialogRef.SetView(convertView);
                alertDialogRef.SetCustomTitle(customTitle);
                customTitle.FindViewById<TextView>(Resource.Id.title).Text = title;
                alertDialogRef.SetButton(GetString(Resource.String.cancel), eventoFechar ?? ((s, e) => limpaJanela()));
                if (eventoLimpar != null)
                    alertDialogRef.SetButton2(GetString(Resource.String.limpar), eventoLimpar);

                var ovTXT_Seletor = convertView.FindViewById<EditText>(Resource.Id.OVtxt_Seletor);
                var lv = convertView.FindViewById<ListView>(Resource.Id.LV_Itens);
                var vwLocadorDadosSelecao = convertView.FindViewById<LinearLayout>(Resource.Id.linearlayout_locadorDadosSelecao);
                var vwDivisorPesquisa = convertView.FindViewById<View>(Resource.Id.divisor_TXT_Seletor);
                convertView.FindViewById<Spinner>(Resource.Id.OVspn_Seletor).Visibility = ViewStates.Gone;

                bool vazio = objects == null || objects.Count == 0;
                bool pesquisa = !vazio && (preSearch || objects.Count > 5);
                vwLocadorDadosSelecao.Visibility = vazio ? ViewStates.Visible : ViewStates.Gone;
                ovTXT_Seletor.Visibility = vwDivisorPesquisa.Visibility = pesquisa ? ViewStates.Visible : ViewStates.Gone;
                if (!vazio)
                {
                    if (pesquisa)
                        ovTXT_Seletor.AfterTextChanged += (s, e) =>
                        {
                            chave = ovTXT_Seletor.Text.Trim();
                            lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.seletor_item_template_dinamico_full_screen, chave);
                        };
                    lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.seletor_item_template_dinamico_full_screen);
                    lv.ItemClick += (s, e) => evento(s, e, limpaJanela);
                }
                alertDialogRef.Show();
                alertDialogRef.SetOnKeyListener(this);
            }
            catch
            {
                limpaJanela();
            }
        }

        /// <summary>
        /// The order item picker (abreSeletorPopup2) with its title given by resource id; with
        /// enableProgressBar the loading dialog shows while the picker is built.
        /// </summary>
        public void abreSeletorPopup2<TResult>(int title, IList objects, bool preSearch, View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, List<Item> objectsSubSeletor = null, bool cancelable = true, Action<object, AdapterView.ItemClickEventArgs> eventoFinalExecusao = null, bool forcarSeletorVisivel = false, bool enableProgressBar = false)
        {
            var progresso = enableProgressBar ? new utils.componentes.TransparentProgressDialog(this) : null;
            progresso?.Show();
            try
            {
                abreSeletorPopup2(TituloSeletor(title), objects, preSearch, view, evento, function, eventoFechar, eventoLimpar, objectsSubSeletor, cancelable, eventoFinalExecusao, forcarSeletorVisivel);
            }
            finally
            {
                progresso?.Dismiss();
            }
        }

        /// <summary>
        /// The form whose fifth argument is named currentselection (the function); its close action
        /// is taken as object, so calls that do not name currentselection keep the general form.
        /// </summary>
        public void abreSeletorPopup<TResult>(string title, IList objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> currentselection, object eventoFechar, EventHandler<DialogClickEventArgs> eventoLimpar = null, List<Item> objectsSubSeletor = null, bool allowNull = false)
        {
            abreSeletorPopup(title, objects, view, evento, currentselection, eventoFechar as EventHandler<DialogClickEventArgs>, eventoLimpar, objectsSubSeletor, cancelable: true, allowNull: allowNull);
        }

        /// <summary>The picker by title resource id with no function to give its result type (DBNull).</summary>
        public void abreSeletorPopup(int title, IList objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento, object function, EventHandler<DialogClickEventArgs> eventoFechar, bool comSugestao = false, EventHandler<DialogClickEventArgs> eventoLimpar = null)
        {
            abreSeletorPopup<DBNull>(TituloSeletor(title), objects, view, evento, null, eventoFechar, eventoLimpar, comSugestao: comSugestao);
        }

        /// <summary>
        /// The form whose sixth argument is the clear action (eventoLimpar) and the seventh the
        /// close action.
        /// </summary>
        public void abreSeletorPopup<TResult>(int title, IList objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function, EventHandler<DialogClickEventArgs> eventoLimpar, object eventoFechar)
        {
            abreSeletorPopup(TituloSeletor(title), objects, view, evento, function, eventoFechar as EventHandler<DialogClickEventArgs>, eventoLimpar);
        }

        /// <summary>
        /// Opens the picker over the objects: a click on one runs evento and closes the window.
        /// Lists longer than five items (or with preSearch) get a search box that filters the
        /// rows by their text. The clear button shows when eventoLimpar is given and the field
        /// that opened the picker holds text. With objectsSubSeletor a spinner above the list
        /// moves the list to the position its item's id gives. allowNull shows the clear button
        /// (emptying the field) even without eventoLimpar; autoSelect picks the only item at once;
        /// ignoreNulos leaves null items out; adicionarNenhum adds a "none" button running nenhum
        /// and emptying the field; adicionarBtnVoltar false leaves the cancel button out.
        /// The other names the screens use: ordenar lists the items in the order of their text;
        /// selectedItemNull, todos and limpaFiltro stand for function; deselect and buttonDelete for
        /// eventoLimpar; consulta for objectsSubSeletor; adicionarTodas adds an "all" button that
        /// empties the field (no single item chosen). showAdd and incluirBotaoAgrupamentoProdutosSelecao
        /// name buttons this picker does not offer (no add or grouping action is given with them).
        /// comSugestao shows the search box from the start (preSearch); btnLimpar_Click stands for
        /// eventoLimpar and showBtnLimpar for allowNull; options carries nothing this picker reads.
        /// </summary>
        public void abreSeletorPopup<TResult>(string title, IList objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, List<Item> objectsSubSeletor = null, bool cancelable = true, bool preSearch = false, bool allowNull = false, bool autoSelect = false, bool ignoreNulos = false, bool adicionarNenhum = false, EventHandler<DialogClickEventArgs> nenhum = null, bool adicionarBtnVoltar = true, bool ordenar = false, Func<TResult> selectedItemNull = null, EventHandler<DialogClickEventArgs> deselect = null, Func<TResult> todos = null, bool adicionarTodas = false, List<Item> consulta = null, bool incluirBotaoAgrupamentoProdutosSelecao = false, bool showAdd = true, EventHandler<DialogClickEventArgs> buttonDelete = null, Func<TResult> limpaFiltro = null, bool comSugestao = false, EventHandler<DialogClickEventArgs> btnLimpar_Click = null, object options = null, bool showBtnLimpar = false)
        {
            function = function ?? selectedItemNull ?? todos ?? limpaFiltro;
            eventoLimpar = eventoLimpar ?? deselect ?? buttonDelete ?? btnLimpar_Click;
            preSearch = preSearch || comSugestao;
            allowNull = allowNull || showBtnLimpar;
            objectsSubSeletor = objectsSubSeletor ?? consulta;
            try
            {
                if (ordenar && objects != null)
                    objects = objects.Cast<object>().OrderBy(o => o?.ToString(), StringComparer.CurrentCulture).ToList();
                if (ignoreNulos && objects != null)
                    objects = objects.Cast<object>().Where(o => o != null).ToList();
                if (autoSelect && objects != null && objects.Count == 1 && view != null && evento != null)
                {
                    var unico = new ListView(this) { Adapter = getArrayAdapter(this, objects, Resource.Layout.seletor_item_template_dinamico_full_screen) };
                    evento(unico, new AdapterView.ItemClickEventArgs(unico, view, 0, 0));
                    return;
                }
                if (!DroidUtils.consultando)
                {
                    limpaJanela();
                    var inflater = view == null ? LayoutInflater : LayoutInflater.From(Application.Context);
                    var convertView = inflater.Inflate(Resource.Layout.seletor_template_dinamico_full_screen, null);
                    var customTitle = Android.Views.View.Inflate(this, Resource.Layout.layout_title_alert, null);
                    alertDialogRef = new AlertDialog.Builder(this).Create();
                    alertDialogRef.SetView(convertView);
                    alertDialogRef.SetCustomTitle(customTitle);
                    alertDialogRef.SetCancelable(cancelable);
                    customTitle.FindViewById<TextView>(Resource.Id.title).Text = title;

                    if (adicionarBtnVoltar)
                    {
                        if (eventoFechar == null)
                            alertDialogRef.SetButton(GetString(Resource.String.cancel), (s, e) => limpaJanela());
                        else
                            alertDialogRef.SetButton(GetString(Resource.String.cancel), eventoFechar);
                    }

                    if (adicionarNenhum)
                        alertDialogRef.SetButton3(GetString(Resource.String.nenhum), (s, e) =>
                        {
                            if (view is TextView campoNenhum) campoNenhum.Text = string.Empty;
                            nenhum?.Invoke(s, e);
                            limpaJanela();
                        });

                    if (adicionarTodas)
                        alertDialogRef.SetButton3(GetString(Resource.String.todos), (s, e) =>
                        {
                            if (view is TextView campoTodos) campoTodos.Text = string.Empty;
                            limpaJanela();
                        });

                    if (allowNull && eventoLimpar == null)
                        eventoLimpar = (s, e) => { if (view is TextView campoLimpo) campoLimpo.Text = string.Empty; };

                    if (eventoLimpar != null && view is TextView campo && !string.IsNullOrEmpty(campo.Text)
                        && !(view is utils.componentes.CustomFormEditText form && form.attr_isRequired))
                    {
                        eventoLimpar += (s, e) => limpaJanela();
                        alertDialogRef.SetButton2(GetString(Resource.String.limpar), eventoLimpar);
                    }

                    var ovTXT_Seletor = convertView.FindViewById<EditText>(Resource.Id.OVtxt_Seletor);
                    var ovSpnSeletor = convertView.FindViewById<Spinner>(Resource.Id.OVspn_Seletor);
                    var lv = convertView.FindViewById<ListView>(Resource.Id.LV_Itens);
                    var vwLocadorDadosSelecao = convertView.FindViewById<LinearLayout>(Resource.Id.linearlayout_locadorDadosSelecao);
                    var vwDivisorPesquisa = convertView.FindViewById<View>(Resource.Id.divisor_TXT_Seletor);
                    ovSpnSeletor.Visibility = ViewStates.Gone;

                    if (objects == null || objects.Count == 0)
                    {
                        vwLocadorDadosSelecao.Visibility = ViewStates.Visible;
                        ovTXT_Seletor.Visibility = ViewStates.Gone;
                        vwDivisorPesquisa.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        vwLocadorDadosSelecao.Visibility = ViewStates.Gone;
                        if (objects.Count > 5 || preSearch)
                        {
                            ovTXT_Seletor.Visibility = ViewStates.Visible;
                            vwDivisorPesquisa.Visibility = ViewStates.Visible;
                            ovTXT_Seletor.AfterTextChanged += (s, e) =>
                            {
                                chave = ovTXT_Seletor.Text.Trim();
                                lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.seletor_item_template_dinamico_full_screen, chave);
                            };
                        }
                        else
                        {
                            ovTXT_Seletor.Visibility = ViewStates.Gone;
                            vwDivisorPesquisa.Visibility = ViewStates.Gone;
                        }

                        if (objectsSubSeletor != null)
                        {
                            ovSpnSeletor.Visibility = ViewStates.Visible;
                            ovSpnSeletor.Adapter = getArrayAdapter(this, objectsSubSeletor, null);
                            ovSpnSeletor.ItemSelected += (s, e) =>
                            {
                                var item = objectsSubSeletor[e.Position];
                                if (item.id != null && item.id >= 0 && item.id < lv.Count)
                                    lv.SetSelection((int)item.id);
                            };
                        }

                        lv.Adapter = getArrayAdapter(this, objects, Resource.Layout.seletor_item_template_dinamico_full_screen);
                        lv.ItemClick += evento;
                        lv.ItemClick += (s, e) => limpaJanela();
                    }
                    alertDialogRef.Show();
                }
                alertDialogRef.SetOnKeyListener(this);
            }
            catch
            {
                limpaJanela();
            }
        }


        // The picker opened from an event handler's sender (an object that is the field's view).
        public void abreSeletorPopup(int title, IList objects, object view, EventHandler<AdapterView.ItemClickEventArgs> evento)
        {
            abreSeletorPopup(title, objects, view as View, evento);
        }

        public void abreSeletorPopup(string title, IList objects, object view, EventHandler<AdapterView.ItemClickEventArgs> evento)
        {
            abreSeletorPopup(title, objects, view as View, evento);
        }

        public void abreSeletorPopup<TResult>(int title, IList objects, object view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, List<Item> objectsSubSeletor = null, bool cancelable = true, bool preSearch = false, bool allowNull = false, bool autoSelect = false, bool ignoreNulos = false, bool adicionarNenhum = false, EventHandler<DialogClickEventArgs> nenhum = null, bool adicionarBtnVoltar = true, bool ordenar = false, Func<TResult> selectedItemNull = null, EventHandler<DialogClickEventArgs> deselect = null, Func<TResult> todos = null, bool adicionarTodas = false, List<Item> consulta = null, bool incluirBotaoAgrupamentoProdutosSelecao = false, bool showAdd = true, EventHandler<DialogClickEventArgs> buttonDelete = null, Func<TResult> limpaFiltro = null, bool comSugestao = false, EventHandler<DialogClickEventArgs> btnLimpar_Click = null, object options = null, bool showBtnLimpar = false)
        {
            abreSeletorPopup(title, objects, view as View, evento, function, eventoFechar, eventoLimpar, objectsSubSeletor, cancelable, preSearch, allowNull, autoSelect, ignoreNulos, adicionarNenhum, nenhum, adicionarBtnVoltar, ordenar, selectedItemNull, deselect, todos, adicionarTodas, consulta, incluirBotaoAgrupamentoProdutosSelecao, showAdd, buttonDelete, limpaFiltro, comSugestao, btnLimpar_Click, options, showBtnLimpar);
        }

        public void abreSeletorPopup<TResult>(string title, IList objects, object view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, List<Item> objectsSubSeletor = null, bool cancelable = true, bool preSearch = false, bool allowNull = false, bool autoSelect = false, bool ignoreNulos = false, bool adicionarNenhum = false, EventHandler<DialogClickEventArgs> nenhum = null, bool adicionarBtnVoltar = true, bool ordenar = false, Func<TResult> selectedItemNull = null, EventHandler<DialogClickEventArgs> deselect = null, Func<TResult> todos = null, bool adicionarTodas = false, List<Item> consulta = null, bool incluirBotaoAgrupamentoProdutosSelecao = false, bool showAdd = true, EventHandler<DialogClickEventArgs> buttonDelete = null, Func<TResult> limpaFiltro = null, bool comSugestao = false, EventHandler<DialogClickEventArgs> btnLimpar_Click = null, object options = null, bool showBtnLimpar = false)
        {
            abreSeletorPopup(title, objects, view as View, evento, function, eventoFechar, eventoLimpar, objectsSubSeletor, cancelable, preSearch, allowNull, autoSelect, ignoreNulos, adicionarNenhum, nenhum, adicionarBtnVoltar, ordenar, selectedItemNull, deselect, todos, adicionarTodas, consulta, incluirBotaoAgrupamentoProdutosSelecao, showAdd, buttonDelete, limpaFiltro, comSugestao, btnLimpar_Click, options, showBtnLimpar);
        }

        /// <summary>The list adapter of getArrayAdapter for this screen (the form the screens call on themselves).</summary>
        public ArrayAdapter getArrayAdapter(IList objects, int? resource = null)
        {
            return getArrayAdapter(this, objects, resource);
        }

        /// <summary>
        /// The picker form whose sixth argument is a flag: with it the search box shows from the
        /// start (preSearch).
        /// </summary>
        public void abreSeletorPopup<TResult>(string title, IList objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function, bool preSearch)
        {
            abreSeletorPopup(title, objects, view, evento, function, cancelable: true, preSearch: preSearch);
        }

        public void abreSeletorPopup<TResult>(int title, IList objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function, bool preSearch)
        {
            abreSeletorPopup(TituloSeletor(title), objects, view, evento, function, cancelable: true, preSearch: preSearch);
        }

        /// <summary>Hides the soft keyboard of the field in focus.</summary>
        public void HideKeyboard()
        {
            DroidUtils.EscondeTeclado(this);
        }

        /// <summary>Hides the soft keyboard and takes the focus off the field that had it.</summary>
        public void HideSoftKeyboard()
        {
            var foco = CurrentFocus;
            DroidUtils.EscondeTeclado(this);
            foco?.ClearFocus();
        }

        /// <summary>
        /// The actions a screen always offers on its field's action picker (it fills the list
        /// once); insereItemNoSeletorAcao puts them back into an action list.
        /// </summary>
        public List<ItemSeletorAcao> ItensBaseSeletorAcao { get; } = new List<ItemSeletorAcao>();

        /// <summary>
        /// Puts the screen's base actions at the start of the list, each one not there yet (by its
        /// request code), keeping the actions the list already holds after them.
        /// </summary>
        public void insereItemNoSeletorAcao(List<ItemSeletorAcao> acoes)
        {
            if (acoes == null)
                return;
            var faltando = ItensBaseSeletorAcao.Where(b => !acoes.Any(a => a.requestCode == b.requestCode)).ToList();
            acoes.InsertRange(0, faltando);
        }

        /// <summary>
        /// The picker of the actions the screen offers on the field: picking one runs it with its
        /// request code; closing the picker runs eventoFecharSeletor.
        /// </summary>
        public void abreSeletorAcao(string title, View view, List<ItemSeletorAcao> acoes, Action eventoFecharSeletor = null)
        {
            abreSeletorPopup<DBNull>(title, acoes, view, (s, e) =>
            {
                var acao = acoes[e.Position];
                acao.acao?.Invoke(acao.requestCode);
            },
            eventoFechar: eventoFecharSeletor == null ? null : (s, e) => { limpaJanela(); eventoFecharSeletor(); });
        }

        /// <summary>The async picker with no function to give its result type (DBNull).</summary>
        public Task abreSeletorPopupAsync(string title, IList objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, bool incluirBotaoAgrupamentoProdutosSelecao = false)
        {
            var aberto = new TaskCompletionSource<bool>();
            RunOnUiThread(() =>
            {
                abreSeletorPopup<DBNull>(title, objects, view, evento, null, eventoFechar, eventoLimpar, incluirBotaoAgrupamentoProdutosSelecao: incluirBotaoAgrupamentoProdutosSelecao);
                aberto.TrySetResult(true);
            });
            return aberto.Task;
        }

        /// <summary>The picker of abreSeletorPopup, opened on the UI thread; ends once it shows.</summary>
        public Task abreSeletorPopupAsync<TResult>(int title, IList objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null, List<Item> objectsSubSeletor = null, bool cancelable = true, bool preSearch = false, bool allowNull = false, bool autoSelect = false, bool ignoreNulos = false, bool adicionarNenhum = false, EventHandler<DialogClickEventArgs> nenhum = null, bool adicionarBtnVoltar = true, bool ordenar = false, Func<TResult> selectedItemNull = null, EventHandler<DialogClickEventArgs> deselect = null, Func<TResult> todos = null, bool adicionarTodas = false, List<Item> consulta = null, bool incluirBotaoAgrupamentoProdutosSelecao = false, bool showAdd = true, EventHandler<DialogClickEventArgs> buttonDelete = null, Func<TResult> limpaFiltro = null, bool comSugestao = false, EventHandler<DialogClickEventArgs> btnLimpar_Click = null, object options = null, bool showBtnLimpar = false)
        {
            var aberto = new TaskCompletionSource<bool>();
            RunOnUiThread(() =>
            {
                abreSeletorPopup(title, objects, view, evento, function, eventoFechar, eventoLimpar, objectsSubSeletor, cancelable, preSearch, allowNull, autoSelect, ignoreNulos, adicionarNenhum, nenhum, adicionarBtnVoltar, ordenar, selectedItemNull, deselect, todos, adicionarTodas, consulta, incluirBotaoAgrupamentoProdutosSelecao, showAdd, buttonDelete, limpaFiltro, comSugestao, btnLimpar_Click, options, showBtnLimpar);
                aberto.TrySetResult(true);
            });
            return aberto.Task;
        }

        /// <summary>
        /// Path of the app's database (database.db in the app's personal folder), copied from the
        /// app's asset of that name on the first start (the app's connection opens it read-write
        /// without creating it); quem names the caller in the log.
        /// </summary>
        public string SetupBanco(string quem)
        {
            var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "database.db");
            Android.Util.Log.Info("_Pelnedex CRM", $"SetupBanco {quem}: {path}");
            return SetupBanco(path, "database.db");
        }

        /// <summary>
        /// Makes sure the database file is at path: when it is not there yet, the app's asset of
        /// that name is copied to it. Gives back the path.
        /// </summary>
        public static string SetupBanco(string path, string nomeAsset)
        {
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var origem = Application.Context.Assets.Open(nomeAsset))
                using (var destino = File.Create(path))
                    origem.CopyTo(destino);
            }
            return path;
        }
    }

}

namespace com.pelnedex.crm
{
    /// <summary>
    /// The picker over a typed list (IList&lt;T&gt;, which is no IList): the list is handed to
    /// the general picker as a list of its items.
    /// </summary>
    public static class CRMActivitySeletorExtensions
    {
        public static void abreSeletorPopup<TResult, TItem>(this activities.CRMActivity tela, string title, IList<TItem> objects, View view, EventHandler<AdapterView.ItemClickEventArgs> evento, Func<TResult> function = null, EventHandler<DialogClickEventArgs> eventoFechar = null, EventHandler<DialogClickEventArgs> eventoLimpar = null)
        {
            tela.abreSeletorPopup(title, objects == null ? null : new List<TItem>(objects), view, evento, function, eventoFechar, eventoLimpar);
        }
    }
}
