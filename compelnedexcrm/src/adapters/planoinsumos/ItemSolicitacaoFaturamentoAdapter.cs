using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.planoinsumos;

namespace com.pelnedex.crm.adapters.planoinsumos
{
    public class ItemSolicitacaoFaturamentoAdapter : BaseAdapter<ItemSolicitacaoFaturamento>
    {
        Activity context;

        List<ItemSolicitacaoFaturamento> items;

        bool modoConsulta;

        private System.Globalization.NumberFormatInfo formatacaoPedidoSemPrefixo = arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter(false, arquitetura.cm.geral.DCConfiguracoesMonetarias.GetMoedaPadrao(arquitetura.cm.geral.EnumMoedaPadrao.Monetaria), arquitetura.cm.geral.TipoMonetario.Comercializacao);
        private string simboloMonetario = arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter(true, arquitetura.cm.geral.DCConfiguracoesMonetarias.GetMoedaPadrao(arquitetura.cm.geral.EnumMoedaPadrao.Monetaria), arquitetura.cm.geral.TipoMonetario.Comercializacao).CurrencySymbol.Trim();

        public ItemSolicitacaoFaturamentoAdapter(Activity context, List<ItemSolicitacaoFaturamento> list, bool modoConsulta)
        {
            this.context = context;
            items = list;
            this.modoConsulta = modoConsulta;
        }

        public void update(List<ItemSolicitacaoFaturamento> list)
        {
            items = list;
            this.NotifyDataSetChanged();
        }

        public override ItemSolicitacaoFaturamento this[int position]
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
            ItemSolicitacaoFaturamento item = this[position];

            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_solicitacaofaturamento_lancamento, null);

            //mostra o checkbox somente quando não esta no modo leitura
            CheckBox chkBoxItem = view.FindViewById<CheckBox>(Resource.Id.chkBoxItem);
            chkBoxItem.Visibility = this.modoConsulta ? ViewStates.Gone : ViewStates.Visible;
            chkBoxItem.Enabled = !this.modoConsulta;

            //mostra o imageView de edição somente se estiver no moodo consulta
            ImageView imgEditar = view.FindViewById<ImageView>(Resource.Id.imgItemEdit);
            imgEditar.Visibility = this.modoConsulta ? ViewStates.Visible : ViewStates.Gone;

            TextView txtProduto = view.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoPrimario);
            TextView txtQuantidadePendente = view.FindViewById<TextView>(Resource.Id.txtQuantidadePendente);
            TextView txtPendente = view.FindViewById<TextView>(Resource.Id.txtPendente);
            TextView txtSituacao = view.FindViewById<TextView>(Resource.Id.ovTXT_Situacao);
            TextView txtSolicitado = view.FindViewById<TextView>(Resource.Id.txtSolicitado);
            
            chkBoxItem.Checked = items[position].Selecionado;
            txtProduto.Text = item.Produto;
            txtQuantidadePendente.Text = "Quantidade Pendente: " + item.QuantidadePendente;
            txtPendente.Text = simboloMonetario + " Pendente: " + string.Format(formatacaoPedidoSemPrefixo,"{0:C}",item.ValorPendente);
            txtSituacao.Text = "Situação: " + item.Situacao;
            txtSolicitado.Text = "Quantidade Solicitada: " + item.QuantidadeSolicitada;

            return view;
        }
    }
}
