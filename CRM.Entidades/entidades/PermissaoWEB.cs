using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PERMISSAOWEB")]
    public class PermissaoWEB : SyncEntity
    {
        [Key] [Column("IDPERMISSAOWEB")]
        public long IDPermissaoWEB { get; set; }
    }
}
