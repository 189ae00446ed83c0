using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROASSOCIADO")]
    public class Parceiroassociado : SyncEntity
    {
        [Key] [Column("IDPARCEIROASSOCIADO")]
        public long IDParceiroassociado { get; set; }
        [Column("ASSOCIADO", TypeName = "NUMERIC")]
        public string Associado { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
    }
}
