/*
 * Shows an item's earlier sales as rows of the LVHistoricoItem layout, with the movement date and
 * the net unit price prefixed by the currency symbol. The decimal count is loaded from PVPedidoBO
 * into a static field shared by every instance. The currency symbol is fetched lazily per adapter
 * from the currency of the order held in PVPedidoController.pvPedido. Views are cached in a
 * ViewHolder stored in each row's Tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.pvpedido
{
	public class PVPedidoHistoricoItemAdapter : ArrayAdapter<ContainerHistoricoItem>
	{
		Activity context;
		EventListener listener;
		String simboloMoeda = null;
		String simboloCampanha = null;
		/// <summary>
		/// Static, so once loaded the value is shared by every adapter instance for the life of the
		/// process.
		/// </summary>
		static int casasDecimais = 0;

		List<ContainerHistoricoItem> Historico { get; set; }

		public PVPedidoHistoricoItemAdapter(Activity context, List<ContainerHistoricoItem> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			Historico = list;

			// Zero marks the count as not yet loaded, so if the stored count is itself 0 the query
			// runs again each time an adapter is built.
			if (casasDecimais == 0)
			{
				casasDecimais = new PVPedidoBO().GetQuantidadeCasasDecimais();
			}
		}

		public override void AddAll(ICollection collection)
		{
			base.AddAll(collection);
			Historico.AddRange(collection.Cast<ContainerHistoricoItem>());
		}

		#region implemented abstract members of BaseAdapter
		public override int Count
		{
			get
			{
				return Historico.Count;
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = Historico[position];

			ViewHolder viewHolder;
			if (convertView == null)
			{
				viewHolder = new ViewHolder();

				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.LVHistoricoItem, null, attachToRoot: false);

				viewHolder.ovTXT_Historico_PrecoPraticado = convertView.FindViewById<TextView>(Resource.Id.LVHistoricoItem_ovTXT_ValorUnitarioLiquido);
				viewHolder.ovTXT_Historico_DataPedido = convertView.FindViewById<TextView>(Resource.Id.LVHistoricoItem_ovTXT_DataMovimento);

				convertView.Tag = viewHolder;
			}
			else
			{
				viewHolder = (ViewHolder)convertView.Tag;
			}

			viewHolder.ovTXT_Historico_DataPedido.Text = item.DataMovimento.ToShortDateString();
			// The symbol is prepended directly to the number from ToNumero, which receives
			// casasDecimais as its argument.
			viewHolder.ovTXT_Historico_PrecoPraticado.Text = GetSimboloMoeda() + item.ValorUnitarioLiquido.ToNumero(casasDecimais);

			return convertView;
		}
		#endregion

		/// <summary>
		/// Looks up the symbol on the first call and caches it in this instance.
		/// PVPedidoController.pvPedido must already be set when the first row is drawn.
		/// </summary>
		private string GetSimboloMoeda()
		{
			if (simboloMoeda.IsNullOrEmpty())
			{
				PVMoeda pvmoeda = new PVMoedaBO().Get(PVPedidoController.pvPedido.IDPVMoeda);
				simboloMoeda = pvmoeda.Simbolo;
			}
			return simboloMoeda;
		}

		internal class ViewHolder : Java.Lang.Object
		{
			internal TextView ovTXT_Historico_PrecoPraticado;
			internal TextView ovTXT_Historico_DataPedido;
		}
	}
}
