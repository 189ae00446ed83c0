using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPEDIDOMULTISELECAORECEITUARIOAGRONOMICO")]
    public class ConfiguradorPedidoMultiSelecaoReceituarioAgronomico : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPEDIDOMULTISELECAORECEITUARIOAGRONOMICO")]
        public long IDConfiguradorPedidoMultiSelecaoReceituarioAgronomico { get; set; }
    }
}
