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
    /// The products of the demonstration field held by CampoDemonstrativoController. A tap opens
    /// the product in CampoDemonstrativoProdutoActivity (editing the controller's item); the menu
    /// adds a new one unless the field is read-only.
    /// </summary>
    [Activity(Label = "ConsultaCampoDemonstrativoProdutoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaCampoDemonstrativoProdutoActivity : CRMActivity
    {
        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_ListagemCampoDemonstrativoProduto);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyCampoDemonstrativoProduto);

        private List<CampoDemonstrativoProduto> lista = new List<CampoDemonstrativoProduto>();

        public ConsultaCampoDemonstrativoProdutoActivity() : base(Resource.String.consulta_campo_demonstrativo_produto_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consulta_campodemonstrativo_produto);
            ovLV_Listagem.ItemClick += (sender, e) =>
            {
                CampoDemonstrativoController.CampoDemonstrativoProduto = lista[e.Position];
                var intent = new Intent(this, typeof(CampoDemonstrativoProdutoActivity));
                intent.PutExtra("editando", true);
                intent.PutExtra("IDCampoDemonstrativoProduto", lista[e.Position].IDCampoDemonstrativoProduto);
                StartActivityForResult(intent, 0);
            };
            SetResult(Result.Ok);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            lista = CampoDemonstrativoController.CampoDemonstrativo?.ListaProduto?.ToList() ?? new List<CampoDemonstrativoProduto>();
            ovLV_Listagem.Adapter = new ConsultaCampoDemonstrativoProdutoAdapter(this, lista);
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
                var intent = new Intent(this, typeof(CampoDemonstrativoProdutoActivity));
                intent.PutExtra("editando", false);
                StartActivityForResult(intent, 0);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
