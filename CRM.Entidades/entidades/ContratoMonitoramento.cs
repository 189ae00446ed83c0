using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTRATOMONITORAMENTO")]
    public class ContratoMonitoramento : SyncEntity
    {
        [Key] [Column("IDCONTRATOMONITORAMENTO")]
        public long IDContratoMonitoramento { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDCONTRATO")]
        public long? IDContrato { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("MONITORAMENTONDVI")]
        public SimNaoEnum MonitoramentoNDVI { get; set; }
        [Column("MONITORAMENTOPROCESSAMENTOIMAGENS")]
        public SimNaoEnum MonitoramentoProcessamentoImagens { get; set; }
    }
}
