using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALAPLICADOSERVICO")]
    public class QuestionarioGeralAplicadoServico : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALAPLICADOSERVICO")]
        public long IDQuestionarioGeralAplicadoServico { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDQUESTIONARIOGERALAPLICADO")]
        public long? IDQuestionarioGeralAplicado { get; set; }
        [Column("IDSERVICO")]
        public long? IDServico { get; set; }
    }
}
