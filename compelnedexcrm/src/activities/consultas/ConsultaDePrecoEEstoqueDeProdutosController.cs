/*
 * Static slots that hold a price-and-stock query's filter and result list for a later screen to
 * read.
 */
using CRM.Entidades.container;

namespace com.pelnedex.crm.activities.consultas
{
	public class ConsultaDePrecoEEstoqueDeProdutosController
	{
		public static ContainerBuscaPrecoEEstoque parametros { get; set; }
		public static System.Collections.Generic.List<ContainerBuscaPrecoEEstoque> retorno { get; set; }
	}
}
