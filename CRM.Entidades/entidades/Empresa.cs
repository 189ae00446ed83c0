using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EMPRESA")]
    public class Empresa : SyncEntity
    {
        [Key] [Column("IDEMPRESA")]
        public long IDEmpresa { get; set; }
    }
}
