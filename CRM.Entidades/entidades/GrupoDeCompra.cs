using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("GRUPODECOMPRA")]
    public class GrupoDeCompra : SyncEntity
    {
        [Key] [Column("IDGRUPODECOMPRA")]
        public long IDGrupoDeCompra { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
