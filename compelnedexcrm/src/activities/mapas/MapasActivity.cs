using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace com.pelnedex.crm.activities.mapas
{
    /// <summary>
    /// The maps entry of the main menu: it leads to the field's NDVI images
    /// (ImagensNDVIActivity) and to its map requests (SolicitacoesActivity); both share the map
    /// filters (partner, season, property, field) kept by BaseActivity.
    /// </summary>
    [Activity(Label = "MapasActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MapasActivity : CRMActivity
    {
        public MapasActivity() : base(Resource.String.mapas_titulo, "")
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_mapas);
            FindViewById<Button>(Resource.Id.ovBTN_MapasImagensNDVI).Click += (s, e) => StartActivity(new Intent(this, typeof(ImagensNDVIActivity)));
            FindViewById<Button>(Resource.Id.ovBTN_MapasSolicitacoes).Click += (s, e) => StartActivity(new Intent(this, typeof(SolicitacoesActivity)));
        }
    }
}
