using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVONOMENCLATURA")]
    public class ConfiguradorCampoDemonstrativoNomenclatura : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVONOMENCLATURA")]
        public long IDConfiguradorCampoDemonstrativoNomenclatura { get; set; }
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
    }
}
