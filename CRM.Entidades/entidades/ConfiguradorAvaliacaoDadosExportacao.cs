using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAVALIACAODADOSEXPORTACAO")]
    public class ConfiguradorAvaliacaoDadosExportacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAVALIACAODADOSEXPORTACAO")]
        public long IDConfiguradorAvaliacaoDadosExportacao { get; set; }
        [Column("CAMPOEXPORTACAO")]
        public string Campoexportacao { get; set; }
        [Column("IDCONFIGURADORAVALIACAO")]
        public long? IDConfiguradorAvaliacao { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
    }
}
