using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCOTASAREANEGOCIO")]
    public class ConfigCotasAreaNegocio : SyncEntity
    {
        [Key] [Column("IDCONFIGCOTASAREANEGOCIO")]
        public long IDConfigCotasAreaNegocio { get; set; }
    }
}
