/*
 * Lists the applications of one machine and opens AplicacaoMaquinaActivity to view one or to add a
 * new one. The machine id arrives as the string extra "idMaquina". The list is kept in
 * RegraMaquina.maquina.listMaquinaAplicacaoEquipamento, which is shared outside this screen, and
 * is read from the repository only when that list is null or empty. OnCreate and OnActivityResult
 * both call PreencheListAplicacaoMaquina, which rebuilds the adapter with the entries of this
 * machine that are not flagged excluido.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.domain.maquinaaplicacaoequipamento;
using com.pelnedex.crm.utils;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina;
using System;
using System.Linq;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaAplicacaoMaquinaActivity")]
    public class ConsultaAplicacaoMaquinaActivity : CRMActivity
    {
        /// <summary>
        /// Starts at -1 and is set only when a list item is tapped, just before it is sent on as a
        /// string extra.
        /// </summary>
        private long IdMaquinaAplicacao = -1;

        private long IdMaquina;

        /// <summary>
        /// Repository singleton, used only to reload the shared list when it is null or empty.
        /// </summary>
        private MaquinaAplicacaoEquipamentoRepository maquinaAplicacaoDAO = MaquinaAplicacaoEquipamentoRepository.Instance;

        /// <summary>
        /// Both view properties call FindViewById on every access, so they only work after
        /// SetContentView.
        /// </summary>
        private ListView ovLV_AplicacaoMaquina => FindViewById<ListView>(Resource.Id.ovLV_AplicacaoMaquina);

        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        public ConsultaAplicacaoMaquinaActivity()
            : base(Resource.String.AplicacaoMaquina, "", _habilitaMenu: false, _habilitaFotos: false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity returns true, the method returns before the layout is set, so
            // no handlers are attached and no list is loaded.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ConsultaAplicacaoMaquinaActivity);   

            // Convert.ToInt64 turns a missing (null) extra into 0, and throws FormatException for
            // text that is not a number.
            IdMaquina = Convert.ToInt64(Intent.GetStringExtra("idMaquina"));
            ovLV_AplicacaoMaquina.ItemClick += ovLV_AplicacaoMaquina_ItemClick;

            PreencheListAplicacaoMaquina();
        }              

        private void ovLV_AplicacaoMaquina_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Items come from MaquinaAplicacaoAdapter, so each position holds a
            // MaquinaAplicacaoEquipamento.
            IdMaquinaAplicacao = ObjectTypeHelper.Cast<MaquinaAplicacaoEquipamento>(e.Parent.GetItemAtPosition(e.Position)).idMaquinaAplicacaoEquipamento;

            Intent intent = new Intent(this, typeof(AplicacaoMaquinaActivity));
            intent.PutExtra("IdMaquinaAplicacao", IdMaquinaAplicacao.ToString());
            DroidUtils.AbreActivity(intent, 0);
        }

        public void PreencheListAplicacaoMaquina()
        {
            // caso tenha sido criada, editada ou excluída, será consultado novamente as aplicações da máquina
            if (RegraMaquina.maquina.listMaquinaAplicacaoEquipamento == null || RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Count == 0)
            {
                RegraMaquina.maquina.listMaquinaAplicacaoEquipamento = maquinaAplicacaoDAO.findMaquinaAplicacaoEquipamento(IdMaquina);
                if (RegraMaquina.maquina.listMaquinaAplicacaoEquipamento == null)
                {
                    RegraMaquina.maquina.listMaquinaAplicacaoEquipamento = new System.Collections.Generic.List<MaquinaAplicacaoEquipamento>();
                }
            }

            // The count is taken on the whole shared list, before the filter by machine and
            // excluido is applied.
            if (RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Count() > 0)
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Gone;
                // Only rows of this machine that are not marked excluido reach the adapter.
                ovLV_AplicacaoMaquina.Adapter = new MaquinaAplicacaoAdapter(this, RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Where(s => s.idMaquina == IdMaquina && s.excluido == false).ToList());
            }
            else
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Visible;
            }
        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Runs for every returning child and every resultCode, so edits made on the child
            // screen show up on return.
            PreencheListAplicacaoMaquina();
        }

    public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            if (FechandoActivity())
                return false;

            // Pegando o menu do XML
            MenuInflater.Inflate(Resource.Menu.menu_search_menu, menu);
            var menuItemInserir = menu.FindItem(Resource.Id.ovM_Opcoes);
            // Makes visible the item that starts the add flow handled in OnOptionsItemSelected.
            menuItemInserir.SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if(item.ItemId == Resource.Id.ovM_Opcoes)
            {
                var intent = new Intent(this, typeof(AplicacaoMaquinaActivity));
                // Sends only the machine id. The item click sends IdMaquinaAplicacao instead.
                intent.PutExtra("idMaquina", IdMaquina.ToString());
                // Started for a result so that OnActivityResult reloads the list afterwards.
                StartActivityForResult(intent, 0);
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
