using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGERALPEDIDOSAVISTAPARACLIENTESBLOQUEADOS")]
    public class ConfiguradorGeralPedidosAVistaParaClientesBloqueados : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGERALPEDIDOSAVISTAPARACLIENTESBLOQUEADOS")]
        public long IDConfiguradorGeralPedidosAVistaParaClientesBloqueados { get; set; }
    }
}
