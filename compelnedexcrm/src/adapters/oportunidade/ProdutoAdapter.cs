using Android.App;
using Android.Widget;
using Android.Views;
using com.pelnedex.crm.domain.produto;
using System.Collections.Generic;
using Java.Lang;

namespace com.pelnedex.crm.adapters.oportunidade
{
	public class ProdutoAdapter : BaseAdapter<Produto>
	{
		Activity context;
		List<Produto> items {get;set;}
		public ProdutoAdapter (Activity context, List<Produto> list): base()
		{
			this.context = context;
			this.items = list;
		}
		public override Produto this[int position]
		{
			get { return items [position]; }
		}
		public override int Count
		{
			get { return items.Count; }
		}
		public override long GetItemId (int position)
		{
			return position;
		}
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var item = this [position];

			View view = convertView;
			if (view == null) // no view to re-use, create new
				view = context.LayoutInflater.Inflate(Resource.Layout.item_produto_item, null);
			var txtNomeProduto = view.FindViewById<TextView>(Resource.Id.item_produto_txt_nome);
			var cbSelecionado = view.FindViewById<CheckBox>(Resource.Id.item_produto_checkbox);

			txtNomeProduto.Text = item.descricao;
			cbSelecionado.Checked = item.check;

			return view;
		}
	}

	public class GrupoAdapter : BaseAdapter<global::com.pelnedex.crm.domain.classeproduto.ClasseProduto>
	{
		Activity context;
		List<global::com.pelnedex.crm.domain.classeproduto.ClasseProduto> items { get; set; }
		public GrupoAdapter(Activity context, List<global::com.pelnedex.crm.domain.classeproduto.ClasseProduto> list) : base()
		{
			this.context = context;
			this.items = list;
		}
		public override global::com.pelnedex.crm.domain.classeproduto.ClasseProduto this[int position]
		{
			get { return items[position]; }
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
			var item = this[position];

			View view = convertView;
			if (view == null) // no view to re-use, create new
				view = context.LayoutInflater.Inflate(Resource.Layout.item_grupo_produto_item, null);
			var txtNomeGrupo = view.FindViewById<TextView>(Resource.Id.item_grupo_produto_txt_nome);
			var cbSelecionado = view.FindViewById<CheckBox>(Resource.Id.item_grupo_produto_checkbox);

			txtNomeGrupo.Text = item.descricao;
			cbSelecionado.Checked = item.check;

			return view;
		}
	}
}
