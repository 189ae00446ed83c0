using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIODESPESA")]
    public class Usuariodespesa : SyncEntity
    {
        [Key] [Column("IDUSUARIODESPESA")]
        public long IDUsuariodespesa { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [Column("VALORMENSAL")]
        public decimal Valormensal { get; set; }
    }
}
