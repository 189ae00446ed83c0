using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERAL_ATENDIMENTO")]
    public class QuestionarioGeral_Atendimento : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERAL_ATENDIMENTO")]
        public long IDQuestionarioGeral_Atendimento { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDLOCALNOTAFISCAL")]
        public long? IDLocalNotaFiscal { get; set; }
        [Column("IDQUESTIONARIOGERALAPLICADO")]
        public long? IDQuestionarioGeralAplicado { get; set; }
        [Column("IDCONFIGURADORQUESTIONARIO")]
        public long? Idconfiguradorquestionario { get; set; }
    }
}
