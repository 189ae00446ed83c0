using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOAVALIACAO")]
    public class ConfiguradorCampoDemonstrativoAvaliacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAO")]
        public long IDConfiguradorCampoDemonstrativoAvaliacao { get; set; }
    }
}
