using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container
{
    public class ContainerCalculaFreteItens
    {
        public DateTime? DataEntrega { get; set; }
        public long? IDCidadeLocalFaturamento { get; set; }
        public long? IDFilial { get; set; }
        public long? IDLocalEntrega { get; set; }
        public long? IDProduto { get; set; }
        public long? IDTabelaPrecoFrete { get; set; }
        public PVFreteModalidade ModalidadeDeCobrancaFrete { get; set; }
        public decimal? QuantidadeItem { get; set; }
        public decimal? PesoEmQuilos { get; set; }
        public decimal ValorTotalItem { get; set; }
        public TabelaPrecoTipoFrete TipoFreteItem { get; set; }
        /// <summary>Freight of the item as CalculaFreteBO computed it.</summary>
        public decimal ValorFreteItemCalculado { get; set; }
        /// <summary>The band the item's freight was taken from.</summary>
        public FaixaPrecoFrete FaixaPrecoFreteEntidade { get; set; }
        /// <summary>The vehicle of that band.</summary>
        public TipoVeiculo TipoVeiculoEntidade { get; set; }
        public decimal? ValorBaseTonelada { get; set; }
        public decimal? ValorDescargaTonelada { get; set; }
        public decimal? ValorAdicionalEntregaTonelada { get; set; }
        /// <summary>The table's minimum freight when the calculated one fell below it (and was raised to it).</summary>
        public decimal? ValorMinimoFrete { get; set; }
    }
}
