using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOUSUARIO")]
    public class ConfiguradorJornadaTrabalhoUsuario : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOUSUARIO")]
        public long IDConfiguradorJornadaTrabalhoUsuario { get; set; }
    }
}
