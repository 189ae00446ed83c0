using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERAL_ATENDIMENTO")]
    public class QuestionarioGeral_Atendimento : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERAL_ATENDIMENTO")]
        public long IDQuestionarioGeral_Atendimento { get; set; }
    }
}
