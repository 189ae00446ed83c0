using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROBLEMATICA")]
    public class Problematica : SyncEntity
    {
        [Key] [Column("IDPROBLEMATICA")]
        public long IdPROBLEMATICA { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
    }
}
