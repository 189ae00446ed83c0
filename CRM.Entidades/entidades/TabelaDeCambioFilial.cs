using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TABELADECAMBIOFILIAL")]
    public class TabelaDeCambioFilial : SyncEntity
    {
        [Key] [Column("IDTABELADECAMBIOFILIAL")]
        public long IDTabelaDeCambioFilial { get; set; }
    }
}
