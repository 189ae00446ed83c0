using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOMOVEL")]
    public class ConfiguradorJornadaTrabalhoMovel : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOMOVEL")]
        public long IDConfiguradorJornadaTrabalhoMovel { get; set; }
    }
}
