using System.Collections.Generic;
using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoPorPedidoOuContacaoPreco
    {
        public long IDFilial { get; set; }
        public long IDUsuario { get; set; }
        public long IDProduto { get; set; }
        public string QueryIDProduto { get; set; }
        public long IDPVTabelaPreco { get; set; }
        public string QueryIDPVTabelaPreco { get; set; }
        public bool? RestringeUltimaTabelaPreco { get; set; }
        public Campanha PVCampanha { get; set; }
        public Pedido PVTipoPedidoResumo { get; set; }
        /// <summary>The commercial conditions the price service found for this request.</summary>
        public List<ContainerBuscaPrecoRetorno> ListCondicaoComercialVinculada { get; set; }
    }
}
