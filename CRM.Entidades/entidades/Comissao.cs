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
        [NotMapped]
        public DateTime? DataVencimento { get; set; }
        [Column("DIASATRASOVENCIMENTOPARCELA")]
        public int DiasAtrasoVencimentoParcela { get; set; }
        [Column("NUMERONOTA")]
        public string NumeroNota { get; set; }
        [NotMapped]
        public string NumeroParcela { get; set; }
        [NotMapped]
        public string NumeroPedido { get; set; }
        [Column("RAZAOSOCIAL")]
        public string RazaoSocial { get; set; }
        [NotMapped]
        public decimal ValorComissao { get; set; }
        [Column("VALORDEVOLUCAO")]
        public decimal ValorDevolucao { get; set; }
        [Column("VALORNOTAFISCAL")]
        public decimal ValorNotaFiscal { get; set; }
        [NotMapped]
        public decimal ValorParcela { get; set; }
        [Column("VALORPREVISTOCOMISSAO")]
        public decimal ValorPrevistoComissao { get; set; }
        [Column("VALORRECEBIMENTO")]
        public decimal ValorRecebimento { get; set; }
    }
}
