using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVONOMENCLATURA")]
    public class ConfiguradorCampoDemonstrativoNomenclatura : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVONOMENCLATURA")]
        public long IDConfiguradorCampoDemonstrativoNomenclatura { get; set; }
        [Column("IDCONFIGURADORCAMPODEMONSTRATIVO")]
        public long? IDConfiguradorCampoDemonstrativo { get; set; }
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
    }
}
