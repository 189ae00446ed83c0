using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("BANCOCOOPERATIVA")]
    public class BancoCooperativa : SyncEntity
    {
        [Key] [Column("IDBANCOCOOPERATIVA")]
        public long IDBancoCooperativa { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
