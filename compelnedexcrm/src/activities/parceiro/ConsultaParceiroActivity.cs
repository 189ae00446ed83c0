/*
 * Lists the user's partners, filtered by an optional partner chosen through name autocomplete, an
 * optional city, and a checkbox whose state goes into every query. Typing three or more characters
 * starts a one-second timer; its handler searches on a background thread, caches the result by
 * search text and fills the autocomplete suggestions. Choosing a suggestion or pressing Enter sets
 * idParceiro and reloads through PreencheListParceiros, which calls SelecionaRegistros to build
 * the shared parametros array and fetch a page of 50. Tapping a row opens ParceiroActivity, and on
 * return the list reloads only if DCStatics.salvouRegistro was set.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.cidade;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using System;
using CRM.DAO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using com.pelnedex.crm.adapters.endless;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaParceiroActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaParceiroActivity : CRMActivity
    {
        ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        CidadeRepository cidadeDAO = CidadeRepository.Instance;

        Parceiro parceiro = null;

        /// <summary>
        /// Null means no partner filter, so the whole list for the current city and checkbox is
        /// loaded.
        /// </summary>
        long? idParceiro = null;

        List<Parceiro> listParceiro = new List<Parceiro>();

        /// <summary>
        /// Query arguments as [idParceiro, idCidade, int], rebuilt by SelecionaRegistros and handed
        /// to the endless adapter, which calls SelecionaRegistros back with them.
        /// </summary>
        object[] parametros;

        string nomeParceiroBusca = string.Empty;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why timer_Elapsed
        /// touches views only inside RunOnUiThread.
        /// </summary>
        Timer timerComplete = new Timer();
        bool permitirIncusaoParceiro = false;

        /// <summary>
        /// Null means no city filter; set only from the city popup.
        /// </summary>
        Cidade cidade = null;

        // Elementos da Activity
        AutoCompleteTextView ovTXT_Nome => FindViewById<AutoCompleteTextView>(Resource.Id.ovTXT_Nome);
        ListView ovLV_Parceiro => FindViewById<ListView>(Resource.Id.ovLV_Parceiro);
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        EditText ovTXT_Cidade => FindViewById<EditText>(Resource.Id.ovTXT_Cidade);
        CheckBox ovCB_ExibirLocal => FindViewById<CheckBox>(Resource.Id.ovCB_ExibirLocal);
       
        public ConsultaParceiroActivity() : base(-1, "", true, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, setup stops before the layout is set, so no
            // handler is wired and no view property below may be used.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.listgeral_parceiro);

            Title = MobileContext.Instance.getNomenclaturaProdutor(Start.currentActivity.GetString(Resource.String.parceiros));

            ovTXT_Nome.TextChanged += ovTXT_Nome_TextChanged;
            ovTXT_Nome.EditorAction += ovTXT_Nome_EditorAction;

            ovTXT_Nome.ItemClick += ovTXT_Nome_ItemClick;

            ovLV_Parceiro.ItemClick += ovLV_Parceiro_ItemClick;

            ovTXT_Cidade.Click += ovTXT_Cidade_Click;           
            ovCB_ExibirLocal.CheckedChange += ovCB_ExibirLocal_Change;

            // The search runs one second after the timer is started; AutoReset stays true, so
            // timer_Elapsed stops the timer itself to avoid repeats.
            timerComplete.Interval = 1000;
            timerComplete.Elapsed += new ElapsedEventHandler(timer_Elapsed);

            // Not awaited: the first load runs asynchronously while OnCreate goes on.
            PreencheListParceiros();

            // A missing parameter counts as "0"; only the exact value "1" shows the include item
            // in OnCreateOptionsMenu.
            permitirIncusaoParceiro = (DataUtils.GetParameterValue("PERMITIR_INCLUSAO_PARCEIRO", Contexto.Instance.IDFilial, true) ?? "0").Equals("1");
        }

        private void ovTXT_Nome_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Clearing the field removes the partner filter and reloads; the else branch below
            // also stops the timer for empty text.
            if (ovTXT_Nome.Text.Trim().Length == 0)
            {
                idParceiro = null;
                PreencheListParceiros();
            }

            // Example: "ab" only stops the timer, while "abc" stores the text for the timer
            // handler and starts it.
            if (ovTXT_Nome.Text.Trim().Length >= 3)
            {
                nomeParceiroBusca = ovTXT_Nome.Text;

                timerComplete.EndInit();
                timerComplete.Start();
            }
            else
            {
                timerComplete.Stop();
            }
        }

        private void ovTXT_Nome_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Enter with text picks the first cached suggestion; the keyboard is hidden whether or
            // not there is text.
            if (ovTXT_Nome.Text != "")
            {
                ovTXT_Nome.DismissDropDown();
                setFirstListParceiros();
                ovTXT_Nome.ClearFocus();
            }
            (GetSystemService(Context.InputMethodService) as InputMethodManager).HideSoftInputFromWindow(ovTXT_Nome.ApplicationWindowToken, 0);
        }

        /// <summary>
        /// Pairs the search text with the partners found for it, so a repeated tick for the same
        /// text skips the database.
        /// </summary>
        Tuple<string,List<Parceiro>> listCacheParceirosDoUsuario = null;
        /// <summary>
        /// Guards against overlapping searches; ticks that arrive while a search runs do nothing.
        /// </summary>
        bool executandoBuscaParceiro = false;
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (executandoBuscaParceiro == false)
                {
                    executandoBuscaParceiro = true;
                    timerComplete.Stop();

                    RunOnUiThread(() =>
                    {
                        SetProgressBarIndeterminateVisibility(true);
                    });

                    // The cache is reused only for the same text with at least one result, so a
                    // text that previously found nothing is queried again. The query is
                    // synchronous on the timer thread.
                    if (listCacheParceirosDoUsuario?.Item1 != nomeParceiroBusca || (listCacheParceirosDoUsuario?.Item2?.Count ?? 0) == 0)
                        listCacheParceirosDoUsuario = new Tuple<string, List<Parceiro>>(nomeParceiroBusca, parceiroDAO.findParceirosDoUsuario(null, nomeParceiroBusca));

                    if (listCacheParceirosDoUsuario?.Item2 != null)
                    {
                        RunOnUiThread(() =>
                        {
                            ovTXT_Nome.Adapter = getArrayAdapter(this, listCacheParceirosDoUsuario?.Item2);

                            if (listCacheParceirosDoUsuario?.Item2.Count > 0) {
                                // The dropdown is skipped when the field already holds exactly the
                                // first result's name, as after setFirstListParceiros writes that
                                // name and TextChanged restarts the timer.
                                if(!nomeParceiroBusca.Equals(listCacheParceirosDoUsuario?.Item2[0].nome))
                                    ovTXT_Nome.ShowDropDown();
                            }
                        });
                    }

                    RunOnUiThread(() =>
                    {
                        SetProgressBarIndeterminateVisibility(false);
                    });

                    executandoBuscaParceiro = false;
                }
                
            }
            catch (Exception err)
            {
                // Clearing the flag lets later ticks search again; the timer may already be
                // stopped, so a new text change is needed to retry.
                executandoBuscaParceiro = false;

                RunOnUiThread(() =>
                {
                    SetProgressBarIndeterminateVisibility(false);
                });

                DCUtils.EnviaInsights(err, "timer_Elapsed(BuscaParceiro)");
            }
        }
    
        private void ovTXT_Nome_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ovTXT_Nome.DismissDropDown();

            // Filters the list to the chosen suggestion's partner.
            Parceiro parceiro = ObjectTypeHelper.Cast<Parceiro>(e.Parent.GetItemAtPosition(e.Position));
            idParceiro = parceiro.idParceiro;
            PreencheListParceiros();

            (GetSystemService(Context.InputMethodService) as InputMethodManager).HideSoftInputFromWindow(ovTXT_Nome.ApplicationWindowToken, 0);
        }

        // Adiciona o primeiro item da lista de fornecedores de acordo com o digitado para que o filtro já esteja 
        // de acordo com a pesquisa digitada no campo EditText 
        private void setFirstListParceiros()
        {
            // Pressing Enter takes the first cached suggestion for the typed text; with no cache,
            // a cache for other text or no match the partner filter and the name field are both cleared.
            Parceiro parceiro = listCacheParceirosDoUsuario?.Item1 == ovTXT_Nome.Text ? listCacheParceirosDoUsuario?.Item2.FirstOrDefault() : null;
            // Setting Text raises TextChanged again: empty text clears idParceiro and reloads, and
            // three or more characters restart the timer.
            idParceiro = parceiro?.idParceiro;
            ovTXT_Nome.Text = parceiro?.nome;
            PreencheListParceiros();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.consultageral, menu);
            // The include item is visible only when PERMITIR_INCLUSAO_PARCEIRO was "1" at
            // creation.
            menu.FindItem(Resource.Id.menu_incluir).SetVisible(permitirIncusaoParceiro);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_incluir)
            {
                Intent intent = new Intent(this, typeof(ParceiroActivity));
                // Opened with request code 0; on return OnActivityResult reloads the list if a
                // save was flagged.
                StartActivityForResult(intent, 0);
            }
            
            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_Parceiro_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Kept so PreencheListParceiros can scroll back to this row after reloading.
            ultimaPosicao = e.Position;
            this.parceiro = ObjectTypeHelper.Cast<Parceiro>(e.Parent.GetItemAtPosition(e.Position));

            Intent intent = new Intent(this, typeof(ParceiroActivity));
            // The id travels as a string extra.
            intent.PutExtra("idParceiro", this.parceiro.idParceiro.ToString());
            DroidUtils.AbreActivity(intent, 0, null);
        }

        #region Filtro

        private async void ovTXT_Cidade_Click(object sender, System.EventArgs e)
        {
            // The first city list is loaded with an empty filter; the last lambda passed below
            // queries again with the text typed in the popup.
            var cidades = await DroidUtils.EditTextTask(async () => await cidadeDAO.findCidadesUsuarioAsync(200, ""), sender as EditText);

            abreSeletorPopupLimitadoAsync(
                GetString(Resource.String.Cidade),
                    (IList)cidades,
                    sender as View,
                    async (object s1, AdapterView.ItemClickEventArgs e1) =>
                    {
                        // Picking a city sets the filter and shows it as "descricao - sigla".
                        cidade = ObjectTypeHelper.Cast<Cidade>(e1.Parent.GetItemAtPosition(e1.Position));
                        ovTXT_Cidade.Text = cidade.descricao + " - " + cidade.sigla;
                        // Clearing the name raises TextChanged, which also drops the partner
                        // filter before the reload below.
                        ovTXT_Nome.Text = null;

                        base.SetProgressBarIndeterminateVisibility(true);
                        await PreencheListParceiros();
                        base.SetProgressBarIndeterminateVisibility(false);
                    }, async (string nome) => await cidadeDAO.findCidadesUsuarioAsync(200, nome));
        }

        private int ultimaPosicao;
        /// <summary>
        /// Each toggle reloads, since SelecionaRegistros reads Checked on every query.
        /// </summary>
        private async void ovCB_ExibirLocal_Change(object sender, EventArgs e)
        {
            await PreencheListParceiros();
        }

        #endregion

        private async System.Threading.Tasks.Task PreencheListParceiros()
        {
            // Seleciona os registros e preenche a lista
            await SelecionaRegistros();

            // A null list leaves the current adapter and empty view as they are.
            if (listParceiro != null)
            {
                // Cria objeto adaptador e seta os valores
                ParceiroAdapter adapter = new ParceiroAdapter(this, listParceiro);

                // Verifica se existem mais de 40 registros, habilitando a busca por endless
                if (listParceiro.Count() > 40)
                {
                    // With more than 40 rows the list is wrapped in the endless adapter, which
                    // loads further pages of 50 using parametros. Example: 50 rows use it, 30 rows
                    // use the plain adapter.
                    ovLV_Parceiro.Adapter = new InfinitoAdapterAsync<Parceiro>(adapter, 50, SelecionaRegistros, parametros);
                }
                else
                    ovLV_Parceiro.Adapter = adapter;

                // Verifica se existem registros na ArrayList
                if (ovLV_Parceiro.Adapter.Count > 0)
                    ovEmpty.Visibility = ViewStates.Gone;
                else
                    ovEmpty.Visibility = ViewStates.Visible;

                // The 500 ms delay lets the new adapter lay out before the saved row is selected.
                ovLV_Parceiro.PostDelayed(() => ovLV_Parceiro.SetSelection(ultimaPosicao), 500);
            }
        }

        private async Task<List<Parceiro>> SelecionaRegistros(params object[] param)
        {
            long? idCidade = cidade?.idCidade;

            // A call without arguments starts fresh with the current filters and 0 as the third
            // element; the endless adapter passes its own array instead.
            if (param == null || param.Length == 0)
            {
                parametros = new object[]
                {
                idParceiro,
                idCidade,
                0
                };
            }
            else
                parametros = param;

            // With a partner selected, the array is overwritten, so every call for that partner
            // requests with 0 regardless of what the caller passed.
            if (idParceiro != null)
            {
                parametros[0] = idParceiro;
                parametros[1] = idCidade;
                parametros[2] = 0;
                
                // Each call replaces listParceiro with just the page returned.
                listParceiro = await parceiroDAO.findParceirosDoUsuarioAsync((long?)parametros[0], (int)parametros[2], 50, idCidade, ovCB_ExibirLocal.Checked);
                return listParceiro;
            }
            else
            {
                // Without a partner, the caller's third element is used, while the city and
                // checkbox are read fresh on every call.
                var task = parceiroDAO.findParceirosDoUsuarioAsync(null, (int)parametros[2], 50, idCidade, ovCB_ExibirLocal.Checked);

                listParceiro = await task;
                return listParceiro;
            }
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The shared partner held by RegraParceiro is reset on every return, saved or not.
            RegraParceiro.parceiro = new Parceiro();

            // The other screen sets this flag after a save; it is cleared after reloading so later
            // returns without a save don't reload.
            if (DCStatics.salvouRegistro)
            {
                await PreencheListParceiros();
                DCStatics.salvouRegistro = false;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
