using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("INTEGRACAOSERVICOS")]
    public class Integracaoservicos : SyncEntity
    {
        [Key] [Column("IDINTEGRACAOSERVICOS")]
        public long IDIntegracaoservicos { get; set; }
        [Column("IDINTEGRACAOFONTEDEDADOS")]
        public long? IDIntegracaofontededados { get; set; }
        [Column("XML")]
        public string Xml { get; set; }
    }
}
