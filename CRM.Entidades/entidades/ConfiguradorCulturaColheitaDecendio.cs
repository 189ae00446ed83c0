using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCULTURACOLHEITADECENDIO")]
    public class ConfiguradorCulturaColheitaDecendio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCULTURACOLHEITADECENDIO")]
        public long IdConfiguradorCulturaColheitaDecendio { get; set; }
        [Column("CCCD")]
        public string Cccd { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
    }
}
