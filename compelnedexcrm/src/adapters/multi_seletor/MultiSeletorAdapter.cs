using System.CodeDom.Compiler;
namespace com.pelnedex.crm.adapters.multi_seletor {
	public class MultiSeletorAdapter : Android.Widget.BaseAdapter<CRM_Mobile.Domain.com.pelnedex.cm.interfaces.IMultiSeletor> {

		private Android.App.Activity context { get; set; }

		public MultiSeletorAdapter (Android.App.Activity context, System.Collections.Generic.List<CRM_Mobile.Domain.com.pelnedex.cm.interfaces.IMultiSeletor> list) {
			this.context = context;
			Items = list;
		}

		public override CRM_Mobile.Domain.com.pelnedex.cm.interfaces.IMultiSeletor this [int position] {
			get {
				return Items [position];
			}
		}

		public override global::System.Int32 Count {
			get {
				return Items.Count;
			}
		}

		public System.Collections.Generic.List<CRM_Mobile.Domain.com.pelnedex.cm.interfaces.IMultiSeletor> Items { get; set; }

		public override long GetItemId (global::System.Int32 position) {
			return position;
		}

		public override Android.Views.View GetView (global::System.Int32 position, Android.Views.View convertView, Android.Views.ViewGroup parent) {
			var item = this [position];

			var view = convertView;

			if (view == null)
				view = context.LayoutInflater.Inflate (Resource.Layout.adpt_multi_seletor, null);

			var txt = view.FindViewById<Android.Widget.TextView> (Resource.Id.txt);
			var chk = view.FindViewById<Android.Widget.CheckBox> (Resource.Id.chk);

			txt.Text = item.ToString ();
			chk.Checked = item.Checked;

			return view;
		}
	}
}
