using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGIAOFILIAL")]
    public class RegiaoFilial : SyncEntity
    {
        [Key] [Column("IDREGIAOFILIAL")]
        public long IDRegiaoFilial { get; set; }
        [Column("DATATERMINO")]
        public DateTime? DataTermino { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDREGIAO")]
        public long? IDRegiao { get; set; }
    }
}
