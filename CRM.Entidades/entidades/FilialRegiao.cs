using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FILIALREGIAO")]
    public class FilialRegiao : SyncEntity
    {
        [Key] [Column("IDFILIALREGIAO")]
        public long IDFilialRegiao { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDREGIAO")]
        public long IDRegiao { get; set; }
    }
}
