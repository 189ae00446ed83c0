using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.controlelimitecredito;
using CRM.Entidades;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;

namespace com.pelnedex.crm.adapters.pedidovenda
{
	public class PedidoVendaLimiteDeCreditoAdapter : BaseAdapter<ControleLimiteCredito>
	{
		private Activity context;
		private List<ControleLimiteCredito> items { get; set; }
        private string simboloMonetario = RegraPedidoVendaNegociacao.simboloMonetarioReal;
        private NumberFormatInfo configMonetaria = RegraPedidoVendaNegociacao.configMonetariaReal;

        public PedidoVendaLimiteDeCreditoAdapter(Activity context, List<ControleLimiteCredito> list)
		{
			this.context = context;
			items = list;
		}

		public override ControleLimiteCredito this[int position]
		{
			get { return items[position]; }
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
			var item = this[position];
			var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.pedidovenda_limitedecredito_item, null);

			var ovTXT_Codigo = view.FindViewById<TextView>(Resource.Id.ovTXT_Codigo);
			var ovTXT_Valor = view.FindViewById<TextView>(Resource.Id.ovTXT_Valor);
			var ovTXT_Data = view.FindViewById<TextView>(Resource.Id.ovTXT_Data);
			var verUtilizado = view.FindViewById<TextView>(Resource.Id.verUtilizado);
			var ovTXT_Atualizacao = view.FindViewById<TextView>(Resource.Id.ovTXT_Atualizacao);

			ovTXT_Codigo.Text = item.codigo;
			ovTXT_Valor.Text = Android.App.Application.Context.Resources.GetString(Resource.String.valor_utilizado).Split('(')[0] + "(" + simboloMonetario + "):";
			ovTXT_Data.Text = Android.App.Application.Context.Resources.GetString(Resource.String.data_cadastro) + ":";
			verUtilizado.Text = String.Format(configMonetaria, "{0:C}", item.valorUtilizado);
			ovTXT_Atualizacao.Text = item.dataCadastro.ToShortDateString();

            if(RegraPedidoVendaNegociacao.pedidoVenda.codigo != null && RegraPedidoVendaNegociacao.pedidoVenda.codigo.Equals(item.codigo))
			{
				ovTXT_Codigo.SetBackgroundColor(global::Android.Graphics.Color.Green);
				return view;

			}

			ovTXT_Codigo.SetBackgroundColor(global::Android.Graphics.Color.Transparent);

			return view;
		}
	}
}
