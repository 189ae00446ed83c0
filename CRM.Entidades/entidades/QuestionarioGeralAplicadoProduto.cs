using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALAPLICADOPRODUTO")]
    public class QuestionarioGeralAplicadoProduto : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALAPLICADOPRODUTO")]
        public long IDQuestionarioGeralAplicadoProduto { get; set; }
        [NotMapped]
        public CampoDemonstrativoProduto CampoDemonstrativoProdutoEntidade { get; set; }
        [Column("IDQUESTIONARIOGERALAPLICADO")]
        public long? IDQuestionarioGeralAplicado { get; set; }
    }
}
