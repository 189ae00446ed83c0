using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPEDIDOMULTISELECAOPREVISAOENTREGA")]
    public class ConfiguradorPedidoMultiSelecaoPrevisaoEntrega : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPEDIDOMULTISELECAOPREVISAOENTREGA")]
        public long IDConfiguradorPedidoMultiSelecaoPrevisaoEntrega { get; set; }
    }
}
