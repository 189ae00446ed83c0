using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIROTIPOPARCEIRO")]
    public class PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIROTIPOPARCEIRO")]
        public long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO")]
        public long? IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro { get; set; }
    }
}
