using System.CodeDom.Compiler;
using Android.Runtime;
namespace com.pelnedex.crm.adapters.mapas {
	public class MapasSolicitacoesAdapter : Android.Widget.BaseAdapter<CRM.Entidades.container.ContainerMapaSolicitacao> {

		Android.Content.Context context { get; set; }

		public MapasSolicitacoesAdapter (Android.Content.Context context, System.Collections.Generic.List<CRM.Entidades.container.ContainerMapaSolicitacao> items) {

			this.context = context;
			this.items = items;
		}

		public override global::System.Int32 Count {
			get {
				return items.Count;
			}
		}

		public override CRM.Entidades.container.ContainerMapaSolicitacao this [int position] {
			get {
				return items [position];
			}
		}

		private System.Collections.Generic.List<CRM.Entidades.container.ContainerMapaSolicitacao> items { get; set; }

		public override long GetItemId (global::System.Int32 position) {
			return position;
		}

		public override Android.Views.View GetView (global::System.Int32 position, Android.Views.View convertView, Android.Views.ViewGroup parent) {
			var view = items [position];
			var view2 = convertView;

			MapasSolicitacoesAdapterViewHolder holder = null;

			if (view2 != null) {
				holder = view2.Tag as MapasSolicitacoesAdapterViewHolder;
			}

			if (holder == null) {
				view2 = context.GetSystemService (Android.Content.Context.LayoutInflaterService).JavaCast<Android.Views.LayoutInflater> ().Inflate (Resource.Layout.list_mapas_solicitacoes_item, parent, false);

				holder = new MapasSolicitacoesAdapterViewHolder () {
					ovTXT_Descricao = view2.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Descricao), ovTXT_Situacao = view2.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Situacao), ovTXT_DataHoraSolicitacao = view2.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_DataHoraSolicitacao), ovTXT_Processamentos = view2.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Processamentos)
				};

				view2.Tag = holder;
			}

			holder.ovTXT_Descricao.Text = $"SOLICITAÇÃO {view.Codigo}";
			holder.ovTXT_Situacao.Text = view.StatusDescricao;
			holder.ovTXT_DataHoraSolicitacao.Text = $"solicitado em {view.DataAvaliacaoTexto}";
			holder.ovTXT_Processamentos.Text = view.Processamentos;

			return view2;
		}
	}
}
