using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCULTURAPLANTIODECENDIO")]
    public class ConfiguradorCulturaPlantioDecendio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCULTURAPLANTIODECENDIO")]
        public long IdConfiguradorCulturaPlantioDecendio { get; set; }
        [Column("CCPD")]
        public string Ccpd { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
    }
}
