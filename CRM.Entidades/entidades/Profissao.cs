using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROFISSAO")]
    public class Profissao : SyncEntity
    {
        [Key] [Column("IDPROFISSAO")]
        public long IDProfissao { get; set; }
    }
}
