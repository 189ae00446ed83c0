using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEMOTIVOAREADENEGOCIO")]
    public class OportunidadeMotivoAreaDeNegocio : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEMOTIVOAREADENEGOCIO")]
        public long IDOportunidadeMotivoAreaDeNegocio { get; set; }
    }
}
