using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Range of record ids the server gave this device and the last one used (client database only, not synced).
    /// </summary>
    [Table("DRALATRA")]
    public class DralaTra : ISQLiteEntity
    {
        [Key] [Column("IDDRALATRA")]
        public long? IDDralaTra { get; set; }
        [Column("FINALATUAL")]
        public int? FinalAtual { get; set; }
        [Column("FINALPROX")]
        public int? FinalProx { get; set; }
        [Column("INICIOATUAL")]
        public int? InicioAtual { get; set; }
        [Column("INICIOPROX")]
        public int? InicioProx { get; set; }
        [Column("SEQUENCIA")]
        public int? Sequencia { get; set; }
        [Column("SOLICITAFAIXA")]
        [SqliteDefault("0")]
        public bool SolicitaFaixa { get; set; }
        [Column("SOLICITARFAIXA")]
        public string Solicitarfaixa { get; set; }
        [Column("ULTIMASEQUENCIA")]
        public int? Ultimasequencia { get; set; }
    }
}
