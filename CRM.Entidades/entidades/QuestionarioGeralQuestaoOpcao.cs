using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALQUESTAOOPCAO")]
    public class QuestionarioGeralQuestaoOpcao : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALQUESTAOOPCAO")]
        public long IDQuestionarioGeralQuestaoOpcao { get; set; }
        [Column("COLUNA")]
        public string Coluna { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAOOPCAO")]
        public string DescricaoOpcao { get; set; }
        [Column("IDQUESTIONARIOGERALQUESTAO")]
        public long? IDQuestionarioGeralQuestao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("LINHA")]
        public string Linha { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("PONTUACAO")]
        public string Pontuacao { get; set; }
        [Column("CHECK")]
        public bool check { get; set; }
        public override string ToString() => DescricaoOpcao;
    }
}
