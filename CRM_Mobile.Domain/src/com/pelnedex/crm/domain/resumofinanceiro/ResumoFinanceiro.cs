using System;
using SQLite;


namespace com.pelnedex.crm.domain.resumofinanceiro
{
    /// <summary>
    /// Financial and order summary for one partner, read only; every value is nullable because a
    /// partner may have no purchases, bills or orders.
    /// </summary>
    public class ResumoFinanceiro
    {
        [SQLite.Column("PARCEIRO_NOME")]
        public string parceiro_nome { get; set; } // Nome do cliente, passivo, concorrente ou parceiro;

        /// <summary>
        /// The mapped column name differs from the property name, so queries must use the column
        /// name.
        /// </summary>
        [SQLite.Column("VALORTITULOSAPAGAR")]
        public decimal? valorTitulosPagar { get; set; } // Valor total dos títulos a pagar; 

        [SQLite.Column("VALORTITULOSARECEBER")]
        public decimal? valorTitulosReceber { get; set; } // Valor total dos títulos a receber;

        [SQLite.Column("VALORDISPONIVELVENDA")]
        public decimal? valorDisponivelVenda { get; set; } // Valor de crédito disponível para venda;

        [SQLite.Column("NUMERODECOMPRAS")]
        public int? numeroCompras { get; set; } // Número de compras realizadas;

        [SQLite.Column("DATAPRIMEIRACOMPRA")]
        public DateTime? dataPrimeiraCompra { get; set; } // Data da primeira compra;

        [SQLite.Column("VALORPRIMEIRACOMPRA")]
        public decimal? valorPrimeiraCompra { get; set; } // Valor da primeira compra;

        [SQLite.Column("DATAANTEPENULTIMACOMPRA")]
        public DateTime? dataAntepenultimaCompra { get; set; } // Data da antepenúltima compra;

        [SQLite.Column("VALORANTEPENULTIMACOMPRA")]
        public decimal? valorAntepenultimaCompra { get; set; } // Valor da antepenúltima compra;

        [SQLite.Column("DATAPENULTIMACOMPRA")]
        public DateTime? dataPenultimaCompra { get; set; } // Data da penúltima compra;

        [SQLite.Column("VALORPENULTIMACOMPRA")]
        public decimal? valorPenultimaCompra { get; set; } // Valor da penúltima compra;

        [SQLite.Column("DATAULTIMACOMPRA")]
        public DateTime? dataUltimaCompra { get; set; } // Data da última compra;

        [SQLite.Column("VALORULTIMACOMPRA")]
        public decimal? valorUltimaCompra { get; set; } // Valor da última compra;

        [SQLite.Column("DATAMAIORCOMPRA")]
        public DateTime? dataMaiorCompra { get; set; } // Data da maior compra; 

        [SQLite.Column("VALORMAIORCOMPRA")]
        public decimal? valorMaiorCompra { get; set; } // Valor da maior compra; 

        /// <summary>
        /// Column ends in ACUMULO while the property says Acumulado; keep the column name as is.
        /// </summary>
        [SQLite.Column("VALORMAIORACUMULO")]
        public decimal? valorMaiorAcumulado { get; set; } // Valor do maior acumulado; 

        [SQLite.Column("DATAMAIORACUMULO")]
        public DateTime? dataMaiorAcumulo { get; set; } // Data do maior acumulado; 

        [SQLite.Column("NUMEROTITULOSANTECIPADOS")]
        public int? numeroTitulosAntecipados { get; set; } // Número de títulos antecipados;  

        /// <summary>
        /// Counted in days.
        /// </summary>
        [SQLite.Column("MAIORANTECIPACAO")]
        public int? maiorAntecipacao { get; set; } // Maior antecipação de títulos em dias; 
        
        [SQLite.Column("NUMERODETITULOSATRASADOS")]
        public int? numeroTitulosAtrasados { get; set; } // Número de título atrasados; 
        
        /// <summary>
        /// Counted in days, although the name starts with numero.
        /// </summary>
        [SQLite.Column("MAIORATRASODETITULO")]
        public int? numeroMaiorAtrasoTitulo { get; set; } // Maior atraso de títulos em dias; 

        [SQLite.Column("NUMERODETITULOSPONTUAIS")]
        public int? numeroTitulosPontuais { get; set; } // Número de títulos pontuais;  

        [SQLite.Column("NUMERODETITULOSPENDENTES")]
        public int? numeroTitulosPendentes { get; set; } // Número de títulos pendentes;  

        /// <summary>
        /// A balance, unlike valorTitulosReceber, which is the total amount.
        /// </summary>
        [SQLite.Column("SALDODETITULOSARECEBER")]
        public decimal? saldoTitulosReceber { get; set; } // Saldo de títulos a receber; 

        [SQLite.Column("NUMERODETITULOSVENCIDOS")]
        public int? numeroTitulosVencidos { get; set; } // Número de títulos vencidos;  

        [SQLite.Column("SALDODETITULOSVENCIDOS")]
        public decimal? saldoTitulosVencidos { get; set; } // Saldo de títulos vencidos; 

        [SQLite.Column("NUMEROCHEQUESDEVOLVIDOS")]
        public int? numeroChequesDevolvidos { get; set; } // Número de cheques devolvidos;  

        /// <summary>
        /// Counts orders made in the app, apart from numeroCompras.
        /// </summary>
        [SQLite.Column("NUMERODEPEDIDOS")]
        public int? numeroDePedidos { get; set; } // Número de pedidos do cliente no aplicativo;

        [SQLite.Column("DATAPRIMEIROPEDIDO")]
        public DateTime? dataPrimeiroPedido { get; set; } // Data dos primeiro pedido;

        [SQLite.Column("VALORPRIMEIROPEDIDO")]
        public decimal? valorPrimeiroPedido { get; set; } // Valor do primeiro pedido;

        [SQLite.Column("DATAANTEPENULTIMOPEDIDO")]
        public DateTime? dataAntePenultimoPedido { get; set; } // Data da antepenúltimo pedido

        [SQLite.Column("VALORANTEPENULTIMOPEDIDO")]
        public decimal? valorAntePenultimoPedido { get; set; } // Valor da antepenúltimo pedido; 

        [SQLite.Column("DATAPENULTIMOPEDIDO")]
        public DateTime? dataPenultimoPedido { get; set; } // Data da penúltimo pedido; 

        [SQLite.Column("VALORPENULTIMOPEDIDO")]
        public decimal? valorPenultimoPedido { get; set; } // Valor da penúltimo pedido; 

        [SQLite.Column("DATAULTIMOPEDIDO")]
        public DateTime? dataUltimoPedido { get; set; } // Data do último pedido; 

        [SQLite.Column("VALORULTIMOPEDIDO")]
        public decimal? valorUltimoPedido { get; set; } // Valor do último pedido; 

        [SQLite.Column("DATAMAIORPEDIDO")]
        public DateTime? dataMaiorPedido { get; set; } // Data do maior pedido do cliente;

        [SQLite.Column("VALORMAIORPEDIDO")]
        public decimal? valorMaiorPedido { get; set; } // Valor do maior pedido do cliente;
    }
}
