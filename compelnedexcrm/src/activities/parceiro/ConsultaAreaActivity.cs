/*
 * Lists the current partner's areas from RegraParceiro.parceiro, loading them from the area
 * repository only once and caching them on that shared object. OnCreate sets the layout, wires the
 * row click and fills the list. The Novo menu item starts AreaActivity for a result, and any
 * result refills the list from the cache. Tapping a row opens AreaActivity with that row's idArea
 * passed as a string extra.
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
using com.pelnedex.crm.domain.area;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.area;
using com.pelnedex.crm.arquitetura.repository.area;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.parceiro
{
	[Activity(Label = "ConsultaAreaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class ConsultaAreaActivity : CRMActivity
    {

        IAreaRepository areaDAO = AreaRepository.Instance;
        /// <summary>
        /// These properties run FindViewById on every access, so they only work after
        /// SetContentView in OnCreate.
        /// </summary>
        ListView ovLV_Areas => FindViewById<ListView>(Resource.Id.ovLV_Areas);
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        public ConsultaAreaActivity() : base(Resource.String.consulta_area, _habilitaMenu: false, _habilitaFotos: false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity is true the method returns before any layout is set, so the
            // view properties are never reached.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.frm_area_cabec);
            ovLV_Areas.ItemClick += ovLV_Areas_ItemClick;
            preencheListAreas();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.salvar_form, menu);
            // Novo is visible only while bloquearEdicao is false.
            menu.FindItem(Resource.Id.ovMnu_Novo).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMnu_Novo)
            {
                Intent intent = new Intent(this, typeof(AreaActivity));
                // Request code 0 is never checked; OnActivityResult refills the list for every
                // result.
                StartActivityForResult(intent, 0);
            }
            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_Areas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Area area = e.Parent.GetItemAtPosition(e.Position).Cast<Area>();
            Intent intent = new Intent(this, typeof(AreaActivity));
            intent.PutExtra("idArea", area.idArea.ToString());
            DroidUtils.AbreActivity(intent);
        }

        public void preencheListAreas()
        {
            // The repository is queried only while the cache is null, so a list that is already
            // loaded, even an empty one, is reused on every refill.
            if (RegraParceiro.parceiro.listArea == null)
                RegraParceiro.parceiro.listArea = areaDAO.findAreas(RegraParceiro.parceiro.idParceiro);

            // The count covers the whole cached list, excluded entries included. Only entries with
            // excluido false are passed to the adapter.
            if (RegraParceiro.parceiro.listArea.Count() > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_Areas.Adapter = new AreasAdapter(this, RegraParceiro.parceiro.listArea.Where(s => !s.excluido).ToList());
            }
            else
                ovEmpty.Visibility = ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // This refill runs whatever the request or result code, including a cancelled result.
            preencheListAreas();
        }
    }
}
