using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.ocorrenciavistoriaimagem;

namespace com.pelnedex.crm.adapters.ocorrenciaidentificada
{
    class OcorrenciaImagemAdapter : BaseAdapter<OcorrenciaVistoriaImagem>
    {
        Activity context;
        List<OcorrenciaVistoriaImagem> items { get; set; }
        public OcorrenciaImagemAdapter(Activity context, List<OcorrenciaVistoriaImagem> list)
        {
            this.context = context;
            items = list;
        }

        public override OcorrenciaVistoriaImagem this[int position] { get { return items[position]; } }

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

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.OcorrenciaImagemActivityAdapterLayout, null);

            var imagemImg = convertView.FindViewById<ImageView>(Resource.Id.imagem);
            var imagemNome = convertView.FindViewById<TextView>(Resource.Id.imagemTitulo);

            imagemNome.Visibility = ViewStates.Gone;

            imagemImg.SetImageBitmap(DroidUtils.LoadAndResizeBitmap(item.imagem, 90, 120));
            imagemNome.Text = item.imagemNome;

            return convertView;
        }
    }
}
