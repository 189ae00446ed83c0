using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.adapters.produto
{
    public class ConsultaProdutoAdapter : BaseAdapter<Produto>
    {
        Activity context;
        List<Produto> items { get; set; }

        bool exibirUmVenda;

        public ConsultaProdutoAdapter(Activity context, List<Produto> list) : base()
        {
            this.context = context;
            items = list;
            this.exibirUmVenda = DataUtils.ExibirUmVenda();
        }
        public override Produto this[int position] { get { return items[position]; } }
        public override int Count { get { return items.Count; } }
        public override long GetItemId(int position) { return position; }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.consulta_produto_view_holder, null);
            TextView txtNomeProduto = convertView.FindViewById<TextView>(Resource.Id.txtNomeProduto);
            TextView txtSiglaUnidade = convertView.FindViewById<TextView>(Resource.Id.txtSiglaUnidade);
            TextView txtUnidadeVenda = convertView.FindViewById<TextView>(Resource.Id.txtUnidadeVenda);
            TextView txtValorTotalEstoque = convertView.FindViewById<TextView>(Resource.Id.txtValorTotalEstoque);
            TextView txtQuantidadeDisponivel = convertView.FindViewById<TextView>(Resource.Id.txtQuantidadeDisponivel);
            TextView txtValor = convertView.FindViewById<TextView>(Resource.Id.txtValor);
            TextView txtValorTotal = convertView.FindViewById<TextView>(Resource.Id.txtValorTotal);
            TextView txtDataVencimento = convertView.FindViewById<TextView>(Resource.Id.txtDataHoraVencimento);

            txtNomeProduto.Text = item.descricao;
            txtSiglaUnidade.Text = item.um_sigla.ToString();
            txtSiglaUnidade.Visibility = !this.exibirUmVenda ? ViewStates.Visible : ViewStates.Gone;
            txtUnidadeVenda.Text = item.um_venda.ToString();
            txtUnidadeVenda.Visibility = this.exibirUmVenda ? ViewStates.Visible : ViewStates.Gone;
            txtValorTotalEstoque.Text = item.total != null ? item.total.Value.ToMoeda() : null;
            txtQuantidadeDisponivel.Text = item.numeroUnidades != null ? item.numeroUnidades.Value.ToMilhar() : null;
            txtValor.Text = item.valor != null ? item.valor.Value.ToMoeda() : null;
            txtValorTotal.Text = item.valor_total != null ? item.valor_total.Value.ToMoeda() : null;
            txtDataVencimento.Text = item.dataEntrega.HasValue ? item.dataEntrega.Value.ToShortDateString() : string.Empty;

            return convertView;
        }
    }
}
