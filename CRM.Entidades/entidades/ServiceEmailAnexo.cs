using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SERVICEEMAILANEXO")]
    public class ServiceEmailAnexo : SyncEntity
    {
        [Key] [Column("IDSERVICEEMAILANEXO")]
        public long IDServiceEmailAnexo { get; set; }
        [Column("IDSERVICEEMAIL")]
        public long? IDServiceEmail { get; set; }
    }
}
