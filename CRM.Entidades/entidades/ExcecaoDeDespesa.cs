using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EXCECAODEDESPESA")]
    public class ExcecaoDeDespesa : SyncEntity
    {
        [Key] [Column("IDEXCECAODEDESPESA")]
        public long IDExcecaoDeDespesa { get; set; }
    }
}
