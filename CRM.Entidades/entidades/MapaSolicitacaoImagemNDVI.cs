using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAPASOLICITACAOIMAGEMNDVI")]
    public class MapaSolicitacaoImagemNDVI : SyncEntity
    {
        [Key] [Column("IDMAPASOLICITACAOIMAGEMNDVI")]
        public long IDMapaSolicitacaoImagemNDVI { get; set; }
        [Column("DATAFINAL")]
        public DateTime DataFinal { get; set; }
        [Column("DATAHORAFINALIZACAO")]
        public DateTime DataHoraFinalizacao { get; set; }
        [NotMapped]
        public DateTime DataInicial { get; set; }
        [Column("IDCONTRATOMONITORAMENTOTALHAOFISICO")]
        public long? IDContratoMonitoramentoTalhaoFisico { get; set; }
        [NotMapped]
        public long IDTalhaoFisico { get; set; }
        [Column("STATUS")]
        public MapaSolicitacaoStatus Status { get; set; }
    }
}
