using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTRATO")]
    public class Contrato : SyncEntity
    {
        [Key] [Column("IDCONTRATO")]
        public long IDContrato { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("TIPOCONTRATO")]
        public int? Tipocontrato { get; set; }
    }
}
