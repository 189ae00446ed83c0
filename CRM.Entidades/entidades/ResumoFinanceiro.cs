using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("RESUMOFINANCEIRO")]
    public class ResumoFinanceiro : SyncEntity
    {
        [Key] [Column("IDRESUMOFINANCEIRO")]
        public long IDResumoFinanceiro { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("DATAMAIORCOMPRA")]
        public DateTime? DataMaiorCompra { get; set; }
        [Column("DATAMAIORPEDIDO")]
        public DateTime? DataMaiorPedido { get; set; }
        [Column("DATAPENULTIMACOMPRA")]
        public DateTime? DataPenultimaCompra { get; set; }
        [Column("DATAPENULTIMOPEDIDO")]
        public DateTime? DataPenultimoPedido { get; set; }
        [Column("DATAPRIMEIROPEDIDO")]
        public DateTime? DataPrimeiroPedido { get; set; }
        [Column("DATAULTIMAATUALIZACAO")]
        public DateTime? DataUltimaAtualizacao { get; set; }
        [Column("DATAULTIMOPEDIDO")]
        public DateTime? DataUltimoPedido { get; set; }
        [Column("DATAANTEPENULTIMACOMPRA")]
        public DateTime? Dataantepenultimacompra { get; set; }
        [Column("DATAANTEPENULTIMOPEDIDO")]
        public DateTime? Dataantepenultimopedido { get; set; }
        [Column("DATAMAIORACUMULO")]
        public DateTime? Datamaioracumulo { get; set; }
        [Column("DATAPRIMEIRACOMPRA")]
        public DateTime? Dataprimeiracompra { get; set; }
        [Column("DATAULTIMACOMPRA")]
        public DateTime? Dataultimacompra { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("MAIORANTECIPACAO")]
        public int? MaiorAntecipacao { get; set; }
        [Column("MAIORATRASODETITULO")]
        public int? MaiorAtrasoDeTitulo { get; set; }
        [Column("NUMEROTITULOSANTECIPADOS")]
        public int? NumeroTitulosAntecipados { get; set; }
        [Column("NUMEROCHEQUESDEVOLVIDOS")]
        public int? Numerochequesdevolvidos { get; set; }
        [Column("NUMERODECOMPRAS")]
        public int? Numerodecompras { get; set; }
        [Column("NUMERODEPEDIDOS")]
        public int? Numerodepedidos { get; set; }
        [Column("NUMERODETITULOSATRASADOS")]
        public int? Numerodetitulosatrasados { get; set; }
        [Column("NUMERODETITULOSPENDENTES")]
        public int? Numerodetitulospendentes { get; set; }
        [Column("NUMERODETITULOSPONTUAIS")]
        public int? Numerodetitulospontuais { get; set; }
        [Column("NUMERODETITULOSVENCIDOS")]
        public int? Numerodetitulosvencidos { get; set; }
        [Column("SALDODETITULOSARECEBER")]
        public decimal? SaldoDeTitulosAReceber { get; set; }
        [Column("SALDODETITULOSVENCIDOS")]
        public decimal? SaldoDeTitulosVencidos { get; set; }
        [Column("VALORDISPONIVELVENDA")]
        public decimal? ValorDisponivelVenda { get; set; }
        [Column("VALORMAIORPEDIDO")]
        public decimal? ValorMaiorPedido { get; set; }
        [Column("VALORPENULTIMACOMPRA")]
        public decimal? ValorPenultimaCompra { get; set; }
        [Column("VALORPENULTIMOPEDIDO")]
        public decimal? ValorPenultimoPedido { get; set; }
        [Column("VALORPRIMEIRACOMPRA")]
        public decimal? ValorPrimeiraCompra { get; set; }
        [Column("VALORPRIMEIROPEDIDO")]
        public decimal? ValorPrimeiroPedido { get; set; }
        [Column("VALORTITULOSAPAGAR")]
        public decimal? ValorTitulosAPagar { get; set; }
        [Column("VALORTITULOSARECEBER")]
        public decimal? ValorTitulosAReceber { get; set; }
        [Column("VALORULTIMOPEDIDO")]
        public decimal? ValorUltimoPedido { get; set; }
        [Column("VALORANTEPENULTIMACOMPRA")]
        public decimal? Valorantepenultimacompra { get; set; }
        [Column("VALORANTEPENULTIMOPEDIDO")]
        public decimal? Valorantepenultimopedido { get; set; }
        [Column("VALORMAIORACUMULO")]
        public decimal? Valormaioracumulo { get; set; }
        [Column("VALORMAIORCOMPRA")]
        public decimal? Valormaiorcompra { get; set; }
        [Column("VALORULTIMACOMPRA")]
        public decimal? Valorultimacompra { get; set; }
    }
}
