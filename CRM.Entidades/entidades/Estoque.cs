using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ESTOQUE")]
    public class Estoque : SyncEntity
    {
        [Key] [Column("IDESTOQUE")]
        public long IDEstoque { get; set; }
        [Column("IDCIDADE")]
        public long IDCidade { get; set; }
        [Column("IDESTADO")]
        public long IDEstado { get; set; }
        [Column("IDPAIS")]
        public long IDPais { get; set; }
        [Column("REGIAO")]
        public string Regiao { get; set; }
    }
}
