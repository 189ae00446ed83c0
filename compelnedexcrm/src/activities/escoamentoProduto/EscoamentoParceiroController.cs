/*
 * Holds static app-wide state: a ModoVisualizacao flag, an EscoamentoParceiro, and a
 * ConfiguradorEscoamentoDeProduto.
 */
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.escoamentoProduto
{
	public static class EscoamentoParceiroController
	{
		public static bool ModoVisualizacao;
		public static EscoamentoParceiro EscoamentoParceiro { get; set; }
		public static ConfiguradorEscoamentoDeProduto ConfiguradorEscoamentoDeProduto { get; set; }
	}
}
