using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESSITUACAO")]
    public class ConfiguradorGestaoOportunidadesSituacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESSITUACAO")]
        public long IDConfiguradorGestaoOportunidadesSituacao { get; set; }
    }
}
