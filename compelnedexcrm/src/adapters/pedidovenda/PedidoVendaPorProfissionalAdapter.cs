using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.Entidades;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.domain.pedidovenda;

namespace com.pelnedex.crm.adapters.pedidovenda
{
	public class PedidoVendaPorProfissionalAdapter : ArrayAdapter<global::com.pelnedex.crm.domain.pedidovenda.PedidoVenda>
	{
        private Activity context;
        private List<global::com.pelnedex.crm.domain.pedidovenda.PedidoVenda> items { get; set; }

        public PedidoVendaPorProfissionalAdapter(Activity context, List<global::com.pelnedex.crm.domain.pedidovenda.PedidoVenda> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			items = list;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			items.AddRange(collection.Cast<global::com.pelnedex.crm.domain.pedidovenda.PedidoVenda>());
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
            var currencyFormatter = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL));
			var clienteMobile = items[position];

			View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.pedidovenda_item, null);
			
            TextView ovTXT_Nome   = view.FindViewById<TextView>(Resource.Id.ovTXT_Nome);
            TextView ovTXT_Data   = view.FindViewById<TextView>(Resource.Id.ovTXT_Data);
            TextView ovTXT_Codigo = view.FindViewById<TextView>(Resource.Id.ovTXT_Codigo);
            TextView ovTXT_Valor  = view.FindViewById<TextView>(Resource.Id.ovTXT_Valor);
            TextView ovTXT_Status = view.FindViewById<TextView>(Resource.Id.ovTXT_Status);
			TextView ovTXT_Validado = view.FindViewById<TextView>(Resource.Id.ovTXT_Validado);

            ovTXT_Nome.Text   = clienteMobile.nomeParceiro;
            ovTXT_Data.Text   = clienteMobile.dataCadastro.ToShortDateString();
            ovTXT_Codigo.Text = clienteMobile.codigo;

            var identificacao = PedidoVendaRepository.Instance.GetPedidoVendaIdentificacao(clienteMobile.idPedidoVenda);
            
            if (identificacao?.Troca == 0)
            {
                if (identificacao.Dolar == 1)
                {
                    currencyFormatter = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL));
                    ovTXT_Valor.Text = "US$ " + String.Format(currencyFormatter, "{0:C}", clienteMobile.valorTotal); 
                }
                else
                {
                    ovTXT_Valor.Text = String.Format(currencyFormatter, "{0:C}", clienteMobile.valorTotal); 
                }
            }
            else
            { 
                currencyFormatter = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL));
                ovTXT_Valor.Text  = String.Format(currencyFormatter,"{0:C}",clienteMobile.valorTotal)+" SC";
            }

            ovTXT_Status.Text = clienteMobile.status;
			ovTXT_Validado.Text = clienteMobile.finalizado == true ? this.Context.Resources.GetString(Resource.String.LABEL_PEDIDO_VENDA_FINALIZADO) : this.Context.Resources.GetString(Resource.String.LABEL_PEDIDO_VENDA_ABERTO);	
            return view;
        }
	}
}
