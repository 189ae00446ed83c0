/*
 * Lists the plots (Talhao) tied to one property link, idVinculoImobiliario, and opens
 * TalhaoActivity to add or edit a plot. OnCreate reads ids and coordinates from string extras,
 * with defaults for missing ones. preencheListTalhoes reloads the list in OnCreate, in OnResume
 * and after an Ok result from the add screen. Pressing back returns Result.Ok to the caller.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.propriedade;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.contracts.propriedade;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.propriedade
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, Label = "ConsultaTalhaoActivity")]
    public class ConsultaTalhaoActivity : CRMActivity
    {
        /// <summary>
        /// -1 when the extra is missing; it is only forwarded to TalhaoActivity.
        /// </summary>
        private long idParceiro;
        private long idVinculoImobiliario;
        private long idPropriedade;
        /// <summary>
        /// Raw coordinate strings from the intent, used only when opening the add screen.
        /// </summary>
        private string latitude;
        private string longitude;

        private List<Talhao> listTalhao;

        private IPropriedadeRepository repProp = PropriedadeRepository.Instance;

        public ConsultaTalhaoActivity()
            : base(2131558429, "", false, false)
        {
        }

        private ListView ovLV_Talhao => FindViewById<ListView>(Resource.Id.ovLV_Talhao);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovLV_empty);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.consulta_talhao);

            // The ?? handles missing extras only; a present empty or non-numeric value makes
            // Convert.ToInt64 throw FormatException.
            idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro") ?? "-1");
            idVinculoImobiliario = Convert.ToInt64(Intent.GetStringExtra("idVinculoImobiliario") ?? "0");
            idPropriedade = Convert.ToInt64(Intent.GetStringExtra("idPropriedade") ?? "0");
            latitude = Intent.GetStringExtra("latitude");
            longitude = Intent.GetStringExtra("longitude");

            this.ovLV_Talhao.ItemClick += ovLV_Talhao_ItemClick;

            // The list is filled here and again in OnResume, which runs right after OnCreate.
            preencheListTalhoes();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.AddMenu, menu);
            menu.FindItem(Resource.Id.action_add).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_add)
            {
                Intent it = new Intent(this, typeof(TalhaoActivity));
                it.PutExtra("idParceiro", idParceiro.ToString());
                it.PutExtra("idPropriedade", idPropriedade.ToString());
                // Decimal commas become dots, so "-23,5" is sent as "-23.5"; a missing value is
                // sent as "".
                it.PutExtra("latitude", (!string.IsNullOrEmpty(latitude)) ? latitude.Replace(",", ".") : "");
                it.PutExtra("longitude", (!string.IsNullOrEmpty(longitude)) ? longitude.Replace(",", ".") : "");
                StartActivityForResult(it, 0);
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only request code 0 with Ok triggers this reload; OnResume reloads on return in any
            // case.
            if (requestCode == 0 && resultCode == Result.Ok)
                this.preencheListTalhoes();
        }

        public override void OnBackPressed()
        {
            // The result is set before finishing so the calling screen receives Ok.
            SetResult(Result.Ok);
            Finish();
            base.OnBackPressed();
        }

        private void ovLV_Talhao_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var talhao = e.Parent.GetItemAtPosition(e.Position).Cast<Talhao>();

            if (talhao == null)
                return;

            Intent it = new Intent(this, typeof(TalhaoActivity));
            it.PutExtra("idParceiro", idParceiro.ToString());
            it.PutExtra("idTalhao", talhao.idTalhao.ToString());
            it.PutExtra("idPropriedade", idPropriedade.ToString());
            // Editing opens without waiting for a result; OnResume refreshes the list on return.
            DroidUtils.AbreActivity(it);
        }

        public void preencheListTalhoes()
        {
            // The query uses only idVinculoImobiliario, which is 0 when the extra is missing.
            listTalhao = repProp.findTalhaoDoVinculoImobiliario(idVinculoImobiliario);

            // With no plots the old adapter is replaced by an empty one and the empty-state panel
            // is shown.
            if (listTalhao.Count > 0)
            {
                ovLV_Talhao.Adapter = new TalhaoAdapter(this, listTalhao);                
                ovEmpty.Visibility = ViewStates.Gone;
            }
            else
            {
                ovLV_Talhao.Adapter = new TalhaoAdapter(this, listTalhao);
                ovEmpty.Visibility = ViewStates.Visible;
            }
        }

        protected override void OnResume()
        {
            // Reloading on every resume picks up plots added or changed in TalhaoActivity.
            this.preencheListTalhoes();
            base.OnResume();
        }
    }
}
