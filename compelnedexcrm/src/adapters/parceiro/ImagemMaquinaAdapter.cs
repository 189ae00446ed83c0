using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Android.App;
using System.Text.RegularExpressions;
using System.IO;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.maquinaimagem;

namespace com.pelnedex.crm.adapters.parceiro
{
    public class ImagemMaquinaAdapter : BaseAdapter<MaquinaImagem>
    {
        Activity context = null;

        private List<MaquinaImagem> items { get; set; }

        public ImagemMaquinaAdapter(Activity context, List<MaquinaImagem> list)
        {
            this.context = context;
            this.items = list;
        }

        public override MaquinaImagem this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.linha_anexospedido, null);

            ImageView imgView = convertView.FindViewById<ImageView>(Resource.Id.ovIMG_ModeloAnexo);
            LinearLayout lyLayoutIcones = convertView.FindViewById<LinearLayout>(Resource.Id.ovLayout_ImagemIcone);
            var imgNomeAnexo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_NomeAnexo);
            var ultimaModifica = convertView.FindViewById<TextView>(Resource.Id.ovTXT_UltimaModifica);

            Regex ImageFileExtensions = new Regex(@"[^\s]+(.*?)\.(jpg|jpeg|png|gif)$", RegexOptions.IgnoreCase);
            bool isImageFile = ImageFileExtensions.IsMatch(item.imagemNome);

            if (isImageFile)
            {
                imgView.Visibility = ViewStates.Visible;
                lyLayoutIcones.Visibility = ViewStates.Gone;

                var imagem = item.imagem;
                if(imagem == null && item.imagemReferencia != null && File.Exists(item.imagemReferencia))
                {
                    imagem = DroidUtils.PathToByte(item.imagemReferencia);
                    item.imagem = null;
                }

                if (imagem != null)
                    imgView.SetImageBitmap(DroidUtils.LoadAndResizeBitmap(imagem, 90, 120));
                else
                    imgView.SetImageBitmap(null);
            }
            else
            {
                imgView.Visibility = ViewStates.Gone;
                lyLayoutIcones.Visibility = ViewStates.Visible;
            }

            convertView.FindViewById<TextView>(Resource.Id.ovTXT_NomeAnexo).Text = item.observacao;
            convertView.FindViewById<TextView>(Resource.Id.ovTXT_UltimaModifica).Text = item.dataCadastro.ToString("dd/MM/yyyy");
            convertView.FindViewById<TextView>(Resource.Id.ovTXT_Categoria).Text = item.CategoriaDocumentos != null ? item.CategoriaDocumentos : "";

            return convertView;
        }
    }
}
