using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERAL")]
    public class QuestionarioGeral : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERAL")]
        public long IDQuestionarioGeral { get; set; }
        [Column("INCLUIRANEXOS")]
        public bool IncluirAnexos { get; set; }
        [Column("RESPOSTAOBRIGATORIAMOVEL")]
        public bool RespostaObrigatoriaMovel { get; set; }
    }
}
