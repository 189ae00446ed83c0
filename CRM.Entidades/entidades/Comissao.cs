using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COMISSAO")]
    public class Comissao : SyncEntity
    {
        [Key] [Column("IDCOMISSAO")]
        public long IDComissao { get; set; }
        [Column("BASECOMISSAO")]
        public string BaseComissao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("DATAMOVIMENTO")]
        public DateTime? DataMovimento { get; set; }
        [Column("DATAPAGAMENTO")]
        public DateTime? DataPagamento { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [Column("DIASATRASOVENCIMENTOPARCELA")]
        public int DiasAtrasoVencimentoParcela { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDVENDEDOR")]
        public long? IDVendedor { get; set; }
        [Column("NUMERONOTA")]
        public string NumeroNota { get; set; }
        [Column("NUMEROPARCELA")]
        public string NumeroParcela { get; set; }
        [Column("NUMEROPEDIDO")]
        public string NumeroPedido { get; set; }
        [Column("RAZAOSOCIAL")]
        public string RazaoSocial { get; set; }
        [Column("VALORCOMISSAO")]
        public decimal ValorComissao { get; set; }
        [Column("VALORDEVOLUCAO")]
        public decimal ValorDevolucao { get; set; }
        [Column("VALORNOTAFISCAL")]
        public decimal ValorNotaFiscal { get; set; }
        [Column("VALORPARCELA")]
        public decimal? ValorParcela { get; set; }
        [Column("VALORPREVISTOCOMISSAO")]
        public decimal ValorPrevistoComissao { get; set; }
        [Column("VALORRECEBIMENTO")]
        public decimal ValorRecebimento { get; set; }
    }
}
