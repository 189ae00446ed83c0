using System.CodeDom.Compiler;
namespace com.pelnedex.crm.adapters.maquinaavenda {
	public class GrupoMaquinaVendaAdapter : Android.Widget.BaseAdapter<global::com.pelnedex.crm.domain.classeproduto.ClasseProduto> {

		private Android.App.Activity context { get; set; }

		public GrupoMaquinaVendaAdapter (Android.App.Activity context, System.Collections.Generic.List<global::com.pelnedex.crm.domain.classeproduto.ClasseProduto> list) {
			this.context = context;
			items = list;

		}

		public override global::com.pelnedex.crm.domain.classeproduto.ClasseProduto this [int position] {
			get {
				return items [position];
			}
		}

		public override global::System.Int32 Count {
			get {
				return items.Count;
			}
		}

		private System.Collections.Generic.List<global::com.pelnedex.crm.domain.classeproduto.ClasseProduto> items { get; set; }

		public override long GetItemId (global::System.Int32 position) {
			return position;
		}

		public override Android.Views.View GetView (global::System.Int32 position, Android.Views.View convertView, Android.Views.ViewGroup parent) {
			var item = this [position];

			var view = convertView;

			if (view == null)
				view = context.LayoutInflater.Inflate (Resource.Layout.adpt_tipo_maquina_para_venda, null);

			var txt = view.FindViewById<Android.Widget.TextView> (Resource.Id.txt);
			var chk = view.FindViewById<Android.Widget.CheckBox> (Resource.Id.chk);

			txt.Text = item.descricao;
			chk.Checked = item.check;

			return view;
		}
	}
}
