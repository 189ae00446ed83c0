using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CROQUIAREAATUACAOUSUARIO")]
    public class Croquiareaatuacaousuario : SyncEntity
    {
        [Key] [Column("IDCROQUIAREAATUACAOUSUARIO")]
        public long IDCroquiareaatuacaousuario { get; set; }
    }
}
