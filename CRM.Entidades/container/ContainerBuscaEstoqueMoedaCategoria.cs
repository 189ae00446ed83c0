using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaEstoqueMoedaCategoria
    {
        public string CategoriaCorDescricao { get; set; }
        public long IDCategoriaProduto { get; set; }
        public string Produto { get; set; }
        public string UnidadeMedida { get; set; }
        public decimal SaldoDisponivelDolar { get; set; }
        public decimal SaldoDisponivelReal { get; set; }
        public decimal SaldoFisicoDolar { get; set; }
        public decimal SaldoFisicoReal { get; set; }
        public long? IDFIlial { get; set; }
        /// <summary>The branch picked as filter (IDFIlial), shown on each row.</summary>
        public CRM.Entidades.entidades.Filial FiltroFilialEntidade { get; set; }
        public long? IDProduto { get; set; }
        public long? IDRegistrante { get; set; }
        public string? FiltroProduto { get; set; }
        public List<long> ListIDsCategoria { get; set; }
        public long? IDCategoria { get; set; }
        public long IDSegmento { get; set; }
        public long? IDProdutoSuperior { get; set; }
        public int? ORDEM { get; set; }
    }
}
