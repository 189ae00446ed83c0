using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.domain.insumoaplicado;

namespace com.pelnedex.crm.adapters.insumoaplicado
{
    public class InsumoAplicadoAdapter : ArrayAdapter<InsumoAplicado>
    {
        private Activity context;
        private List<InsumoAplicado> items { get; set; }

        public InsumoAplicadoAdapter(Activity context, List<InsumoAplicado> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.items.AddRange(collection.Cast<InsumoAplicado>());
        }

        public override int Count
        {
            get { return this.items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            InsumoAplicado item = items[position];
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.insumoaplicadoViewModel, null);

            TextView safra = convertView.FindViewById<TextView>(Resource.Id.ovTxt_safraDescricao);
            TextView area = convertView.FindViewById<TextView>(Resource.Id.ovTxt_AreaAplicada);

            TextView txtQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Quantidade);
            TextView txtQTD = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Quantidade_Label);
            TextView txtArea = convertView.FindViewById<TextView>(Resource.Id.ovTxt_AreaAplicada_Label);
            TextView txtProduto = convertView.FindViewById<TextView>(Resource.Id.ovTxt_ProdutoDescricao);
            TextView txtResponsavel = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Responsavel);
            TextView txtAreaAplicadaLabel = convertView.FindViewById<TextView>(Resource.Id.txtAreaAplicadaLabel);

            txtQTD.Text = txtQTD.Text.Replace(": ", "") + ": ";
            txtArea.Text = txtArea.Text.Replace(": ", "") + ": ";

            safra.Text = item.safra_descricao;
            area.Text = item.area.ToMetros(false, true);
            txtQuantidade.Text = item.quantidade.HasValue ? item.quantidade.Value.ToMetros(false, true) : decimal.Zero.ToMetros(false, true);
            txtProduto.Text = item.produto_descricao;
            txtResponsavel.Text =  item.UsuarioAtendimento;

            txtArea.Text = Start.currentActivity.GetString(Resource.String.lblAreaAplicadaLabel).ReplaceDC("MEDIDA_AREA", item.sigla_area)
                                   .ReplaceDC("MEDIDA_PRODUTIVIDADE", item.sigla) + ": ";

            txtAreaAplicadaLabel.Text = Start.currentActivity.GetString(Resource.String.lblAreaAplicada).ReplaceDC("MEDIDA_AREA", item.sigla_area)
                + ": ";
             
            return convertView;
        }
    }
}
