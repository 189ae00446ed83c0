using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOCAMPOSEDITAVEIS")]
    public class ConfiguradorCampoDemonstrativoCamposEditaveis : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOCAMPOSEDITAVEIS")]
        public long IDConfiguradorCampoDemonstrativoCamposEditaveis { get; set; }
        [Column("CAMPOEDITAVEL")]
        public string CampoEditavel { get; set; }
    }
}
