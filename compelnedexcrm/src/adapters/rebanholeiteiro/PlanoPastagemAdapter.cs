using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.rebanholeiteiro;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class PlanoPastagemAdapter : BaseAdapter<PastagemProduto>
    {

        Activity context;

        private List<PastagemProduto> items { get; set; }
        public PlanoPastagemAdapter(Activity context, List<PastagemProduto> list)
        {
            this.context = context;
            this.items = list;
        }
        public override PastagemProduto this[int position]
        {
            get
            {
                return this.items[position];
            }
        }

        public override int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PastagemProduto item = this[position];

            convertView = convertView ?? this.context.LayoutInflater.Inflate(Resource.Layout.rebanholeiteiro_planopastagem_listitem, null);

            TextView tvAdapterPastagemProduto_DataCadastro = convertView.FindViewById<TextView>(Resource.Id.tvAdapter_PastagemProduto_DataCadastro);
            TextView tvAdapterPastagemProduto_ProdutoDescricao = convertView.FindViewById<TextView>(Resource.Id.tvAdapter_PastagemProduto_ProdutoDescricao);
            TextView tvAdapterPastagemProduto_Hectares = convertView.FindViewById<TextView>(Resource.Id.tvAdapter_PastagemProduto_Hectares);
            TextView tvAdapterPastagemProduto_TituloDataPlantio = convertView.FindViewById<TextView>(Resource.Id.tvAdapter_PastagemProduto_TituloData_Plantio);
            TextView tvAdapterPastagemProduto_DataPlantio = convertView.FindViewById<TextView>(Resource.Id.tvAdapter_PastagemProduto_Data_Plantio);
            TextView tvAdapterPastagemProduto_TituloDataFim = convertView.FindViewById<TextView>(Resource.Id.tvAdapter_PastagemProduto_TituloData_DataFim);
            TextView tvAdapterPastagemProduto_DataFim = convertView.FindViewById<TextView>(Resource.Id.tvAdapter_PastagemProduto_Data_DataFim);

            tvAdapterPastagemProduto_DataCadastro.Text = item.DataCadastro.ToShortDateString();
            tvAdapterPastagemProduto_ProdutoDescricao.Text = item.Descricao_Produto;
            tvAdapterPastagemProduto_Hectares.Text = item.Area.ToNumero(2, negativo: true);

            tvAdapterPastagemProduto_TituloDataPlantio.Visibility = item.DataPlantio == null ? ViewStates.Gone : ViewStates.Visible;
            tvAdapterPastagemProduto_DataPlantio.Visibility = item.DataPlantio == null ? ViewStates.Gone : ViewStates.Visible;
            tvAdapterPastagemProduto_DataPlantio.Text = item.DataPlantio?.ToShortDateString();

            tvAdapterPastagemProduto_TituloDataFim.Visibility = item.DataTermino == null ? ViewStates.Gone : ViewStates.Visible;
            tvAdapterPastagemProduto_DataFim.Visibility = item.DataTermino == null ? ViewStates.Gone : ViewStates.Visible;
            tvAdapterPastagemProduto_DataFim.Text = item.DataTermino?.ToShortDateString();

            return convertView;
        }
    }
}
