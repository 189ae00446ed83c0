using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ENTIDADEGENERICA")]
    public class EntidadeGenerica : SyncEntity
    {
        [Key] [Column("IDENTIDADEGENERICA")]
        public long IDEntidadeGenerica { get; set; }
        [NotMapped]
        public object Chave { get; set; }
        [NotMapped]
        public int ChaveInt { get; set; }
        [NotMapped]
        public long ChaveLong { get; set; }
        [NotMapped]
        public string ChaveString { get; set; }
        [NotMapped]
        public long ID { get; set; }
        [NotMapped]
        public string Nome { get; set; }
        [NotMapped]
        public string Valor { get; set; }
        [Column("VALORID")]
        public decimal ValorID { get; set; }
        [NotMapped]
        public decimal ValorInt { get; set; }
        [NotMapped]
        public decimal ValorLong { get; set; }
        [NotMapped]
        public string ValorString { get; set; }
        [NotMapped]
        public string descricao { get; set; }
    }
}
