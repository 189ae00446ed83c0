using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALDOCUMENTORELACIONADO")]
    public class QuestionarioGeralDocumentoRelacionado : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALDOCUMENTORELACIONADO")]
        public long IDQuestionarioGeralDocumentoRelacionado { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("IDQUESTIONARIOGERAL")]
        public long IDQuestionarioGeral { get; set; }
        [Column("IDDOCUMENTODERELACIONAMENTO")]
        public long IDDocumentoDeRelacionamento { get; set; }
        [NotMapped]
        public DocumentoDeRelacionamento DocumentoDeRelacionamentoEntidade { get; set; }
    }
}
