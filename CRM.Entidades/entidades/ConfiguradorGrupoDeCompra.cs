using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGRUPODECOMPRA")]
    public class ConfiguradorGrupoDeCompra : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGRUPODECOMPRA")]
        public long IDConfiguradorGrupoDeCompra { get; set; }
    }
}
