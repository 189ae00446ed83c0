using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOPARCEIRO")]
    public class Usuarioparceiro : SyncEntity
    {
        [Key] [Column("IDUSUARIOPARCEIRO")]
        public long IDUsuarioparceiro { get; set; }
    }
}
