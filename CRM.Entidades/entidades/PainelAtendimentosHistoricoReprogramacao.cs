using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PAINELATENDIMENTOSHISTORICOREPROGRAMACAO")]
    public class PainelAtendimentosHistoricoReprogramacao : SyncEntity
    {
        [Key] [Column("IDPAINELATENDIMENTOSHISTORICOREPROGRAMACAO")]
        public long IDPainelAtendimentosHistoricoReprogramacao { get; set; }
        [Column("DATAHORAEXECUCAO")]
        public DateTime? DataHoraExecucao { get; set; }
        [Column("IDPAINELATENDIMENTOS")]
        public long? IDPainelAtendimentos { get; set; }
        [Column("IDPAINELATENDIMENTOSFLUXO")]
        public long? IDPainelAtendimentosFluxo { get; set; }
        [Column("IDRESPONSAVEL")]
        public long? IDResponsavel { get; set; }
        [Column("IDJUSTIFICATIVAREPROGRAMACAO")]
        public long? Idjustificativareprogramacao { get; set; }
        [Column("NOVAREPROGRAMACAO")]
        public string Novareprogramacao { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("REPROGRAMACAOANTERIOR")]
        public string Reprogramacaoanterior { get; set; }
    }
}
