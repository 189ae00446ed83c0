/*
 * Lists the current partner's DAP records that are not flagged deleted, and opens DAPActivity to
 * add or edit one. The records are fetched through DAPBO once and kept in
 * RegraParceiroNew.Parceiro.listDAP. A clicked record reaches DAPActivity through the static
 * DAPSelecionado field. On return, OnActivityResult clears that field and rebuilds the list from
 * memory.
 */
using Android.App;
using Android.Content.PM;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System;
using System.Linq;
using CRM.Regras.regras;
using CRM.DAO;
using com.pelnedex.crm.adapters.parceiro.DAP;

namespace com.pelnedex.crm.activities.parceiro.DAP
{
    [Activity(Label = "ConsultaDAPActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaDAPActivity : CRMActivity
    {
        #region Layout

        private Android.Widget.ListView ovLV_DAP { get { return FindViewById<Android.Widget.ListView>(Resource.Id.ovLV_DAP); } }
        private Android.Widget.LinearLayout ovEmpty => FindViewById<Android.Widget.LinearLayout>(Resource.Id.ovEmpty);

        #endregion Layout

        #region CICLOS DE VIDA

        public ConsultaDAPActivity() : base(2131560505, "", false, false) { }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consultadap);
            ovLV_DAP.ItemClick += ovLV_Receitas_ItemClick;
            PreencherListDAP();
        }

        #endregion CICLOS DE VIDA

        #region MENU

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.menu, menu);
            menu.FindItem(2131300885).SetVisible(!arquitetura.regras.parceiro.RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item.ItemId == 2131300885)
            {
                Android.Content.Intent intent = new Android.Content.Intent(this, typeof(DAPActivity));
                // Request code 0 is started for result, so closing DAPActivity leads to
                // OnActivityResult, which reloads the list.
                StartActivityForResult(intent, 0);
            }

            return base.OnOptionsItemSelected(item);
        }

        #endregion MENU

        /// <summary>
        /// A static handoff slot; DAPActivity reads it once, in its field initializer, when it is
        /// constructed.
        /// </summary>
        internal static CRM.Entidades.entidades.DAP DAPSelecionado;

        private void ovLV_Receitas_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            DAPSelecionado = global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<CRM.Entidades.entidades.DAP>(e.Parent.GetItemAtPosition(e.Position));
            global::com.pelnedex.crm.utils.DroidUtils.AbreActivity(new Android.Content.Intent(this, typeof(DAPActivity)));
        }

        #region METODOS

        public async Task PreencherListDAP()
        {
            // The records are fetched only while listDAP is null, so additions and edits made in
            // DAPActivity show up from memory without another fetch.
            if (RegraParceiroNew.Parceiro.listDAP == null) RegraParceiroNew.Parceiro.listDAP = await new DAPBO(null, null).GetListDAPPorIDParceiroAsync(RegraParceiroNew.Parceiro.IDParceiro);
            if (RegraParceiroNew.Parceiro.listDAP.Count() > 0)
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Gone;
                // Entries flagged Excluido stay in listDAP but are filtered out before they reach
                // the adapter.
                var maquinaadapter = new global::com.pelnedex.crm.adapters.parceiro.DAP.DAPAdapter(this, RegraParceiroNew.Parceiro.listDAP.Where(s => !s.Excluido).ToList());
                ovLV_DAP.Adapter = maquinaadapter;
            }
            else
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Visible;
            }
        }

        #endregion METODOS

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Cleared so that the next screen opened from the menu starts without a preselected
            // record.
            DAPSelecionado = null;
            PreencherListDAP();
        }
    }
}
