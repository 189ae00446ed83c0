using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EMAILFERTILIZANTESREGIONAL")]
    public class EmailFertilizantesRegional : SyncEntity
    {
        [Key] [Column("IDEMAILFERTILIZANTESREGIONAL")]
        public long IDEmailFertilizantesRegional { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDEMAILFERTILIZANTES")]
        public long? IDEmailFertilizantes { get; set; }
        [Column("IDREGIAO")]
        public long? IDRegiao { get; set; }
    }
}
