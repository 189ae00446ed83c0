using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTASAFRA")]
    public class PVCampanhaOfertaSafra : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTASAFRA")]
        public long IDPVCampanhaOfertaSafra { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDPVCAMPANHAOFERTA")]
        public long? IDPVCampanhaOferta { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("PCOS")]
        public string Pcos { get; set; }
    }
}
