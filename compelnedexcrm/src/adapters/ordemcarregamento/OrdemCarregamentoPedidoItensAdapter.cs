using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using Java.Lang;

namespace com.pelnedex.crm.adapters.ordemcarregamento
{
    public class OrdemCarregamentoPedidoItensAdapter : ArrayAdapter<OrdemCarregamentoPedidoItem>
    {
        Activity context = null;

        List<OrdemCarregamentoPedidoItem> items { get; set; }

        public OrdemCarregamentoPedidoItensAdapter(Activity context, List<OrdemCarregamentoPedidoItem> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<OrdemCarregamentoPedidoItem>());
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
            var numFormatter = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real), TipoMonetario.Quantidade);
            
            var item = items[position];
            convertView = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.ordemcarregamento_itm_pedido, null));

            TextView ovProdutoDescricao = convertView.FindViewById<TextView>(Resource.Id.ordemcarregamento_Produto_Descricao);
            TextView ovSaldoACarregar = convertView.FindViewById<TextView>(Resource.Id.ordemcarregamento_Produto_SaldoACarregar);
            TextView ovSaldoDisponivel = convertView.FindViewById<TextView>(Resource.Id.ordemcarregamento_Produto_SaldoDisponivel);
            
            ovProdutoDescricao.Text = item.PVPedidoItemEntidade.ProdutoEntidade.Descricao;
            ovSaldoACarregar.Text = item.SaldoACarregar.ToString("N4");
            ovSaldoDisponivel.Text = item.SaldoDisponivel.ToString("N4");

            return convertView;
        }
    }
}
