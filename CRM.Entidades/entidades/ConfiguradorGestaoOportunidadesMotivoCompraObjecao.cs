using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESMOTIVOCOMPRAOBJECAO")]
    public class ConfiguradorGestaoOportunidadesMotivoCompraObjecao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESMOTIVOCOMPRAOBJECAO")]
        public long IDConfiguradorGestaoOportunidadesMotivoCompraObjecao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
