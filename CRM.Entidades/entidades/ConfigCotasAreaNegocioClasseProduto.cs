using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCOTASAREANEGOCIOCLASSEPRODUTO")]
    public class ConfigCotasAreaNegocioClasseProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGCOTASAREANEGOCIOCLASSEPRODUTO")]
        public long IDConfigCotasAreaNegocioClasseProduto { get; set; }
    }
}
