using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPEDIDOMULTISELECAOTIPODEORDEM")]
    public class ConfiguradorPedidoMultiSelecaoTipoDeOrdem : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPEDIDOMULTISELECAOTIPODEORDEM")]
        public long IDConfiguradorPedidoMultiSelecaoTipoDeOrdem { get; set; }
    }
}
