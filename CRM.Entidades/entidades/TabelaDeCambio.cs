using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TABELADECAMBIO")]
    public class TabelaDeCambio : SyncEntity
    {
        [Key] [Column("IDTABELADECAMBIO")]
        public long IDTabelaDeCambio { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("LISTATABELADECAMBIOITENS")]
        public string ListaTabelaDeCambioItens { get; set; }
        [NotMapped]
        public object MoedaDeSaidaEntidade { get; set; }
    }
}
