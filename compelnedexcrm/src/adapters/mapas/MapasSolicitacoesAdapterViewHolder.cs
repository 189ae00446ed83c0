using System.CodeDom.Compiler;
namespace com.pelnedex.crm.adapters.mapas {
	public class MapasSolicitacoesAdapterViewHolder : Java.Lang.Object {
		public Android.Widget.TextView ovTXT_Descricao { get; set; }

		public Android.Widget.TextView ovTXT_Situacao { get; set; }

		public Android.Widget.TextView ovTXT_DataHoraSolicitacao { get; set; }

		public Android.Widget.TextView ovTXT_Processamentos { get; set; }
	}
}
