using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADORFILIAL")]
    public class MetaPorIndicadorFilial : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADORFILIAL")]
        public long IDMetaPorIndicadorFilial { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
