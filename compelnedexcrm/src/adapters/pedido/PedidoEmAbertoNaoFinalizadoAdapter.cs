using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.adapters.pedido {
    public class PedidoEmAbertoNaoFinalizadoAdapter : BaseAdapter<Pedido> {
        Activity context;
        string nomenclaturaParceiro;
		List<Pedido> items { get; set; }

		public PedidoEmAbertoNaoFinalizadoAdapter(Activity context, List<Pedido> list) {
			this.context = context;

			items = list;

			this.nomenclaturaParceiro = MobileContext.Instance.getNomenclaturaProdutor(Application.Context.Resources.GetString(Resource.String.revendedor));
		}

        public override Pedido this[int position] {
			get {
				return items[position];
			}
		}
		
		public override int Count {
			get {
				return items.Count;
			}
		}

		public override long GetItemId(int position) {
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent) {
			Pedido item = this[position];
			View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.pedidoEmAberto_item, null);

			TextView tvParceiroNome = view.FindViewById<TextView>(Resource.Id.pedidoEmAberto_tvParceiroNome);
			TextView tvCodigo = view.FindViewById<TextView>(Resource.Id.pedidoEmAberto_tvCodigo);
			TextView tvDataCadastro = view.FindViewById<TextView>(Resource.Id.pedidoEmAberto_tvDataCadastro);

			tvCodigo.Text = item.codigo;		
			tvParceiroNome.TextFormatted = Android.Text.Html.FromHtml(String.Format("<b>{0}</b>: {1}", nomenclaturaParceiro, item.parceiro_nome));
			tvDataCadastro.Text = item.dataCadastro.ToShortDateString();

			return view;
		}
	}
}
