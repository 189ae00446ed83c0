using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container
{
    public class ContainerRelatorioPropostaCredito_PedidoFechamento
    {
        public long IDPVPEDIDOPARCELA { get; set; }
        public long? IDCLASSEDEPRODUTOSUPERIOR { get; set; }
        public long? IDCLASSEDEPRODUTO { get; set; }
        public string CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public string ICONE { get; set; }
        public string NIVEL { get; set; }
        public long IDPVPEDIDO { get; set; }
        public string CODIGOPARCELA { get; set; }
        public decimal? VALORPARCELA { get; set; }
        public string VENCIMENTOPARCELA { get; set; }
        public CompoeValorDeEnum COMPOEVALORENTRADA { get; set; }
        public string OBSERVACAOPARCELA { get; set; }
        public long IDPVPEDIDODADOBANCARIO { get; set; }
        public string AGENCIA { get; set; }
        public string CONTA { get; set; }
        public string BANCO { get; set; }
        public decimal? VALOR { get; set; }
        public string MODALIDADEFINANCIAMENTO { get; set; }
        public long IDPVPEDIDODADOCHEQUE { get; set; }
        public DateTime VENCIMENTO { get; set; }
        public string ORIGEMCHEQUEENUM { get; set; }
        public string CPFCNPJEMISSOR { get; set; }
        public string CPFCNPJPORTADOR { get; set; }
        public long IDPVPEDIDOMAQUINARIOUSADO { get; set; }
        public string MAQUINARIO { get; set; }
        public string CHASSI { get; set; }
    }
}
