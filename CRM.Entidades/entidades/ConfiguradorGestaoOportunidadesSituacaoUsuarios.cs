using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESSITUACAOUSUARIOS")]
    public class ConfiguradorGestaoOportunidadesSituacaoUsuarios : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESSITUACAOUSUARIOS")]
        public long IDConfiguradorGestaoOportunidadesSituacaoUsuarios { get; set; }
    }
}
