using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SERVICOTIPOPARCEIRO")]
    public class Servicotipoparceiro : SyncEntity
    {
        [Key] [Column("IDSERVICOTIPOPARCEIRO")]
        public long IDServicotipoparceiro { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDSERVICO")]
        public long? IDServico { get; set; }
        [Column("IDTIPOPARCEIRO")]
        public long? IDTipoParceiro { get; set; }
    }
}
