using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ITEMCLASSIFICACAOPARCEIRO")]
    public class ItemClassificacaoParceiro : SyncEntity
    {
        [Key] [Column("IDITEMCLASSIFICACAOPARCEIRO")]
        public long IDItemClassificacaoParceiro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
