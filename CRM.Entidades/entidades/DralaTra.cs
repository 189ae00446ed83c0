using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DRALATRA")]
    public class DralaTra : SyncEntity
    {
        [Key] [Column("IDDRALATRA")]
        public long IDDralaTra { get; set; }
        [Column("FINALATUAL")]
        public long FinalAtual { get; set; }
        [Column("FINALPROX")]
        public long? FinalProx { get; set; }
        [Column("INICIOATUAL")]
        public long? InicioAtual { get; set; }
        [Column("INICIOPROX")]
        public int? InicioProx { get; set; }
        [Column("SEQUENCIA")]
        public int? Sequencia { get; set; }
        [Column("SOLICITAFAIXA")]
        public bool SolicitaFaixa { get; set; }
        [Column("SOLICITARFAIXA")]
        public string Solicitarfaixa { get; set; }
        [Column("ULTIMASEQUENCIA")]
        public long Ultimasequencia { get; set; }
    }
}
