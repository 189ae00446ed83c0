using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CIDADEREGIAO")]
    public class Cidaderegiao : SyncEntity
    {
        [Key] [Column("IDCIDADEREGIAO")]
        public long IDCidaderegiao { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("ENVIAPARCEIROS")]
        public string Enviaparceiros { get; set; }
        [Column("IDCIDADE")]
        public long? IDCidade { get; set; }
        [Column("IDREGIAO")]
        public long? IDRegiao { get; set; }
    }
}
