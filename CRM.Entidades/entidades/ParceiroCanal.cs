using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROCANAL")]
    public class ParceiroCanal : SyncEntity
    {
        [Key] [Column("IDPARCEIROCANAL")]
        public long IDParceiroCanal { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("NOMECLIENTE")]
        public string nomeCliente { get; set; }
    }
}
