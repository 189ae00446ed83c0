using System.Collections.Generic;
using System;

namespace CRM.Entidades.container
{
    public class ContainerRelatorioPVPedidoModelo29
    {
        public string NUMEROPEDIDO { get; set; }
        public string FoneFilial { get; set; }
        public string EnderecoFilial { get; set; }
        public string CidadeUfFilial { get; set; }
        public string CepFilial { get; set; }
        public string EmailFilial { get; set; }
        public string CodigoNomeParceiro { get; set; }
        public DateTime PARCEIRODATA { get; set; }
        public string PARCEIROCNPJ { get; set; }
        public string PARCEIROINSCRICAOESTADUAL { get; set; }
        public string PARCEIROENDERECOCOBRANCA { get; set; }
        public string PARCEIROCIDADE { get; set; }
        public string PARCEIROESTADO { get; set; }
        public string PARCEIROCEP { get; set; }
        public string PARCEIROPESSOACONTATO { get; set; }
        public string PARCEIROFONE { get; set; }
        public string Safra { get; set; }
        public string PEDIDOCONDICAO { get; set; }
        public string PEDIDOVENDEDOR { get; set; }
        public string PEDIDOREGIAO { get; set; }
        public bool Troca { get; set; }
        public decimal? QuantidadeProdutoAgricolaTroca { get; set; }
        public string SiglaProdutoAgricola { get; set; }
        public decimal? ValorTotalDescontoTroca { get; set; }
        public object? ValorTotalInsumos { get; set; }
        public object? ValorTotalDesconto { get; set; }
        public string ObservacaoPedido { get; set; }
        public string CondicoesGeraisVenda { get; set; }
        public byte[] Assinatura { get; set; }
        public object? FRETE { get; set; }
        public decimal? ValorTotalGeralTroca { get; set; }
        public object? ValorTotalGeral { get; set; }
        public List<ContainerRelatorioPVPedidoModelo29_Item> ListaItens { get; set; } = new List<ContainerRelatorioPVPedidoModelo29_Item>();
    }
}
