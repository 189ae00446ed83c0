using System.CodeDom.Compiler;
namespace com.pelnedex.crm.adapters.obra {
	internal class ViewHolder : Java.Lang.Object {
		internal Android.Widget.TextView ovTXT_VolumeHorasNecessarias;

		internal Android.Widget.TextView ovTXT_ValorClasseDeProduto;

		internal Android.Widget.TextView ovTXT_ValorVolumeHorasNecessarias;
	}
}
