using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALSERVICO")]
    public class QuestionarioGeralServico : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALSERVICO")]
        public long IDQuestionarioGeralServico { get; set; }
    }
}
