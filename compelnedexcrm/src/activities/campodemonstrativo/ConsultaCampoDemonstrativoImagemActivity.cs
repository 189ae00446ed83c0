using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.campodemonstrativo;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// Pictures of the demonstration plot being edited (CampoDemonstrativoController): "add" takes
    /// one from the gallery or the camera and stores it with the plot; a long press removes one
    /// after confirmation.
    /// </summary>
    [Activity(Label = "ConsultaCampoDemonstrativoImagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaCampoDemonstrativoImagemActivity : CRMActivity
    {
        private Java.IO.File file;
        private Java.IO.File dir;

        private ListView ovLV_Imagens => FindViewById<ListView>(Resource.Id.listViewObraAnexo);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.emptyListView);

        private long IDCampoDemonstrativo => CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo;

        public ConsultaCampoDemonstrativoImagemActivity() : base(Resource.String.imagens, string.Empty, false, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.ObraAnexoLista);
            ovLV_Imagens.ItemLongClick += OvLV_Imagens_ItemLongClick;

            if (DroidUtils.DispositivoTiraFotos())
                dir = DroidUtils.CriarDiretorioDeFotos();

            await PreencheLista();
        }

        private async Task PreencheLista()
        {
            var imagens = await new CampoDemonstrativoImagemDAO(null, null).GetListPorCampoDemonstrativoAsync(IDCampoDemonstrativo);
            ovLV_Imagens.Adapter = new ConsultaCampoDemonstrativoImagemAdapter(this, imagens);
            empty.Visibility = imagens.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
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

        private void OvLV_Imagens_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var imagem = ((ConsultaCampoDemonstrativoImagemAdapter)ovLV_Imagens.Adapter)[e.Position];
            abreConfirmacao(Resource.String.confirm, Resource.String.campodemonstrativo_imagem_excluir, async (s1, e1) =>
            {
                new CampoDemonstrativoImagemDAO(null, null).Remover(imagem.IDCampoDemonstrativoImagem);
                await PreencheLista();
            }, (s1, e1) => { });
        }

        private async Task IncluiImagem(string caminho)
        {
            var bytes = await DroidUtils.PathToByteAsync(caminho);
            if (bytes == null)
                return;

            await new CampoDemonstrativoImagemDAO(null, null).SalvarAsync(new CampoDemonstrativoImagem
            {
                IDCampoDemonstrativoImagem = -1,
                IDCampoDemonstrativo = IDCampoDemonstrativo,
                Imagem = bytes,
                ImagemNome = Path.GetFileName(caminho),
                IDUsuarioCadastro = Contexto.Instance.IDUsuario,
                DataHoraCadastro = Contexto.Instance.DataHoraAtual,
                DataHoraAlteracao = Contexto.Instance.DataHoraAtual
            });
            await PreencheLista();
        }

        protected override async void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode != Result.Ok)
                return;

            if (requestCode == DroidUtils.REQUEST_SELECIONAR_IMAGEM && data?.Data != null)
                await IncluiImagem(DroidUtils.GetPathToImage(data.Data));
            else if (requestCode == DroidUtils.REQUEST_CAPTURAR_IMAGEM && file != null && file.Exists())
                await IncluiImagem(file.Path);
        }
    }
}
