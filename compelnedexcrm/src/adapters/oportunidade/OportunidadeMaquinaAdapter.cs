using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.oportunidade;
using Java.Lang;

namespace com.pelnedex.crm.adapters.oportunidade
{
    class OportunidadeMaquinaAdapter : BaseAdapter<OportunidadeMaquina>
    {
        List<OportunidadeMaquina> items { get; set; }
        private ConsultaOportunidadeMaquina context;
        private bool clicking = false;

        public OportunidadeMaquinaAdapter(ConsultaOportunidadeMaquina context, List<OportunidadeMaquina> list)
        {
            this.context = context;
            items = list;
        }

        public override OportunidadeMaquina this[int position]
        {
            get { return items[position]; }
        }

        public override int Count => items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.consultaoportunidademaquina_item, null);

            view.FindViewById<TextView>(Resource.Id.txtMaquinaNome).Text = item.NomeMaquina;
            view.FindViewById<TextView>(Resource.Id.txtMaquinaAno).Text = "Ano: " + item.Ano.ToString();
            view.FindViewById<TextView>(Resource.Id.item_valor).Text = item.ValorFormatado;

            view.FindViewById<TextView>(Resource.Id.txtMaquinaNome).Clickable = false;
            view.FindViewById<TextView>(Resource.Id.txtMaquinaAno).Clickable = false;
            view.FindViewById<TextView>(Resource.Id.item_valor).Clickable = false;

            var btn_remover = (View)view.FindViewById<LinearLayout>(Resource.Id.list_row_maquinarioOportunidade_idlinear);
            btn_remover.Tag = ((Java.Lang.Object)item.IDOportunidadeMaquina.ToString());
            btn_remover.Click += ovBTN_RemoverMaquinarioOportunidade_Click;
            return view;
        }

        private void ovBTN_RemoverMaquinarioOportunidade_Click(object sender, EventArgs e)
        {
            if (clicking) return;
            clicking = true;

            var ID = Convert.ToInt64(((LinearLayout)sender).Tag.ToString());
            context.abreConfirmacao(Resource.String.atencao, Resource.String.cm_mensagens_deletar_dialog, (s1, e1) => {
                clicking = false;
                context.RemoverMaquinarioOportunidade(ID);
            }
            , (s1, e1) => { clicking = false; }
            , false, false);
        }

    }
}
