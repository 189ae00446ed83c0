using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALAPLICADOSERVICO")]
    public class QuestionarioGeralAplicadoServico : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALAPLICADOSERVICO")]
        public long IDQuestionarioGeralAplicadoServico { get; set; }
    }
}
