using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGERALDEPEDIDOVENDARECOMPOSICAO")]
    public class ConfiguradorGeralDePedidoVendaRecomposicao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGERALDEPEDIDOVENDARECOMPOSICAO")]
        public long IDConfiguradorGeralDePedidoVendaRecomposicao { get; set; }
    }
}
