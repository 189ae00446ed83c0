using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALAPLICADOPRODUTO")]
    public class QuestionarioGeralAplicadoProduto : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALAPLICADOPRODUTO")]
        public long IDQuestionarioGeralAplicadoProduto { get; set; }
        [NotMapped]
        public CampoDemonstrativoProduto CampoDemonstrativoProdutoEntidade { get; set; }
    }
}
