using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.correiomensagem;
using com.pelnedex.crm.arquitetura.repository.correiomensagem;
using com.pelnedex.crm.arquitetura.repository.leite;
using com.pelnedex.crm.domain.itemmenu;

namespace com.pelnedex.crm.adapters.itemmenu
{
    class ItemMenuAdapter : BaseAdapter<ItemMenu>
    {
        Activity context;
        List<ItemMenu> items { get; set; }

        ICorreioMensagemRepository correioMensagemRep = CorreioMensagemRepository.Instance;
        public ItemMenuAdapter(Activity context, List<ItemMenu> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override ItemMenu this[int position]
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
            ItemMenu item = this[position];

            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.adapter_menuprincipal_item, null);
            }
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.adapter_menuprincipal_item, null);
            TextView txt_title = convertView.FindViewById<TextView>(Resource.Id.adapter_menuprincipal_item_text);
            ImageView imageView = convertView.FindViewById<ImageView>(Resource.Id.menu_image_item);
            TextView txt_Indicador = convertView.FindViewById<TextView>(Resource.Id.txtIndicator);
            txt_title.Text = item.Descricao;
            imageView.SetImageResource(item.idIcone);
            imageView.Tag = item.idIcone;
            txt_Indicador.Tag = item.idIcone;

            if(!String.IsNullOrEmpty(item.textoIndicador))
            {
                ViewGroup.LayoutParams layoutParams = txt_Indicador.LayoutParameters;

                layoutParams.Width = item.textoIndicador.Length * 20;

                txt_Indicador.LayoutParameters = layoutParams;

                txt_Indicador.Visibility = ViewStates.Visible;

                txt_Indicador.Text = item.textoIndicador;
            } 

            convertView.Id = (int)item.Id;

            return convertView;
        }



    }
}
