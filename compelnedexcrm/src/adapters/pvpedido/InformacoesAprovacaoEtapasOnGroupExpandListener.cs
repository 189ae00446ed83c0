/*
 * Grows a nested stage list when one of its groups expands, because the list has a fixed height
 * instead of sizing to its content. It adds that stage's approval count times the row height to
 * the view's current height, and the collapse listener takes the same amount back.
 */
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Widget;
using Android.Views;

using Android.Runtime;

using CRM.Entidades.container;

namespace com.pelnedex.crm.adapters.pvpedido {
	public class InformacoesAprovacaoEtapasOnGroupExpandListener : Java.Lang.Object, ExpandableListView.IOnGroupExpandListener {
		private Activity context;
		private ExpandableListView expandableListView;
		private readonly int RowHeight;

		List<ContainerInformacoesAprovacaoEtapa> InformacoesEtapa;


		public InformacoesAprovacaoEtapasOnGroupExpandListener(Activity context, List<ContainerInformacoesAprovacaoEtapa> InformacoesEtapa, ExpandableListView expandableListView, int RowHeight) {
			this.context = context;

			this.InformacoesEtapa = InformacoesEtapa;
			this.expandableListView = expandableListView;
			this.RowHeight = RowHeight;

		}

		public void OnGroupExpand(int groupPosition) {

			var newHeight = InformacoesEtapa[groupPosition].Aprovacoes.Count() * RowHeight;
			var currentHeight = expandableListView.LayoutParameters.Height;

			// Example at 375 per row: three collapsed stages start at 1125, and opening one with 2
			// approvals gives 1875.
			var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, currentHeight + newHeight);
			expandableListView.LayoutParameters = layoutParams;
		}

	}
}
