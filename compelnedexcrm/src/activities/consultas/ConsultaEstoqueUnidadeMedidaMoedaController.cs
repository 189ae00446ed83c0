using CRM.Entidades.container;

namespace com.pelnedex.crm.activities.consultas
{
	/// <summary>
	/// Static holder of the stock-by-currency-and-category lookup: the search filters (branch,
	/// product, categories) and the rows found, read by ConsultaPrecoEstoqueMoedaCategoriaAdapter.
	/// </summary>
	public class ConsultaEstoqueUnidadeMedidaMoedaController
	{
		public static ContainerBuscaEstoqueMoedaCategoria parametros { get; set; }
		public static System.Collections.Generic.List<ContainerBuscaEstoqueMoedaCategoria> retorno { get; set; }
	}
}
