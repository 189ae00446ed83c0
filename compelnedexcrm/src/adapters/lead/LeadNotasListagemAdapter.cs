using System.CodeDom.Compiler;
using System.Linq;
namespace com.pelnedex.crm.adapters.lead {
	internal class LeadNotasListagemAdapter : Android.Widget.ArrayAdapter<CRM.Entidades.entidades.ItemDCTimeLineLead> {

		private global::com.pelnedex.crm.com.pelnedex.crm.activities.lead.LeadNotasListagemActivity context { get; set; }

		public LeadNotasListagemAdapter (global::com.pelnedex.crm.com.pelnedex.crm.activities.lead.LeadNotasListagemActivity context, System.Collections.Generic.List<CRM.Entidades.entidades.ItemDCTimeLineLead> list) : base (context, global::Android.Resource.Layout.SimpleListItem1, list) {
			this.context = context;
			itens = list;

		}

		public override void AddAll (System.Collections.ICollection collection) {
			base.AddAll (collection);
			itens.AddRange (collection.Cast<CRM.Entidades.entidades.ItemDCTimeLineLead> ());
		}

		public override global::System.Int32 Count {
			get {
				return itens.Count;
			}
		}

		private System.Collections.Generic.List<CRM.Entidades.entidades.ItemDCTimeLineLead> itens { get; set; }

		public override long GetItemId (global::System.Int32 position) {
			return position;
		}

		public override Android.Views.View GetView (global::System.Int32 position, Android.Views.View convertView, Android.Views.ViewGroup parent) {
			var _note = itens [position];

			convertView = Android.Views.LayoutInflater.From (context).Inflate (Resource.Layout.lead_notas_listagem_item, null, false);

			var lnl_principal = convertView.FindViewById<Android.Widget.TableRow> (Resource.Id.lnl_principal);
			var txt_nota = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.txt_nota);
			var txt_data = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.txt_data);

			txt_nota.TextFormatted = Android.Text.Html.FromHtml (global::com.pelnedex.crm.utils.HtmlUtils.RichHtmlParser (_note.Descricao));
			txt_data.Text = _note.DataHoraAlteracao.ToString ("dd/MM/yyyy   HH:mm");

			return convertView;
		}
	}
}
