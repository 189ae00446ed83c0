using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LOCALTIPOPARCEIRO")]
    public class Localtipoparceiro : SyncEntity
    {
        [Key] [Column("IDLOCALTIPOPARCEIRO")]
        public long IDLocaltipoparceiro { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDGRUPOPARCEIRO")]
        public long? IDGrupoParceiro { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDTIPOPARCEIRO")]
        public long? IDTipoParceiro { get; set; }
    }
}
