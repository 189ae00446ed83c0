using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALAPLICADORESPOSTAANEXO")]
    public class QuestionarioGeralAplicadoRespostaAnexo : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALAPLICADORESPOSTAANEXO")]
        public long IDQuestionarioGeralAplicadoRespostaAnexo { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDQUESTIONARIOGERALAPLICADORESPOSTA")]
        public long? IDQuestionarioGeralAplicadoResposta { get; set; }
        [Column("NOMEANEXO")]
        public string NomeAnexo { get; set; }
    }
}
