using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PAIS")]
    public class Pais : SyncEntity
    {
        [Key] [Column("IDPAIS")]
        public long IDPais { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("NACIONALIDADE")]
        public string Nacionalidade { get; set; }
    }
}
