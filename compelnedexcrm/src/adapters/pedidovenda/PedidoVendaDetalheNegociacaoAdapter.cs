using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.Entidades;
using com.pelnedex.crm.activities.pedidovenda;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.domain.pedidovenda;
using Java.Util;

namespace com.pelnedex.crm.adapters.pedidovenda
{
	public class PedidoVendaDetalheNegociacaoAdapter : ArrayAdapter<ItemPedidoVenda>
	{
		class ViewHolder : Java.Lang.Object
		{
           public  LinearLayout ovLL_ValorLiquidoUnitario;
           public  LinearLayout ovLL_Margem;
            public TextView ovTXT_Produto;
            public TextView ovTXT_Dose;
            public TextView ovTXT_Area;
            public TextView ovTXT_Quantidade;
            public TextView ovTXT_NAplicacao;
            public TextView ovTXT_PercentualDesconto;
            public TextView ovTXT_Margem;
            public TextView ovTXT_EntregaTotal;
            public TextView ovTXT_ValorLiquidoUnitario;



            public TextView ovTXT_ValorDose;
            public TextView ovTXT_ValorArea;
            public TextView ovTXT_ValorQuantidade;
            public TextView ovTXT_ValorNAplicacao;
            public TextView ovTXT_ValorPercentualDesconto;
            public TextView ovTXT_ValorEntregaTotal;
            public TextView ovTXT_ValorValorLiquidoUnitario;
		}

		private ConsultaPedidoVendaDetalheNegociacaoActivity context;
		private List<ItemPedidoVenda> itens { get; set; }
        private bool apresentarMargem { get; set; }
        private bool troca = RegraPedidoVendaNegociacao.pedidoVenda.troca;
        private string simboloMonetario = RegraPedidoVendaNegociacao.pedidoVenda.dolar && !RegraPedidoVendaNegociacao.pedidoVenda.troca ?
                                                                RegraPedidoVendaNegociacao.simboloMonetarioDolar : RegraPedidoVendaNegociacao.simboloMonetarioReal;
        private NumberFormatInfo configMonetaria = RegraPedidoVendaNegociacao.pedidoVenda.dolar && !RegraPedidoVendaNegociacao.pedidoVenda.troca ?
                                                                RegraPedidoVendaNegociacao.configMonetariaDolar : RegraPedidoVendaNegociacao.configMonetariaReal;

        private Color VERDE = Color.ParseColor("#90EE90");

        public PedidoVendaDetalheNegociacaoAdapter(ConsultaPedidoVendaDetalheNegociacaoActivity context, List<ItemPedidoVenda> list,bool apresentarMargem = false) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{

			this.context = context;
			itens = list;
            this.apresentarMargem = apresentarMargem;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
            itens.AddRange(collection.Cast<ItemPedidoVenda>());
		}

		public override int Count
		{
			get
			{
				return itens.Count;
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = itens[position];

            ViewHolder holder;
            if (convertView == null) // otherwise create a new one
            {

                holder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.pedidovenda_detalhenegociacao_item, null);

               holder.ovLL_ValorLiquidoUnitario  = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_ValorLiquidoUnitario);
               holder.ovTXT_Produto              = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Produto);
               holder.ovTXT_Dose                 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Dose);
               holder.ovTXT_Area                 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Area);
               holder.ovTXT_Quantidade           = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
               holder.ovTXT_NAplicacao           = convertView.FindViewById<TextView>(Resource.Id.ovTXT_NAplicacao);
               holder.ovTXT_PercentualDesconto   = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PercentualDesconto);
               holder.ovTXT_ValorLiquidoUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorLiquidoUnitario);
               holder.ovTXT_EntregaTotal         = convertView.FindViewById<TextView>(Resource.Id.ovTXT_EntregaTotal);
               
               holder.ovTXT_ValorDose                 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDose);
               holder.ovTXT_ValorArea                 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorArea);
               holder.ovTXT_ValorQuantidade           = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidade);
               holder.ovTXT_ValorNAplicacao           = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNAplicacao);
               holder.ovTXT_ValorPercentualDesconto   = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorPercentualDesconto);
               holder.ovTXT_ValorValorLiquidoUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorLiquidoUnitario);
               holder.ovTXT_ValorEntregaTotal         = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorEntregaTotal);
               holder.ovLL_Margem = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Margem);
               holder.ovTXT_Margem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Margem);

                convertView.Tag = holder;
            }
            else
            {

                holder = (ViewHolder)convertView.Tag;
            }

            bool campanhaAplicada = item.IDCampanha != null; 

            holder.ovTXT_Produto.Text = item.produto;
            holder.ovTXT_Dose.Text = Android.App.Application.Context.Resources.GetString(Resource.String.dose) + " (" + item.unidadeMedida + "/" + item.unidadeMedidaArea + "):";
            holder.ovTXT_Area.Text = Android.App.Application.Context.Resources.GetString(Resource.String.label_valor_declaravel_2).Replace("MEDIDA_AREA", MobileContext.Instance.getUnidadeMedidaAreaConfig()) +":";
            holder.ovTXT_Quantidade.Text = Android.App.Application.Context.Resources.GetString(Resource.String.quatidade) + ":";
            holder.ovTXT_NAplicacao.Text = Android.App.Application.Context.Resources.GetString(Resource.String.numero_aplicacao) + ":";

            if ((int)Build.VERSION.SdkInt >= 24)
            {
				holder.ovTXT_ValorDose.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.dose.ToNumero() + SUFIXO(campanhaAplicada), FromHtmlOptions.ModeLegacy);
				holder.ovTXT_ValorArea.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.areaPedido.ToNumero() + SUFIXO(campanhaAplicada), FromHtmlOptions.ModeLegacy);
				holder.ovTXT_ValorQuantidade.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.quantidade + SUFIXO(campanhaAplicada), FromHtmlOptions.ModeLegacy);
				holder.ovTXT_ValorNAplicacao.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.numeroAplicacao + SUFIXO(campanhaAplicada), FromHtmlOptions.ModeLegacy);
				holder.ovTXT_ValorPercentualDesconto.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.percentualDesconto.ToNumero() + SUFIXO(campanhaAplicada), FromHtmlOptions.ModeLegacy);
                holder.ovLL_Margem.Visibility = apresentarMargem ? ViewStates.Visible : ViewStates.Gone ;
				holder.ovTXT_Margem.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.margem.ToNumero() + SUFIXO(campanhaAplicada), FromHtmlOptions.ModeLegacy);
				holder.ovTXT_ValorValorLiquidoUnitario.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + String.Format(configMonetaria, "{0:C}", item.valorUnitario) + SUFIXO(campanhaAplicada), FromHtmlOptions.ModeLegacy);
				holder.ovTXT_ValorEntregaTotal.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + String.Format(configMonetaria, "{0:C}", item.valorTotal) + SUFIXO(campanhaAplicada), FromHtmlOptions.ModeLegacy);
            }
            else
            {
				holder.ovTXT_ValorDose.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.dose.ToNumero() + SUFIXO(campanhaAplicada));
				holder.ovTXT_ValorArea.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.areaPedido.ToNumero() + SUFIXO(campanhaAplicada));
				holder.ovTXT_ValorQuantidade.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.quantidade + SUFIXO(campanhaAplicada));
				holder.ovTXT_ValorNAplicacao.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.numeroAplicacao + SUFIXO(campanhaAplicada));
				holder.ovTXT_ValorPercentualDesconto.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.percentualDesconto.ToNumero() + SUFIXO(campanhaAplicada));
                holder.ovLL_Margem.Visibility = apresentarMargem ? ViewStates.Visible : ViewStates.Gone;
				holder.ovTXT_Margem.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + item.margem.ToNumero() + SUFIXO(campanhaAplicada));
				holder.ovTXT_ValorValorLiquidoUnitario.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + String.Format(configMonetaria, "{0:C}", item.valorUnitario) + SUFIXO(campanhaAplicada));
				holder.ovTXT_ValorEntregaTotal.TextFormatted = Html.FromHtml(PREFIXO(campanhaAplicada) + String.Format(configMonetaria, "{0:C}", item.valorTotal) + SUFIXO(campanhaAplicada));
            }

            if (troca)
            {
                holder.ovLL_ValorLiquidoUnitario.Visibility = ViewStates.Gone;
                holder.ovTXT_PercentualDesconto.Text = Android.App.Application.Context.Resources.GetString(Resource.String.percentual_desconto).Split('(')[0] +"(SC):";
                holder.ovTXT_EntregaTotal.Text = Android.App.Application.Context.Resources.GetString(Resource.String.entregaTotal).Split('(')[0] + "(SC):";

            }
            else
            {
                holder.ovTXT_ValorLiquidoUnitario.Text = Android.App.Application.Context.Resources.GetString(Resource.String.valorLiquidoUnitario).Split('(')[0] + "(" + simboloMonetario + "):";
                holder.ovTXT_PercentualDesconto.Text = Android.App.Application.Context.Resources.GetString(Resource.String.percentual_desconto).Split('(')[0] + "(%):";
                holder.ovTXT_EntregaTotal.Text = Android.App.Application.Context.Resources.GetString(Resource.String.LABEL_VALOR_TOTAL).Split('(')[0] + "(" + simboloMonetario + "):";
            }

            convertView.SetBackgroundColor(campanhaAplicada ? VERDE : Color.Transparent);

            return convertView;
        }

        private string PREFIXO(bool campanhaAplicada)
        {
            return campanhaAplicada ? "<b><i>" : "<b>";
        }

		private string SUFIXO(bool campanhaAplicada)
		{
            return campanhaAplicada ? "</i></b>" : "</b>";
		}
	}
}
