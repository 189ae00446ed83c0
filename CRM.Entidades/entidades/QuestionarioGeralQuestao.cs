using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALQUESTAO")]
    public class QuestionarioGeralQuestao : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALQUESTAO")]
        public long IDQuestionarioGeralQuestao { get; set; }
        [NotMapped]
        public object ContainerQuestionarioGeralPreVisualizacao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDQUESTIONARIOGERAL")]
        public long? IDQuestionarioGeral { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public bool Obrigatorio { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("PESO")]
        public decimal? Peso { get; set; }
        [Column("TIPOOPCAO")]
        public QuestionarioGeralQuestaoTipoOpcao TipoOpcao { get; set; }
        [Column("LISTAQUESTIONARIOGERALQUESTAOOPCAO")]
        public string listaQuestionarioGeralQuestaoOpcao { get; set; }
        [NotMapped]
        public List<QuestionarioGeralQuestaoOpcao> listaQuestionarioGeralQuestaoOpcaoMatrizColuna { get; set; }
        [NotMapped]
        public List<QuestionarioGeralQuestaoOpcao> listaQuestionarioGeralQuestaoOpcaoMatrizLinha { get; set; }
    }
}
