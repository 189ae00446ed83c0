using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.campodemonstrativo;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// The competitor products of the demonstration field held by CampoDemonstrativoController.
    /// A tap opens the entry in CampoDemonstrativoProdutoConcorrenteActivity (by id, or by its
    /// position when not saved yet); the menu adds a new one unless the field is read-only.
    /// </summary>
    [Activity(Label = "ConsultaCampoDemonstrativoProdutoConcorrenteActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaCampoDemonstrativoProdutoConcorrenteActivity : CRMActivity
    {
        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_ListagemCampoDemonstrativoProduto);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyCampoDemonstrativoProduto);

        private List<CampoDemonstrativoProdutoConcorrente> lista = new List<CampoDemonstrativoProdutoConcorrente>();

        public ConsultaCampoDemonstrativoProdutoConcorrenteActivity() : base(Resource.String.consulta_campo_demonstrativo_concorrente_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consulta_campodemonstrativo_produto);
            ovLV_Listagem.ItemClick += (sender, e) =>
            {
                var intent = new Intent(this, typeof(CampoDemonstrativoProdutoConcorrenteActivity));
                var item = lista[e.Position];
                intent.PutExtra("IDCampoDemonstrativoProdutoConcorrente", item.IDCampoDemonstrativoProdutoConcorrente > 0 ? item.IDCampoDemonstrativoProdutoConcorrente : -1);
                intent.PutExtra("posicao", e.Position);
                StartActivityForResult(intent, 0);
            };
            SetResult(Result.Ok);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            lista = CampoDemonstrativoController.CampoDemonstrativo?.ListaProdutoConcorrente?.ToList() ?? new List<CampoDemonstrativoProdutoConcorrente>();
            ovLV_Listagem.Adapter = new ConsultaCampoDemonstrativoProdutoConcorrenteAdapter(this, lista);
            empty.Visibility = lista.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_consulta_campodemonstrativo_item, menu);
            menu.FindItem(Resource.Id.mnu_campodemonstrativo_item_novo).SetVisible(CampoDemonstrativoController.CampoDemonstrativo?.SomenteLeitura != true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mnu_campodemonstrativo_item_novo)
            {
                StartActivityForResult(new Intent(this, typeof(CampoDemonstrativoProdutoConcorrenteActivity)), 0);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
