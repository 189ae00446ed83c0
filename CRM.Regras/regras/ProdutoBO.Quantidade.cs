using CRM.Entidades.entidades;

namespace CRM.Regras.regras
{
    public partial class ProdutoBO
    {
        /// <summary>
        /// The quantity one step up: the product's fraction (QuantidadeFracao) when it has one,
        /// else 1. An empty quantity counts as 0.
        /// </summary>
        public decimal? MaisQuantidade(Produto Produto, decimal? Quantidade)
        {
            return (Quantidade ?? 0m) + PassoQuantidade(Produto);
        }

        /// <summary>
        /// The quantity one step down, never below 0.
        /// </summary>
        public decimal? MenosQuantidade(Produto Produto, decimal? Quantidade)
        {
            var Resultado = (Quantidade ?? 0m) - PassoQuantidade(Produto);
            return Resultado < 0m ? 0m : Resultado;
        }

        internal static decimal PassoQuantidade(Produto Produto)
        {
            return Produto?.QuantidadeFracao > 0m ? Produto.QuantidadeFracao.Value : 1m;
        }
    }
}
