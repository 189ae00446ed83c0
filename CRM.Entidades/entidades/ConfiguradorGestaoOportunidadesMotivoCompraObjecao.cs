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
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
