using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGRUPODECOMPRA")]
    public class ConfiguradorGrupoDeCompra : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGRUPODECOMPRA")]
        public long IDConfiguradorGrupoDeCompra { get; set; }
    }
}
