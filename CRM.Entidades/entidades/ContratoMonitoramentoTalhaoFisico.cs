using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTRATOMONITORAMENTOTALHAOFISICO")]
    public class ContratoMonitoramentoTalhaoFisico : SyncEntity
    {
        [Key] [Column("IDCONTRATOMONITORAMENTOTALHAOFISICO")]
        public long IDContratoMonitoramentoTalhaoFisico { get; set; }
        [Column("AREA", TypeName = "NUMERIC")]
        public decimal Area { get; set; }
        [Column("CHAVEINTEGRACAO")]
        public string ChaveIntegracao { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDCONTRATOMONITORAMENTO")]
        public long? IDContratoMonitoramento { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
    }
}
