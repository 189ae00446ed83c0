using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALQUESTAO")]
    public class QuestionarioGeralQuestao : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALQUESTAO")]
        public long IDQuestionarioGeralQuestao { get; set; }
        [NotMapped]
        public object ContainerQuestionarioGeralPreVisualizacao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("OBRIGATORIO")]
        public bool Obrigatorio { get; set; }
        [Column("TIPOOPCAO")]
        public int TipoOpcao { get; set; }
        [Column("LISTAQUESTIONARIOGERALQUESTAOOPCAO")]
        public string listaQuestionarioGeralQuestaoOpcao { get; set; }
        [NotMapped]
        public List<object> listaQuestionarioGeralQuestaoOpcaoMatrizColuna { get; set; }
        [NotMapped]
        public List<object> listaQuestionarioGeralQuestaoOpcaoMatrizLinha { get; set; }
    }
}
