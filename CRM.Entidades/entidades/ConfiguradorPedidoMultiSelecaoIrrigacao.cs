using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPEDIDOMULTISELECAOIRRIGACAO")]
    public class ConfiguradorPedidoMultiSelecaoIrrigacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPEDIDOMULTISELECAOIRRIGACAO")]
        public long IDConfiguradorPedidoMultiSelecaoIrrigacao { get; set; }
    }
}
