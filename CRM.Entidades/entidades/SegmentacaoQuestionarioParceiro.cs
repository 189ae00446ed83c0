using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SEGMENTACAOQUESTIONARIOPARCEIRO")]
    public class SegmentacaoQuestionarioParceiro : SyncEntity
    {
        [Key] [Column("IDSEGMENTACAOQUESTIONARIOPARCEIRO")]
        public long IDSegmentacaoQuestionarioParceiro { get; set; }
        [Column("IDCONFIGURADORSEGMENTACAO")]
        public long? IDConfiguradorSegmentacao { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDQUESTIONARIOGERALAPLICADO")]
        public long? IDQuestionarioGeralAplicado { get; set; }
        [Column("PROCESSADO")]
        public int Processado { get; set; }
    }
}
