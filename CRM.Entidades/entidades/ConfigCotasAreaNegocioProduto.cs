using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCOTASAREANEGOCIOPRODUTO")]
    public class ConfigCotasAreaNegocioProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGCOTASAREANEGOCIOPRODUTO")]
        public long IDConfigCotasAreaNegocioProduto { get; set; }
    }
}
