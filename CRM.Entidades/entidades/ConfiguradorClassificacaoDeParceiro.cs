using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCLASSIFICACAODEPARCEIRO")]
    public class ConfiguradorClassificacaoDeParceiro : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCLASSIFICACAODEPARCEIRO")]
        public long IDConfiguradorClassificacaoDeParceiro { get; set; }
    }
}
