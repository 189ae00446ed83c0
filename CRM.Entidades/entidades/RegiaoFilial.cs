using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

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
