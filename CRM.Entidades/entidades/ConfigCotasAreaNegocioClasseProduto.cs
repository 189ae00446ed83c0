using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCOTASAREANEGOCIOCLASSEPRODUTO")]
    public class ConfigCotasAreaNegocioClasseProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGCOTASAREANEGOCIOCLASSEPRODUTO")]
        public long IDConfigCotasAreaNegocioClasseProduto { get; set; }
        [Column("IDCONFIGCOTASAREANEGOCIO")]
        public long? IDConfigCotasAreaNegocio { get; set; }
    }
}
