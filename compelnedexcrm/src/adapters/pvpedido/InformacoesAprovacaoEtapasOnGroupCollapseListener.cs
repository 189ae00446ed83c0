/*
 * Shrinks a nested stage list by the rows of a group being collapsed, so its fixed height keeps
 * matching the rows that are open. It undoes the matching expand listener, and both read the same
 * stage list and row height from the adapter that builds the list.
 */
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Widget;
using Android.Views;

using Android.Runtime;

using CRM.Entidades.container;

namespace com.pelnedex.crm.adapters.pvpedido {
	public class InformacoesAprovacaoEtapasOnGroupCollapseListener : Java.Lang.Object, ExpandableListView.IOnGroupCollapseListener{

		private Activity context;
		private ExpandableListView expandableListView;
		private readonly int RowHeight;

		List<ContainerInformacoesAprovacaoEtapa> InformacoesEtapa;


		public InformacoesAprovacaoEtapasOnGroupCollapseListener(Activity context, List<ContainerInformacoesAprovacaoEtapa> InformacoesEtapa, ExpandableListView expandableListView, int RowHeight) {
			this.context = context;

			this.InformacoesEtapa = InformacoesEtapa;
			this.expandableListView = expandableListView;
			this.RowHeight = RowHeight;

		}
		public void OnGroupCollapse(int groupPosition) {

			var newHeight = InformacoesEtapa[groupPosition].Aprovacoes.Count() * RowHeight;
			var currentHeight = expandableListView.LayoutParameters.Height;

			// Subtracts from the height already on the view instead of recomputing a total: at 375
			// per row, a list at 1875 that collapses a stage with 2 approvals drops to 1125.
			var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, currentHeight - newHeight);
			expandableListView.LayoutParameters = layoutParams;

		}

	}
}
