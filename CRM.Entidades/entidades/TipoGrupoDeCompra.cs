using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOGRUPODECOMPRA")]
    public class TipoGrupoDeCompra : SyncEntity
    {
        [Key] [Column("IDTIPOGRUPODECOMPRA")]
        public long IDTipoGrupoDeCompra { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
    }
}
