/*
 * Lists the current partner's patrimonial assets, kept in
 * RegraParceiro.parceiro.listBemPatrimonial, which is loaded from the asset repository only when
 * it is null. OnCreate sets the layout, wires the row click and fills the list. The Novo item
 * starts BensActivity for a result, and every returning result refills the list. Tapping a row
 * opens BensActivity with the asset's id and its novo and alterado values, all passed as string
 * extras.
 */
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.domain.bempatrimonial;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.bempatrimonial;
using com.pelnedex.crm.arquitetura.repository.bempatrimonial;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;


namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaBensActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class ConsultaBensActivity : CRMActivity
    {
        IBemPatrimonialRepository bemPatrimonialDAO = BemPatrimonialRepository.Instance;
        /// <summary>
        /// These properties look the view up on each access, so they are valid only after
        /// SetContentView.
        /// </summary>
        ListView ovLV_Bens => FindViewById<ListView>(Resource.Id.ovLV_Bens);
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        public ConsultaBensActivity() : base(Resource.String.consulta_bens, _habilitaMenu: false, _habilitaFotos: false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // A true FechandoActivity ends OnCreate before the layout and click handler are set
            // up.
            if (FechandoActivity ()) return;

            SetContentView(Resource.Layout.frm_bens_cabec);
            ovLV_Bens.ItemClick += ovLV_Bens_ItemClick;
            preencheListBens();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.salvar_form, menu);
            // Novo is hidden whenever the partner has bloquearEdicao set.
            menu.FindItem(Resource.Id.ovMnu_Novo).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMnu_Novo)
            {
                Intent intent = new Intent(this, typeof(BensActivity));
                // Request code 0 is not inspected later; any result triggers preencheListBens.
                StartActivityForResult(intent, 0);
            }
            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_Bens_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            BemPatrimonial bemPatrimonial = e.Parent.GetItemAtPosition(e.Position).Cast<BemPatrimonial>();
            Intent intent = new Intent(this, typeof(BensActivity));
            intent.PutExtra("idBemPatrimonial", bemPatrimonial.idBemPatrimonial.ToString());
            // novo and alterado go out through ToString alongside the id, so the receiving screen
            // reads all three as strings rather than typed values.
            intent.PutExtra("novo", bemPatrimonial.novo.ToString());
            intent.PutExtra("alterado", bemPatrimonial.alterado.ToString());
            DroidUtils.AbreActivity(intent);
        }

        public void preencheListBens()
        {
            // Only a null cache triggers the query. An empty list that is already loaded stays
            // cached and is not fetched again.
            if (RegraParceiro.parceiro.listBemPatrimonial == null)
                RegraParceiro.parceiro.listBemPatrimonial = bemPatrimonialDAO.findBensPatrimoniais(RegraParceiro.parceiro.idParceiro);

            // The count is taken over the whole list, excluded assets included. The adapter gets
            // only assets whose excluido is false.
            if (RegraParceiro.parceiro.listBemPatrimonial.Count() > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_Bens.Adapter = new BensAdapter(this, RegraParceiro.parceiro.listBemPatrimonial.Where(s => !s.excluido).ToList());
            }
            else
                ovEmpty.Visibility = ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            preencheListBens();
        }
    }
}
