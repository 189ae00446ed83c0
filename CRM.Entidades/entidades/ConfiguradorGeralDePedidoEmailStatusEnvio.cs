using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGERALDEPEDIDOEMAILSTATUSENVIO")]
    public class ConfiguradorGeralDePedidoEmailStatusEnvio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGERALDEPEDIDOEMAILSTATUSENVIO")]
        public long IDConfiguradorGeralDePedidoEmailStatusEnvio { get; set; }
    }
}
