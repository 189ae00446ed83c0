using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALAPLICADOIMAGEM")]
    public class QuestionarioGeralAplicadoImagem : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALAPLICADOIMAGEM")]
        public long IDQuestionarioGeralAplicadoImagem { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public string ImagemNome { get; set; }
    }
}
