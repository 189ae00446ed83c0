using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERA")]
    public class ConfiguradorSOLMERA : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERA")]
        public long IDConfiguradorSOLMERA { get; set; }
        [Column("COMUNICACRIADOR")]
        public bool ComunicaCriador { get; set; }
        [Column("COMUNICASUPERIOR")]
        public bool ComunicaSuperior { get; set; }
        [Column("COMUNICATODOSSUPERIORES")]
        public bool ComunicaTodosSuperiores { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
        [Column("LISTATIVIDADECULTURAEMAIL")]
        public string ListAtividadeCulturaEmail { get; set; }
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
    }
}
