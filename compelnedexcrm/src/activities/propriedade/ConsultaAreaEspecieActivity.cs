/*
 * Lists the species-area entries of one plot with their total area, and opens AreaEspecieActivity
 * to add an entry or edit the one tapped. The plot ID comes from a string extra and is passed on
 * to the editor for both actions. preencheListTalhoes reloads the list, the total and the empty
 * view. It runs on create and again when a request with code 0 returns Result.Ok.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.propriedade;
using com.pelnedex.crm.utils;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.especieflorestal;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.especieflorestal;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities.propriedade
{
    [Activity(Label = "ConsultaAreaEspecieActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaAreaEspecieActivity : CRMActivity
    {
        public ConsultaAreaEspecieActivity() : base(Resource.String.areasEspecies, string.Empty, false, false) { }

        TextView ovLBL_TotalArea
        {
            get { return this.FindViewById<TextView>(Resource.Id.LBLTotalArea); }
        }

        EditText ovTXT_TotalArea
        {
            get { return this.FindViewById<EditText>(Resource.Id.TXTTotalArea); }
        }

        ListView ovLV_Areas
        {
            get { return this.FindViewById<ListView>(Resource.Id.LVAreas); }
        }

        LinearLayout ovEmpty
        {
            get { return this.FindViewById<LinearLayout>(Resource.Id.empty); }
        }

        private List<TipoDeEspecieFlorestalFaixaEtariaEspecie> Lista;
        /// <summary>
        /// Keeps -1 when the Intent has no plot ID; that value is passed to the repository and the
        /// editor as is.
        /// </summary>
        long IDTalhaoFisico = -1;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity())
            {
                return;
            }

            SetContentView(Resource.Layout.Layout_ConsultaAreaEspecieActivity);
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDTalhaoFisico")))
                IDTalhaoFisico = Convert.ToInt32(Intent.GetStringExtra("IDTalhaoFisico"));
            // The totalArea string is a format whose placeholder takes the configured area unit.
            ovLBL_TotalArea.Text = string.Format(GetString(Resource.String.totalArea), MobileContext.Instance.getUnidadeMedidaAreaConfig());
            ovLV_Areas.ItemClick += ovLV_Areas_ItemClick;

            preencheListTalhoes();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.Menu_Consulta, menu);
            menu.FindItem(Resource.Id.Menu_Consulta_New).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.Menu_Consulta_New)
            {
                var mIntentEdit = new Intent(this, typeof(AreaEspecieActivity));
                // An empty ID makes the editor skip the lookup and build a new entry.
                mIntentEdit.PutExtra("IDTipoDeEspecieFlorestalFaixaEtariaEspecie", string.Empty);
                mIntentEdit.PutExtra("IDTalhaoFisico", IDTalhaoFisico.ToString());
                StartActivityForResult(mIntentEdit, 0);
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The editor returns Result.Ok after a successful save or delete, so only those
            // outcomes reload the list.
            if (requestCode == 0 && resultCode == Result.Ok)
            {
                preencheListTalhoes();
            }
        }

        public override void OnBackPressed()
        {
            // Back always reports Result.Ok to this screen's caller.
            SetResult(Result.Ok);
            Finish();
            base.OnBackPressed();
        }

        private void ovLV_Areas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var obj = e.Parent.GetItemAtPosition(e.Position).Cast<TipoDeEspecieFlorestalFaixaEtariaEspecie>();

            // A tapped item that yields null opens nothing.
            if (obj == null)
            {
                return;
            }

            var intent = new Intent(this, typeof(AreaEspecieActivity));
            intent.PutExtra("IDTipoDeEspecieFlorestalFaixaEtariaEspecie", obj.IDTipoDeEspecieFlorestalFaixaEtariaEspecie.ToString());
            // The edited entry keeps this plot's ID, so the editor's area check sums the same
            // plot's entries.
            intent.PutExtra("IDTalhaoFisico", IDTalhaoFisico.ToString());
            DroidUtils.AbreActivity(intent, 0);
        }

        public void preencheListTalhoes()
        {
            Lista = TipoDeEspecieFlorestalFaixaEtariaEspecieRepository.Instance.GetAreasDoTalhao(IDTalhaoFisico);
            // Null areas count as zero, and "n2" formats the sum with two decimals and group
            // separators in the current culture, so 1234.5 plus a null shows as 1,234.50 in an
            // English culture.
            ovTXT_TotalArea.Text = Lista.Sum(o => o.Area.GetValueOrDefault()).ToString("n2");
            // With no entries, the adapter is given the empty list and the empty view is shown.
            if (Lista.Count > 0)
            {
                ovLV_Areas.Adapter = new AreaEspecieFlorestalAdapter(this, Lista);
                ovEmpty.Visibility = ViewStates.Gone;
            }
            else
            {
                ovLV_Areas.Adapter = new AreaEspecieFlorestalAdapter(this, Lista);
                ovEmpty.Visibility = ViewStates.Visible;
            }
        }
    }
}
