using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALAPLICADORESPOSTAANEXO")]
    public class QuestionarioGeralAplicadoRespostaAnexo : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALAPLICADORESPOSTAANEXO")]
        public long IDQuestionarioGeralAplicadoRespostaAnexo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("NOMEANEXO")]
        public string NomeAnexo { get; set; }
    }
}
