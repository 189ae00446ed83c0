using Android.Widget;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.App;
using Android.Content;
using Android.Graphics;
using System;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.activities.pedidomultiselecao;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.repository;

namespace com.pelnedex.crm.adapters.pedido
{
	internal class ItemRecyclerViewAdapter : RecyclerView.Adapter, View.IOnClickListener
	{
		// Atributos.
		private Activity context;
		private List<domain.pedido.ItemPedidoMultiSelecao> itens;
		private Dictionary<string, List<string>> dictionary;
		private Dictionary<long, MyViewHolder> list;

		// Construtor.
		public ItemRecyclerViewAdapter(Activity context, List<domain.pedido.ItemPedidoMultiSelecao> itens, Dictionary<string, List<string>> dictionary)
		{
			this.context = context; 
			this.itens = itens;
			this.dictionary = dictionary;
			this.list = new Dictionary<long, MyViewHolder>();
		}
	
		public override int ItemCount
		{
			get { return itens.Count(); }
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var item = itens[position];
			var myHolder = holder as MyViewHolder;
			((MyViewHolder)holder).ovTXT_IdProduto.Text = item.idProduto.ToString();
			myHolder.ovTXT_Produto.Text = item.descricao;
			myHolder.ovTXT_Total.Text = item.total.ToNumero(3);
			myHolder.ovLL_TabelasDePreco.RemoveAllViews();
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var view = LayoutInflater.From(context).Inflate(Resource.Layout.multiSelecaoListItemExemplo, parent, false);
			return new MyViewHolder(view);
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		private void CriarColunaRegistro(domain.pedido.ItemPedidoMultiSelecao item, LinearLayout ovLL_TabelasDePreco)
		{
			int j = 0;
			foreach (KeyValuePair<string, List<string>> registro in this.dictionary)
			{
				for (int i = 0; i < registro.Value.ToList().Count; i++)
				{
					var itemtabeladepreco = registro.Value.ToList()[i];
					var view = registro.Key.Split('|')[1] + itemtabeladepreco + '_' + Convert.ToString(item.idProduto);
					if (ovLL_TabelasDePreco.FindViewWithTag("VAZIO_" + view) == null)
					{
						ovLL_TabelasDePreco.AddView(this.CriarTextView(ETipoColuna.VALORES_VAZIO, i, "VAZIO_" + view, "", j));
					}
					j++;
				}
			}
		}

		private TextView CriarTextView(ETipoColuna tipo, int id, string tag, string descricao, int numeroColuna, ItemTabelaPreco itemTabelaPreco = null)
		{
			int LARGURA = (int)(120 * context.Resources.DisplayMetrics.Density + 0.5f);
			int LARGURAQTDE = (int)(50 * context.Resources.DisplayMetrics.Density + 0.5f);
			int ALTURA = (int)(80 * context.Resources.DisplayMetrics.Density + 0.5f);

			TextView textView = new TextView(new ContextThemeWrapper(context, Resource.Style.multiSelecaoTextCellStyle), null, 0);
			LinearLayout.LayoutParams parametros = null;
			if (tipo == ETipoColuna.VALORES)
			{
				parametros = new LinearLayout.LayoutParams(LARGURA, ALTURA);
				parametros.LeftMargin = 3;
				parametros.Gravity = GravityFlags.CenterVertical;
			}
			else if (tipo == ETipoColuna.VALORES_QTDE)
			{
				parametros = new LinearLayout.LayoutParams(LARGURAQTDE, ALTURA);
				parametros.Gravity = GravityFlags.CenterVertical;
			}
			else
			{
				parametros = new LinearLayout.LayoutParams(LARGURA + LARGURAQTDE, LinearLayout.LayoutParams.MatchParent);
				parametros.LeftMargin = 3;
				parametros.Gravity = GravityFlags.CenterVertical;
			}

			textView.LayoutParameters = parametros;
			textView.Id = id;
			textView.Tag = tag.IsNullOrEmpty() ? itemTabelaPreco != null ? itemTabelaPreco.idCondicaoDePagamento.ToString() : null : tag;
			textView.Text = descricao;

			if (tipo == ETipoColuna.VALORES_QTDE)
			{
				textView.Gravity = GravityFlags.Center;

				if (textView.Text.IsNullOrEmpty())
				{
					textView.Background = numeroColuna % 2 != 0 ? context.Resources.GetDrawable(Resource.Color.multiSelecaoCorFundoLinhaImPar) : context.Resources.GetDrawable(Resource.Color.multiSelecaoCorFundoLinhaPar);
				}
				else
				{
					textView.SetBackgroundColor(Color.Transparent);
					if (numeroColuna % 2 != 0)
						textView.SetBackgroundResource(Resource.Drawable.multiSelecaoItemDetalheAlteradoImpares);
					else
						textView.SetBackgroundResource(Resource.Drawable.multiSelecaoItemDetalheAlteradoPares);
				}
			}
			else
			{
				textView.Background = numeroColuna % 2 != 0 ? context.Resources.GetDrawable(Resource.Color.multiSelecaoCorFundoLinhaImPar) : context.Resources.GetDrawable(Resource.Color.multiSelecaoCorFundoLinhaPar);
				textView.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
			}
			if (tipo == ETipoColuna.VALORES || tipo == ETipoColuna.VALORES_QTDE)
			{
				textView.SetOnClickListener(this);
			}

			return textView;
		}

		public void OnClick(View v)
		{
			var ovTXT_IdProduto = ((View)v.Parent.Parent).FindViewById<TextView>(Resource.Id.ovTXT_IdProduto);
			var ovTXT_TabelaPreco = ((View)v.Parent.Parent).FindViewById<TextView>(Resource.Id.ovTXT_Total);
			var ovLL_TabelasDePreco = ((View)v.Parent.Parent).FindViewById<LinearLayout>(Resource.Id.ovLL_TabelasDePreco);

			var selecionada = itens.Where(s => s.idProduto == ovTXT_IdProduto.Text.ToDecimal().Value).FirstOrDefault();

			ItemTabelaPreco itemTabelaPreco = null;

			SharedObjects.Instance.Put<domain.pedido.ItemPedidoMultiSelecao>(selecionada);
			selecionada.idPedidoMultiSelecao = RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao;

			Intent intent = new Intent(context, typeof(MultiSelecaoDetalhadoActivity));
			intent.PutExtra("idItemTabelaDePreco", itemTabelaPreco.IDItemTabelaDePreco.ToString());
			intent.PutExtra("idCondicaoDePagamento", itemTabelaPreco.idCondicaoDePagamento.ToString());
			DroidUtils.AbreActivity(intent, 13);
		}

		private enum ETipoColuna
		{
			CONDICAO_PAGAMENTO,
			VALORES,
			VALORES_QTDE,
			VALORES_VAZIO
		}

		private class MyViewHolder : RecyclerView.ViewHolder
		{
			public LinearLayout ovLL_TabelasDePreco;
			public TextView ovTXT_IdProduto;
			public TextView ovTXT_Produto;
			public TextView ovTXT_Total;

			public MyViewHolder(View view) : base(view)
			{
				ovLL_TabelasDePreco = view.FindViewById<LinearLayout>(Resource.Id.ovLL_TabelasDePreco);
				ovTXT_IdProduto = view.FindViewById<TextView>(Resource.Id.ovTXT_IdProduto);
				ovTXT_Produto = view.FindViewById<TextView>(Resource.Id.ovTXT_Produto);
				ovTXT_Total = view.FindViewById<TextView>(Resource.Id.ovTXT_Total);
			}
		}
	}
}
