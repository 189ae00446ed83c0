using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.domain.campanhatroca;
using com.pelnedex.crm.domain.pedido;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.pelnedex.crm.adapters.simulacaotroca
{

    public class ItemPedidoSimulacaoTrocaAdapter : BaseAdapter<ItemPedido>
    {
        private Activity context;
        private List<ItemPedido> items { get; set; }

        private CampanhaTroca campanhaTroca;

        public ItemPedidoSimulacaoTrocaAdapter(Activity context, List<ItemPedido> list)
        {
            this.context = context;
            this.items = list;
            long? idCampanhaTroca = list.Select(s => s.idCampanhaTroca).FirstOrDefault();

            if (idCampanhaTroca != null)
            {
                this.campanhaTroca = CampanhaTrocaRepository.Instance.GetPorID((long)idCampanhaTroca);
            }
        }

        #region implemented abstract members of BaseAdapter

        public override ItemPedido this[int position] { get { return items[position]; } }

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
            var info = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Padrao), TipoMonetario.Comercial);
            var infoSimbolo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Padrao), TipoMonetario.Comercial).CurrencySymbol;

            var item = this[position];

            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.adapter_simulacao_troca_itempedido_row, null);

            TextView txtProduto = convertView.FindViewById<TextView>(Resource.Id.txtProdutoSimulacaoTroca);
            TextView txtQuantidade = convertView.FindViewById<TextView>(Resource.Id.txtQuantidadeSimulacaoTroca);
            TextView txtTotal = convertView.FindViewById<TextView>(Resource.Id.txtTotalSimulacaoTroca);

            txtProduto.Text = item.produto;
            if (campanhaTroca?.QtdeMinimaProdutos == 0)
            {
                txtQuantidade.Text = string.Empty;
            }
            else
            {
                txtQuantidade.TextFormatted = Android.Text.Html.FromHtml(string.Format("<b>{0} ({2})</b>: {1}", Application.Context.Resources.GetString(Resource.String.RecibidaQuantidade), item.quantidade.ToString("n3"), item.sigla));
            }

            txtTotal.TextFormatted = Android.Text.Html.FromHtml(string.Format("<font color='#7a716e'>{0} ({1}):</font> {2}", Application.Context.Resources.GetString(Resource.String.RecibidaTotal).Split('(')[0], item.Sigla_Comercial_SimulacaoTroca, string.Format(info, "{0:C}", item.total)));

            return convertView;
        }

        #endregion
    }
}
