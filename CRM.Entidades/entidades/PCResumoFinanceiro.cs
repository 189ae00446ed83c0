using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PCRESUMOFINANCEIRO")]
    public class PCResumoFinanceiro : SyncEntity
    {
        [Key] [Column("IDPCRESUMOFINANCEIRO")]
        public long IDPCResumoFinanceiro { get; set; }
        [Column("DATAMAIORCOMPRA")]
        public DateTime? DataMaiorCompra { get; set; }
        [Column("DATAPENULTIMACOMPRA")]
        public DateTime? DataPenultimaCompra { get; set; }
        [Column("DATAPRIMEIRACOMPRA")]
        public DateTime? Dataprimeiracompra { get; set; }
        [Column("DATAULTIMACOMPRA")]
        public DateTime? Dataultimacompra { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long? IDAreaDeNegocio { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("QUANTIDADEDECOMPRAS")]
        public decimal? Quantidadedecompras { get; set; }
        [Column("VALORPENULTIMACOMPRA")]
        public decimal? ValorPenultimaCompra { get; set; }
        [Column("VALORPRIMEIRACOMPRA")]
        public decimal? ValorPrimeiraCompra { get; set; }
        [Column("VALORAPAGAR")]
        public decimal? Valorapagar { get; set; }
        [Column("VALORARECEBER")]
        public decimal? Valorareceber { get; set; }
        [Column("VALORDISPONIVELPARAVENDA")]
        public decimal? Valordisponivelparavenda { get; set; }
        [Column("VALORMAIORCOMPRA")]
        public decimal? Valormaiorcompra { get; set; }
        [Column("VALORTOTALDECOMPRAS")]
        public decimal? Valortotaldecompras { get; set; }
        [Column("VALORULTIMACOMPRA")]
        public decimal? Valorultimacompra { get; set; }
    }
}
