using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALQUESTAOOPCAO")]
    public class QuestionarioGeralQuestaoOpcao : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALQUESTAOOPCAO")]
        public long IDQuestionarioGeralQuestaoOpcao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAOOPCAO")]
        public string DescricaoOpcao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("CHECK")]
        public string check { get; set; }
    }
}
