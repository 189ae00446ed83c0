using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGIAOLOCAL")]
    public class Regiaolocal : SyncEntity
    {
        [Key] [Column("IDREGIAOLOCAL")]
        public long idregiaolocal { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDREGIAO")]
        public long? IDRegiao { get; set; }
    }
}
