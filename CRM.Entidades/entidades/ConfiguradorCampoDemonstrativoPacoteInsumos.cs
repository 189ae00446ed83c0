using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOPACOTEINSUMOS")]
    public class ConfiguradorCampoDemonstrativoPacoteInsumos : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOPACOTEINSUMOS")]
        public long IDConfiguradorCampoDemonstrativoPacoteInsumos { get; set; }
    }
}
