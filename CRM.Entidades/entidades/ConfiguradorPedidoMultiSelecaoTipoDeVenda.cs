using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPEDIDOMULTISELECAOTIPODEVENDA")]
    public class ConfiguradorPedidoMultiSelecaoTipoDeVenda : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPEDIDOMULTISELECAOTIPODEVENDA")]
        public long IDConfiguradorPedidoMultiSelecaoTipoDeVenda { get; set; }
    }
}
