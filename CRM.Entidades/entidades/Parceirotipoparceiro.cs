using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROTIPOPARCEIRO")]
    public class Parceirotipoparceiro : SyncEntity
    {
        [Key] [Column("IDPARCEIROTIPOPARCEIRO")]
        public long IDParceiroTipoParceiro { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDGRUPOPARCEIRO")]
        public long? IDGrupoParceiro { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDTIPOPARCEIRO")]
        public long? IDTipoParceiro { get; set; }
    }
}
