/*
 * Shows a grid or list of CampoDemonstrativoImagem pictures, one ImageView per item. Each bind
 * takes the item's Imagem bytes. If there are none, it reads the file at ImagemNome when that file
 * exists, then shrinks the bitmap through DroidUtils.LoadAndResizeBitmap before display.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using System.IO;

namespace com.pelnedex.crm.adapters.campodemonstrativo
{
    internal class ConsultaCampoDemonstrativoImagemAdapter : BaseAdapter<CampoDemonstrativoImagem>
    {
        Activity context;
        List<CampoDemonstrativoImagem> items { get; set; }

        public ConsultaCampoDemonstrativoImagemAdapter(Activity context, List<CampoDemonstrativoImagem> list)
        {

            this.context = context;
            items = list;
        }

        public override CampoDemonstrativoImagem this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            // A recycled view is reused as is. Only a missing one is inflated.
            convertView = convertView ?? context.LayoutInflater.Inflate(global::com.pelnedex.crm.Resource.Layout.campodemonstrativo_imagem_item, null);

            ImageView ovIM_Imagem = convertView.FindViewById<ImageView>(global::com.pelnedex.crm.Resource.Id.ovIM_Imagem);

            var ImagemByte = item.Imagem;

            // The file is read only when Imagem is null and the path exists. Imagem is left null,
            // so the file is read again each time this row is bound.
            if (ImagemByte == null && item.ImagemNome != null && System.IO.File.Exists(item.ImagemNome))
            {
                ImagemByte = item.ImagemNome.PathToByte();
                item.Imagem = null;
            }

            if (ImagemByte != null)
            {
                // LoadAndResizeBitmap is given the target size 90 and 120.
                ovIM_Imagem.SetImageBitmap(DroidUtils.LoadAndResizeBitmap(ImagemByte, 90, 120));
            }
            else
            {
                // Clears the image so a recycled view does not keep the previous item's picture.
                ovIM_Imagem.SetImageBitmap(null);
            }

            return convertView;
        }
    }
}
