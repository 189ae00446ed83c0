using System.CodeDom.Compiler;
using System.Linq;
namespace com.pelnedex.crm.adapters.lead {
	internal class GestaoDeEventosPrincipalAdapter : Android.Widget.ArrayAdapter<CRM.Entidades.entidades.Evento> {

		private Android.App.Activity context { get; set; }

		public GestaoDeEventosPrincipalAdapter (Android.App.Activity context, System.Collections.Generic.List<CRM.Entidades.entidades.Evento> list) : base (context, global::Android.Resource.Layout.SimpleListItem1, list) {
			this.context = context;
			items = list;

		}

		public override void AddAll (System.Collections.ICollection collection) {
			base.AddAll (collection);
			items.AddRange (collection.Cast<CRM.Entidades.entidades.Evento> ());
		}

		public override global::System.Int32 Count {
			get {
				return items.Count;
			}
		}

		private System.Collections.Generic.List<CRM.Entidades.entidades.Evento> items { get; set; }

		public override long GetItemId (global::System.Int32 position) {
			return position;
		}

		public override Android.Views.View GetView (global::System.Int32 position, Android.Views.View convertView, Android.Views.ViewGroup parent) {
			var item = items [position];

			convertView = convertView ?? context.LayoutInflater.Inflate (Resource.Layout.adp_gestao_de_eventos_item, null);

			convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Descricao).Text = item.Descricao;
			convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_StatusEvento).Text = item.StatusDescricao;
			convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_DataInicio).Text = item.DataHoraInicio.ToShortDateString ();
			convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_DataFim).Text = item.DataHoraFim.ToShortDateString ();
			convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Local).Text = item.LocalEvento;
			convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_QtdConvidados).Text = item.TotalConvidados.ToString ();
			convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Visibilidade).Text = item.VisibilidadeSeletor.Valor.ToString ();
			convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_QtdConfirmados).Text = item.TotalConfirmados.ToString ();

			return convertView;
		}
	}
}
