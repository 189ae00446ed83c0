using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ESTAGIO")]
    public class Estagio : SyncEntity
    {
        [Key] [Column("IDESTAGIO")]
        public long IDEstagio { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("MULTISELETORCHECKED")]
        public string MultiSeletorChecked { get; set; }
    }
}
