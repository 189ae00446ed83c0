using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOSTATUS")]
    public class ConfiguradorCampoDemonstrativoStatus : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOSTATUS")]
        public long IDConfiguradorCampoDemonstrativoStatus { get; set; }
        [Column("DESCRICAOSTATUS")]
        public string DescricaoStatus { get; set; }
        [Column("IDCONFIGURADORCAMPODEMONSTRATIVO")]
        public long? IDConfiguradorCampoDemonstrativo { get; set; }
        [Column("STATUS")]
        public int Status { get; set; }
    }
}
