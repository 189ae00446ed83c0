using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COTACAO")]
    public class Cotacao : SyncEntity
    {
        [Key] [Column("IDCOTACAO")]
        public long IDCotacao { get; set; }
        [Column("AGRICOLA")]
        public bool Agricola { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAENTREGA")]
        public DateTime DataEntrega { get; set; }
        [Column("DATAVALIDADECOTACAO")]
        public DateTime? DataValidadeCotacao { get; set; }
        [Column("DATAVALIDADEPEDIDO")]
        public DateTime DataValidadePedido { get; set; }
        [Column("DATAEDICAO")]
        public DateTime? Dataedicao { get; set; }
        [Column("FINALIZADO")]
        public bool Finalizado { get; set; }
        [Column("IDATENDIMENTO")]
        public long IDAtendimento { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long IDCondicaoDePagamento { get; set; }
        [Column("IDEMBALAGEM")]
        public long IDEmbalagem { get; set; }
        [Column("IDFILIALDISTRIBUICAO")]
        public long IDFilialDistribuicao { get; set; }
        [Column("IDLOCALFATURAMENTO")]
        public long IDLocalFaturamento { get; set; }
        [Column("IDPVMOEDA")]
        public long? IDPVMoeda { get; set; }
        [Column("IDSAFRA")]
        public long IDSafra { get; set; }
        [Column("IDSTATUSCOTACAO")]
        public long? IDStatusCotacao { get; set; }
        [Column("IDTIPONEGOCIACAO")]
        public long IDTipoNegociacao { get; set; }
        [Column("MOEDA")]
        public string Moeda { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [NotMapped]
        public string Parceiro { get; set; }
        [NotMapped]
        public decimal QtdeItens { get; set; }
        [Column("STATUS")] [SqliteDefault("1")]
        public int Status { get; set; }
        [Column("TIPOFRETE")]
        public int TipoFrete { get; set; }
        [NotMapped]
        public decimal TotalCotacao { get; set; }
    }
}
