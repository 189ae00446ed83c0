using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERA")]
    public class ConfiguradorSOLMERA : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERA")]
        public long IDConfiguradorSOLMERA { get; set; }
        [NotMapped]
        public bool ComunicaCriador { get; set; }
        [NotMapped]
        public bool ComunicaSuperior { get; set; }
        [NotMapped]
        public bool ComunicaTodosSuperiores { get; set; }
        [NotMapped]
        public string Email { get; set; }
        [Column("EXIBIRASSINATURASOLMERA")]
        public bool ExibirAssinaturaSOLMERA { get; set; }
        [Column("LISTATIVIDADECULTURAEMAIL")]
        public string ListAtividadeCulturaEmail { get; set; }
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
    }
}
