using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PIVO")]
    public class Pivo : SyncEntity
    {
        [Key] [Column("IDPIVO")]
        public long IDPivo { get; set; }
        [Column("MARCA")]
        public string Marca { get; set; }
    }
}
