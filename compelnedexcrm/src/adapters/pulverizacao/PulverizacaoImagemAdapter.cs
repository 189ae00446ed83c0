using System.Collections.Generic;
using System.IO;
using com.pelnedex.crm.utils;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.adapters.pulverizacao
{
    class PulverizacaoImagemAdapter : BaseAdapter<PulverizacaoNovaImagem>
    {
        Activity context;
        List<PulverizacaoNovaImagem> items
        {
            get;
            set;
        }

        public PulverizacaoImagemAdapter(Activity context, List<PulverizacaoNovaImagem> list)
        {
            this.context = context;
            items = list;
        }

        public override PulverizacaoNovaImagem this[int position]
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
            PulverizacaoNovaImagem item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.lvs_novo_painel_pulverizacao_gallery_imgs, null);
            var imageview = convertView.FindViewById<ImageView>(Resource.Id.lsv_pulverizacao_imageview);
            byte[] bArray = item.Imagem;

            if (bArray == null && item.ImagemReferencia != null && File.Exists(item.ImagemReferencia))
            {
                bArray = DroidUtils.PathToByte(item.ImagemReferencia);
                item.Imagem = null;
            }

            if (bArray != null)
                imageview.SetImageBitmap(DroidUtils.LoadAndResizeBitmap(bArray, 90, 120));
            else
                imageview.SetImageBitmap(null);

            return convertView;
        }

        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }
    }
}
