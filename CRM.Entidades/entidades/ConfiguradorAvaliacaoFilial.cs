using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAVALIACAOFILIAL")]
    public class ConfiguradorAvaliacaoFilial : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAVALIACAOFILIAL")]
        public long IDConfiguradorAvaliacaoFilial { get; set; }
    }
}
