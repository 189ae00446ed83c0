using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DAP")]
    public class DAP : SyncEntity
    {
        [Key] [Column("IDDAP")]
        public long IdDAP { get; set; }
        [Column("DATADEVALIDADE")]
        public DateTime DataDeValidade { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("NUMERODECLARACAO")]
        public string NumeroDeclaracao { get; set; }
        [Column("SITUACAO")]
        public int Situacao { get; set; }
        [Column("VENCIDO")]
        public bool Vencido { get; set; }
    }
}
