using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.preplantio
{
    class PrePlantioImagemAdapter : BaseAdapter<PrePlantioImagem>
    {
        Activity context;
         
        List<PrePlantioImagem> items { get; set; }

        public PrePlantioImagemAdapter(Activity context, List<PrePlantioImagem> list)
        {
            this.context = context;
            items = list;
        }

        public override PrePlantioImagem this[int position]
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
            PrePlantioImagem item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_image_gallery, null);

            ImageView img = convertView.FindViewById<ImageView>(Resource.Id.item_image_gallery);

            byte[] imagem = item.Imagem;
            if (imagem == null && item.ImagemReferencia != null && System.IO.File.Exists(item.ImagemReferencia))
            {
                imagem = DroidUtils.PathToByte(item.ImagemReferencia);
                item.Imagem = null;
            }

            if (imagem != null)
            {
                Bitmap b = DroidUtils.LoadAndResizeBitmap(imagem, 90, 120);
                img.SetImageBitmap(b);
            }
            else
            {
                img.SetImageBitmap(null);
            }

            return convertView;
        }

        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }
    }
}
