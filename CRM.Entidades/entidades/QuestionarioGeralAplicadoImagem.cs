using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALAPLICADOIMAGEM")]
    public class QuestionarioGeralAplicadoImagem : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALAPLICADOIMAGEM")]
        public long IDQuestionarioGeralAplicadoImagem { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("IMAGEMNOME")]
        public string ImagemNome { get; set; }
    }
}
