using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CLASSIFICACAOPARCEIRO")]
    public class ClassificacaoParceiro : SyncEntity
    {
        [Key] [Column("IDCLASSIFICACAOPARCEIRO")]
        public long IDClassificacaoParceiro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
