using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTATIPOPARCEIRO")]
    public class PVCampanhaOfertaTipoParceiro : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTATIPOPARCEIRO")]
        public long IDPVCampanhaOfertaTipoParceiro { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDPVCAMPANHAOFERTA")]
        public long? IDPVCampanhaOferta { get; set; }
        [Column("IDTIPOPARCEIRO")]
        public long? IDTipoParceiro { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("PCOTP")]
        public string Pcotp { get; set; }
    }
}
