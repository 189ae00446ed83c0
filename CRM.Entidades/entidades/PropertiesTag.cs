using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// A named setting the server gives the devices (its sync address: host, ports, host type), read
    /// by ArquiteturaRepository.findPropertiesTag with a device's own value (PROPERTIESTAGUSUARIO)
    /// over the default.
    /// </summary>
    [Table("PROPERTIESTAG")]
    public class PropertiesTag : SyncEntity
    {
        [Key] [Column("IDPROPERTIESTAG")]
        public long IDPropertiesTag { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("PADRAO")]
        public string Padrao { get; set; }
    }
}
