using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVONOMENCLATURA")]
    public class ConfiguradorCampoDemonstrativoNomenclatura : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVONOMENCLATURA")]
        public long IDConfiguradorCampoDemonstrativoNomenclatura { get; set; }
        [Column("DESCRICAONOMENCLATURA")]
        public string DescricaoNomenclatura { get; set; }
        [Column("IDCONFIGURADORCAMPODEMONSTRATIVO")]
        public long? IDConfiguradorCampoDemonstrativo { get; set; }
        [Column("NOMENCLATURA")]
        public CampoDemonstrativoNomenclatura Nomenclatura { get; set; }
    }
}
