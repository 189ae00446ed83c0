using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.pedido
{
	internal class ItemProdutoPedidoMultiSelecaoAdapter : ArrayAdapter<domain.pedido.ItemPedidoMultiSelecao>
	{
		// Atributos.
		private Activity _context;
		private List<domain.pedido.ItemPedidoMultiSelecao> items { get; set; }

		// Construtor.
		public ItemProdutoPedidoMultiSelecaoAdapter(Activity context, List<domain.pedido.ItemPedidoMultiSelecao> items) 
			: base(context, Android.Resource.Layout.SimpleListItem1, items) 
		{
			_context = context;
			this.items = items;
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
			domain.pedido.ItemPedidoMultiSelecao item = items[position];
			convertView = _context.LayoutInflater.Inflate(Resource.Layout.card_itemprodutoPedidoMultiSelecao, parent, false);
			TextView textViewDescricaoProduto = convertView.FindViewById<TextView>(Resource.Id.textViewDescricaoProduto);
			textViewDescricaoProduto.TextFormatted = Html.FromHtml(item.descricao + "<br/><font color='#CCCCCC'>" + item.descricaoClasseDeProduto + "</font>");
			return convertView;
		}
	}

	internal class ItemProdutoRecyclerViewAdapter : RecyclerView.Adapter
	{
		// Atributos.
		private List<domain.pedido.ItemPedidoMultiSelecao> lista;
		private Activity context;

		// Construtor.
		public ItemProdutoRecyclerViewAdapter(Activity context, List<domain.pedido.ItemPedidoMultiSelecao> lista)
		{
			this.context = context; 
			this.lista = lista;
		}

		public override int ItemCount
		{
			get { return lista.Count; }
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var view = holder as MyViewHolder;
			var item = this.lista[position];
			view.textViewDescricao.Text = item.descricao;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var convertView = LayoutInflater.From(context).Inflate(Resource.Layout.card_itemprodutoPedidoMultiSelecao, parent, false);
			return new MyViewHolder(convertView);
		}

		class MyViewHolder : RecyclerView.ViewHolder
		{
			public TextView textViewDescricao;

			public MyViewHolder(View view) : base(view)
			{
				textViewDescricao = (TextView)view.FindViewById(Resource.Id.textViewDescricaoProduto);
			}
		}
	}
}
