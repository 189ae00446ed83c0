using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.cotacao;
using com.pelnedex.crm.arquitetura.repository.cotacaoimagem;
using com.pelnedex.crm.domain.cotacaoimagem;
using com.pelnedex.crm.utils;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.cotacao
{
    /// <summary>
    /// The pictures of the quotation held by CotacaoBO: a tap opens one in CotacaoImagemActivity
    /// and "add" takes a new one from the gallery or the camera into that screen.
    /// </summary>
    [Activity(Label = "CotacaoConsultaImagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class CotacaoConsultaImagemActivity : CRMActivity
    {
        private Java.IO.File file;
        private Java.IO.File dir;

        private ListView ovLV_Imagens => FindViewById<ListView>(Resource.Id.listViewObraAnexo);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.emptyListView);

        public CotacaoConsultaImagemActivity() : base(Resource.String.imagens, string.Empty, false, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.ObraAnexoLista);
            ovLV_Imagens.ItemClick += OvLV_Imagens_ItemClick;

            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            await PreencheLista();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.PadraoMenu, menu);
            menu.FindItem(Resource.Id.action_adicionar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_adicionar)
            {
                file = null;
                abreSeletorPopupImagem(GetString(Resource.String.PopupFotosMensagem),
                    (s1, e1) => DroidUtils.SelecionarImagem(),
                    (s1, e1) => DroidUtils.CapturarImagem(this, dir, out file));
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void OvLV_Imagens_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var imagem = e.Parent.GetItemAtPosition(e.Position).Cast<CotacaoImagem>();
            var intent = new Intent(this, typeof(CotacaoImagemActivity));
            intent.PutExtra("idCotacaoImagem", imagem.idCotacaoImagem.ToString());
            StartActivityForResult(intent, 0);
        }

        private async Task PreencheLista()
        {
            var lista = await CotacaoImagemRepository.Instance.GetCotacaoImagens(CotacaoBO.DBCotacao.IDCotacao);
            ovLV_Imagens.Adapter = new CotacaoImagemAdapter(this, lista);
            empty.Visibility = lista.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        private void AbreImagemNova(string pathImagem)
        {
            var intent = new Intent(this, typeof(CotacaoImagemActivity));
            intent.PutExtra("pathImagem", pathImagem);
            StartActivityForResult(intent, 0);
        }

        protected override async void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            switch (requestCode)
            {
                case DroidUtils.REQUEST_SELECIONAR_IMAGEM:
                    if (resultCode == Result.Ok && data?.Data != null)
                        AbreImagemNova(DroidUtils.GetPathToImage(data.Data));
                    break;
                case DroidUtils.REQUEST_CAPTURAR_IMAGEM:
                    if (resultCode == Result.Ok && file != null && file.Exists())
                        AbreImagemNova(file.Path);
                    break;
                default:
                    await PreencheLista();
                    break;
            }
        }
    }
}
