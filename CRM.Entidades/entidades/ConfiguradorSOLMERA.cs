using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORRTR")]
    public class ConfiguradorSOLMERA : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORRTR")]
        public long IDConfiguradorSOLMERA { get; set; }
        [NotMapped]
        public bool ComunicaCriador { get; set; }
        [NotMapped]
        public bool ComunicaSuperior { get; set; }
        [NotMapped]
        public bool ComunicaTodosSuperiores { get; set; }
        [NotMapped]
        public string Email { get; set; }
        [Column("EXIBIRASSINATURARTR")]
        public bool ExibirAssinaturaSOLMERA { get; set; }
        /// <summary>The addresses set for a crop and activity pair (CONFIGURADORRTRATIVIDADECULTURAEMAIL).</summary>
        [NotMapped]
        public System.Collections.Generic.List<ConfiguradorSOLMERAAtividadeCulturaEmail> ListAtividadeCulturaEmail { get; set; } = new System.Collections.Generic.List<ConfiguradorSOLMERAAtividadeCulturaEmail>();
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
    }
}
