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
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.domain.pedidovenda;

namespace com.pelnedex.crm.adapters.pedidovenda
{
	public class PedidoVendaCustoPorHAAdapter : ArrayAdapter<ItemPedidoVenda>
	{
        internal class ViewHolder : Java.Lang.Object{

			internal TextView ovTXT_SubGrupoDeProduto;
			internal TextView ovTXT_ValorTotal;
			internal TextView ovTXT_CustoHA;
			internal TextView ovTXT_PotencialHA;
			internal TextView ovTXT_CustomerShare;

			internal TextView ovTXT_ValorValorTotal;
			internal TextView ovTXT_ValorCustoHA;
			internal TextView ovTXT_ValorPotencialHA;
			internal TextView ovTXT_ValorCustomerShare;

         }

        private ConsultaPedidoVendaCustoPorHAActivity context;
        private List<CustoPorAreaPedidoVenda> itens { get; set; }
        private string simboloMonetario = RegraPedidoVendaNegociacao.pedidoVenda.troca ? "SC" :
                                                                 RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.simboloMonetarioDolar : RegraPedidoVendaNegociacao.simboloMonetarioReal;
        private NumberFormatInfo configMonetaria = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.configMonetariaDolar : RegraPedidoVendaNegociacao.configMonetariaReal;
	
		public PedidoVendaCustoPorHAAdapter(ConsultaPedidoVendaCustoPorHAActivity context, List<CustoPorAreaPedidoVenda> list) : base(context, Android.Resource.Layout.SimpleListItem1)
		{

			this.context = context;
			itens = list;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			itens.AddRange(collection.Cast<CustoPorAreaPedidoVenda>());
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

            PedidoVendaCustoPorHAAdapter.ViewHolder holder;
            if (convertView == null) // otherwise create a new one
			{

                holder = new PedidoVendaCustoPorHAAdapter.ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.pedidovenda_custo_por_ha, null);

                holder.ovTXT_SubGrupoDeProduto = convertView.FindViewById<TextView>(Resource.Id.ovTXT_SubGrupoDeProduto);
                holder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);
                holder.ovTXT_CustoHA = convertView.FindViewById<TextView>(Resource.Id.ovTXT_CustoHA);
                holder.ovTXT_PotencialHA = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PotencialHA);
                holder.ovTXT_CustomerShare = convertView.FindViewById<TextView>(Resource.Id.ovTXT_CustomerShare);

                holder.ovTXT_ValorValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorTotal);
                holder.ovTXT_ValorCustoHA = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCustoHA);
                holder.ovTXT_ValorPotencialHA = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorPotencialHA);
                holder.ovTXT_ValorCustomerShare = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCustomerShare);

                convertView.Tag = holder;
            }
			else
			{

                holder = (PedidoVendaCustoPorHAAdapter.ViewHolder)convertView.Tag;
			}

            holder.ovTXT_SubGrupoDeProduto.Text = item.classeDeProduto;
            holder.ovTXT_ValorTotal.Text = Android.App.Application.Context.Resources.GetString(Resource.String.LABEL_VALOR_TOTAL).Split('(')[0] + "(" + simboloMonetario + "):";
            holder.ovTXT_CustoHA.Text = Android.App.Application.Context.Resources.GetString(Resource.String.LABEL_CUSTO).Replace("(MEDIDA_AREA)",MobileContext.Instance.getUnidadeMedidaAreaConfig()).Split('(')[0] + "(" + simboloMonetario + "):";
            holder.ovTXT_PotencialHA.Text = Android.App.Application.Context.Resources.GetString(Resource.String.LABEL_POTENCIAL).Replace("(MEDIDA_AREA)", MobileContext.Instance.getUnidadeMedidaAreaConfig()).Split('(')[0] + "(" + simboloMonetario + "):";
            holder.ovTXT_CustomerShare.Text = Android.App.Application.Context.Resources.GetString(Resource.String.LABEL_CUSTOMER_SHARE) + ":";

            holder.ovTXT_ValorValorTotal.TextFormatted = Html.FromHtml("<b>" + String.Format(configMonetaria, "{0:C}", item.valorTotal) + "</b>");
            holder.ovTXT_ValorCustoHA.TextFormatted = Html.FromHtml("<b>" + String.Format(configMonetaria, "{0:C}", item.custo) + "</b>");
            holder.ovTXT_ValorPotencialHA.TextFormatted = Html.FromHtml("<b> " + String.Format(configMonetaria, "{0:C}", item.potencial) + "</b>");
            holder.ovTXT_ValorCustomerShare.TextFormatted = Html.FromHtml("<b>" + item.customshare.ToNumero() + "</b>");


            return convertView;
        }
    }
}
