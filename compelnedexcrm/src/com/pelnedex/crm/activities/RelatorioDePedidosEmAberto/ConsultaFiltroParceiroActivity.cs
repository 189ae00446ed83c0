/*
 * Shows a searchable multiple-choice list of partners and sends the checked ones back to the
 * caller as GZip-compressed JSON. OnCreate reads the caller's comma-separated partner IDs, wires
 * the list click and the search box, and runs the first load. Typing in the search box starts a
 * one-second timer whose tick reloads the list on the UI thread with the typed name as filter, and
 * clearing the box reloads unfiltered at once. Each load rebuilds listParceiros, puts an "all" row
 * with ID -1 first, and checks the rows whose IDs the caller sent, adding them to listEscolhidos.
 * Confirming returns listEscolhidos only when it holds an entry whose ID is not zero.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using static com.pelnedex.crm.activities.CRMActivity;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RelatorioDePedidosEmAberto
{
    [Activity (Label = "ConsultaFiltroParceiroActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaFiltroParceiroActivity : CRMActivity
	{
        /// <summary>
        /// Set true before the first load in OnCreate and back to false after that load completes.
        /// </summary>
        private Boolean EInicializacao { get; set; }

        private LinearLayout ovEmpty
        {
            get { return FindViewById<LinearLayout>(Resource.Id.fFiltro_Parceiro_LL_Empty); }
        }

        private ListView ovLV_Parceiros
        {
            get { return FindViewById<ListView>(Resource.Id.fFiltro_Parceiro_LV_Filial); }
        }

        private EditText ovTXT_ParceiroBuscar
        {
            get { return FindViewById<EditText>(Resource.Id.FFiltro_Parceiro_TXT_ParceiroBuscar); }
        }




        public ConsultaFiltroParceiroActivity() : base(2131558977, "", true, false) { }

        /// <summary>
        /// Rows bound to the ListView, in the same order as the list positions, so index 0 is the
        /// "all" row whenever the list is not empty; SelecionarTodos relies on this alignment.
        /// </summary>
        List<Parceiro> listParceiros = new List<Parceiro>();
        /// <summary>
        /// Partners currently checked, kept as clones and matched on IDParceiro plus idLocal; this
        /// is what confirm serializes.
        /// </summary>
        List<Parceiro> listEscolhidos = new List<Parceiro>();

        /// <summary>
        /// Search delay timer; its Elapsed runs off the UI thread, so the reload is marshalled back
        /// with RunOnUiThread.
        /// </summary>
        System.Timers.Timer timerConsulta = new System.Timers.Timer();

        /// <summary>
        /// IDs joined by commas, as built by the caller; "12,40" checks the rows with IDParceiro 12
        /// and 40.
        /// </summary>
        string listParceirosSelecionados = "";

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


            if (FechandoActivity())
                return;

            EInicializacao = true;
            
            SetContentView(Resource.Layout.fFiltro_filial);

            listParceiros = new List<Parceiro>();

            

            listParceirosSelecionados = this.Intent.GetStringExtra("listParceirosSelecionados");

            

            ovLV_Parceiros.ItemClick += ovLV_Parceiro_ItemClick;
            ovTXT_ParceiroBuscar.TextChanged += ovTXT_ParceiroBuscar_TextChanged;

            // Interval is in milliseconds, so the filtered reload comes about one second after
            // typing.
            timerConsulta.Interval = 1000;
            timerConsulta.Elapsed += TimerConsulta_Elapsed;

            // Progress indicator stays on only while the first load runs.
            SetProgressBarIndeterminateVisibility(true);

            await PreencheListParceiros();

            SetProgressBarIndeterminateVisibility(false);

            EInicializacao = false;
        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.confirmar, menu);

            menu.FindItem(Resource.Id.confirmar).SetVisible(true);
            
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.confirmar)
            {

                // A selection holding only entries with ID 0 does nothing, and the activity stays
                // open; the "all" row (ID -1) still counts as a selection.
                if (listEscolhidos.Where(c => c.IDParceiro != 0).ToList().Count > 0)
                {
                    Intent intent = new Intent();


                    string texto = JsonConvert.SerializeObject(listEscolhidos);
                    var bytes = Encoding.UTF8.GetBytes(texto);

                    using (var incoming = new MemoryStream())
                    {
                        // leaveOpen is true so the MemoryStream survives disposal of the
                        // GZipStream; the GZipStream must be disposed before ToArray so the
                        // compressed data is fully flushed.
                        using (var outgoing = new GZipStream(incoming, CompressionMode.Compress, true))
                        {
                            outgoing.Write(bytes, 0, bytes.Length);
                        }

                        bytes = incoming.ToArray();
                    }

                    Bundle b1 = new Bundle();
                    // Same key the caller reads in its OnActivityResult to decompress the list.
                    b1.PutByteArray("listParceirosSelecionados", bytes);

                    intent.PutExtras(b1);

                    SetResult(Result.Ok, intent);
                    Finish();
                }
            }


            return base.OnOptionsItemSelected(item);
        }

        void TimerConsulta_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first so a tick produces one reload until the next keystroke starts the
            // timer again.
            timerConsulta.Stop();
            RunOnUiThread(async () =>
            {
                await PreencheListParceiros();
            });
        }

        void ovLV_Parceiro_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {


            // The ListView has already toggled the row, so the view's Checked holds the new state
            // to store.
            Parceiro parceiroEsclhido = ObjectTypeHelper.Cast<Parceiro>(e.Parent.GetItemAtPosition(e.Position));

            AdicionaFilialLista(parceiroEsclhido, ((CheckedTextView)e.View).Checked);

            // ID -1 marks the synthetic "all" row; its new state is copied to every other row.
            if (parceiroEsclhido.IDParceiro == -1)
                SelecionarTodos(e.View);

        }

        async void ovTXT_ParceiroBuscar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box reloads the full list immediately, without waiting for the timer.
            if (ovTXT_ParceiroBuscar.Text.Trim().Length == 0)
                await PreencheListParceiros();

            if (this.ovTXT_ParceiroBuscar.Text.Trim().Length >= 1)
            {
                timerConsulta.EndInit();
                timerConsulta.Start();
            }
            else
                timerConsulta.Stop();
        }

        /// <summary>
        /// Clears the selection and then copies the "all" row's state to rows 1 through Count-1, so
        /// unchecking "all" leaves listEscolhidos empty and checking it holds every listed partner.
        /// </summary>
        private void SelecionarTodos(View view)
        {
            listEscolhidos.Clear();

            CheckedTextView ctv = (CheckedTextView)view;
            var listSize = ovLV_Parceiros.Count;

            for (int j = 1; j < listSize; j++)
            {
                ovLV_Parceiros.SetItemChecked(j, ctv.Checked);
                AdicionaFilialLista(listParceiros[j], ctv.Checked);
            }
        }


        /// <summary>
        /// Queries at most 100 partners for the current branch, user and group whose name matches
        /// the search text, then rebinds the list and restores checks from
        /// listParceirosSelecionados.
        /// </summary>
        private async Task PreencheListParceiros()
        {
            listParceiros.Clear();

            ContainerBuscaParceiro ct            = new ContainerBuscaParceiro();
            ct.IDFilial = Contexto.Instance.IDFilial;
            ct.IDUsuario = Contexto.Instance.IDUsuario;
            ct.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            ct.IlikeNomeParceiro = ovTXT_ParceiroBuscar.Text;
            ct.Limit = 100;
            

            List<Parceiro> lstParceiros = new BuscaParceiroBO(null).BuscaParceiro(ct).ReturnListParceiro;

            listParceiros= lstParceiros;
            
            // The "all" row is added only when the query returned rows, so an empty result leaves
            // the adapter empty and shows ovEmpty.
            if (listParceiros.Count > 0)
            {
                listParceiros.Insert(0, new Parceiro
                {
                    IDParceiro = -1,
                    nome = GetString(Resource.String.Todos)
                });
            }

            listParceiros.ForEach(x =>
            {
                // The ID string is split again for each row; with "12,40", only rows 12 and 40 get
                // Checked true.
                x.Checked = listParceirosSelecionados.Split(',').Contains(x.IDParceiro.ToString());
            });
            

            this.ovLV_Parceiros.ChoiceMode = ChoiceMode.Multiple;
            this.ovLV_Parceiros.Adapter = CRMActivity.getArrayAdapter(this, listParceiros, Android.Resource.Layout.SimpleListItemMultipleChoice);


            if (this.ovLV_Parceiros.Adapter.Count > 0)
                this.ovEmpty.Visibility = ViewStates.Gone;
            else
                this.ovEmpty.Visibility = ViewStates.Visible;


            // Re-checks the matching rows and re-adds them to the selection; the duplicate test in
            // AdicionaFilialLista keeps repeated reloads from adding them twice.
            for (int i = 0; i < this.ovLV_Parceiros.Count; i++)
            {
                Parceiro filialEscolhida = ObjectTypeHelper.Cast<Parceiro>(this.ovLV_Parceiros.GetItemAtPosition(i));
                if (listParceiros.Where(s => s.Checked).Contains(filialEscolhida))
                {
                    this.ovLV_Parceiros.SetItemChecked(i, true);
                    AdicionaFilialLista(filialEscolhida, true);
                }
            }
        }

        /// <summary>
        /// Sets the check flag, then adds a clone when no entry with the same IDParceiro and
        /// idLocal exists, or removes the first matching entry when unchecking; with no match,
        /// Remove gets null and the list is left unchanged.
        /// </summary>
        private void AdicionaFilialLista(Parceiro parceiroEscolhido, bool adiciona)
        {
            parceiroEscolhido.check = adiciona;

            if (parceiroEscolhido.check)
            {
                if (listEscolhidos.Where(x => x.IDParceiro == parceiroEscolhido.IDParceiro && x.idLocal == parceiroEscolhido.idLocal)
                                     .ToList().Count == 0)
                    listEscolhidos.Add(parceiroEscolhido.Clone());
            }
            else
                listEscolhidos.Remove(listEscolhidos.Where(x => x.IDParceiro == parceiroEscolhido.IDParceiro && x.idLocal == parceiroEscolhido.idLocal).FirstOrDefault());
        }
    }
}
