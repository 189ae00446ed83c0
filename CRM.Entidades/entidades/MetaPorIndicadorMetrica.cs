using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADORMETRICA")]
    public class MetaPorIndicadorMetrica : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADORMETRICA")]
        public long IDMetaPorIndicadorMetrica { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
