using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PERFILUSUARIOFILIALWEB")]
    public class PerfilUsuarioFilialWeb : SyncEntity
    {
        [Key] [Column("IDPERFILUSUARIOFILIALWEB")]
        public long IDPerfilUsuarioFilialWeb { get; set; }
    }
}
