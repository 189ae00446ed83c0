using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LEADPRODUTO")]
    public class LeadProduto : SyncEntity
    {
        [Key] [Column("IDLEADPRODUTO")]
        public long IDLeadProduto { get; set; }
        [Column("IDLEAD")]
        public long? IDLead { get; set; }
        [NotMapped]
        public string ProdutoDescricao { get; set; }
        [NotMapped]
        public decimal Quantidade { get; set; }
        [NotMapped]
        public string UnidadeDeMedida { get; set; }
        [NotMapped]
        public decimal Valor { get; set; }
        [NotMapped]
        public decimal ValorTotal { get; set; }
    }
}
