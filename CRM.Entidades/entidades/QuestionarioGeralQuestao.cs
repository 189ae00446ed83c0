using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.container;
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
        public ContainerQuestionarioGeralPreVisualizacao ContainerQuestionarioGeralPreVisualizacao { get; set; } = new ContainerQuestionarioGeralPreVisualizacao();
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
        [NotMapped]
        public List<QuestionarioGeralQuestaoOpcao> listaQuestionarioGeralQuestaoOpcao { get; set; }
        [NotMapped]
        public List<QuestionarioGeralQuestaoOpcao> listaQuestionarioGeralQuestaoOpcaoMatrizColuna { get; set; }
        [NotMapped]
        public List<QuestionarioGeralQuestaoOpcao> listaQuestionarioGeralQuestaoOpcaoMatrizLinha { get; set; }
    }
}
