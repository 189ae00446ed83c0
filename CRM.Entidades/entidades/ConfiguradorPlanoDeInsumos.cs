using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPLANODEINSUMOS")]
    public class ConfiguradorPlanoDeInsumos : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPLANODEINSUMOS")]
        public long IDConfiguradorPlanoDeInsumos { get; set; }
        [Column("DATAENTREGAPADRAO")]
        public int? DataEntregaPadrao { get; set; }
    }
}
