using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ESTOQUECICLO")]
    public class EstoqueCiclo : SyncEntity
    {
        [Key] [Column("IDESTOQUECICLO")]
        public long IDEstoqueCiclo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
