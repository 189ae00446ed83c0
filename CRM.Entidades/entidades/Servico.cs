using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SERVICO")]
    public class Servico : SyncEntity
    {
        [Key] [Column("IDSERVICO")]
        public long idservico { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("REQUERASSINATURA")]
        public bool RequerAssinatura { get; set; }
    }
}
