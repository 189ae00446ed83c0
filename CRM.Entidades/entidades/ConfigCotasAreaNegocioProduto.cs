using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCOTASAREANEGOCIOPRODUTO")]
    public class ConfigCotasAreaNegocioProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGCOTASAREANEGOCIOPRODUTO")]
        public long IDConfigCotasAreaNegocioProduto { get; set; }
        [Column("IDCONFIGCOTASAREANEGOCIO")]
        public long? IDConfigCotasAreaNegocio { get; set; }
    }
}
