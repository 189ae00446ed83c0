using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALAPLICADORESPOSTA")]
    public class QuestionarioGeralAplicadoResposta : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALAPLICADORESPOSTA")]
        public long IDQuestionarioGeralAplicadoResposta { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDQUESTIONARIOGERALAPLICADO")]
        public long? IDQuestionarioGeralAplicado { get; set; }
        [Column("IDQUESTIONARIOGERALQUESTAO")]
        public long? IDQuestionarioGeralQuestao { get; set; }
        [Column("IDQUESTIONARIOGERALQUESTAOOPCAO")]
        public long? IDQuestionarioGeralQuestaoOpcao { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("IDOPCAOCOLUNAMATRIZ")]
        public long? Idopcaocolunamatriz { get; set; }
        [Column("IDOPCAOLINHAMATRIZ")]
        public long? Idopcaolinhamatriz { get; set; }
        [Column("RESPOSTA")]
        public string Resposta { get; set; }
    }
}
