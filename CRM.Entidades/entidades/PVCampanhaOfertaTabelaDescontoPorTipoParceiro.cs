using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO")]
    public class PVCampanhaOfertaTabelaDescontoPorTipoParceiro : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO")]
        public long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDPVCAMPANHAOFERTA")]
        public long? IDPVCampanhaOferta { get; set; }
    }
}
