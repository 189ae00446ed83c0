using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALAPLICADO")]
    public class QuestionarioGeralAplicado : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALAPLICADO")]
        public long IDQuestionarioGeralAplicado { get; set; }
        /// <summary>The signature collected for the applied questionnaire (image bytes).</summary>
        [Column("ASSINATURA")]
        public byte[] Assinatura { get; set; }
        [Column("DATAHORAATUALIZACAO")]
        public DateTime? DataHoraAtualizacao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDCAMPODEMONSTRATIVO")]
        public long? IDCampoDemonstrativo { get; set; }
        [Column("IDCAMPODEMONSTRATIVOPRODUTO")]
        public long? IDCampoDemonstrativoProduto { get; set; }
        [Column("IDQUESTIONARIOGERAL")]
        public long IDQuestionarioGeral { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public QuestionarioGeral QuestionarioGeralEntidade { get; set; }
        [Column("SITUACAO")]
        public QuestionarioGeralAplicadoSituacao Situacao { get; set; }
        [NotMapped]
        public string SituacaoDescricao { get; set; }
        [NotMapped]
        public CampoDemonstrativo CampoDemonstrativoEntidade { get; set; }
        [NotMapped]
        public CampoDemonstrativoProduto CampoDemonstrativoProdutoEntidade { get; set; }
        [NotMapped]
        public System.Collections.Generic.List<QuestionarioGeralAplicadoProduto> listaQuestionarioGeralAplicadoProduto { get; set; } = new System.Collections.Generic.List<QuestionarioGeralAplicadoProduto>();
        [NotMapped]
        public System.Collections.Generic.List<QuestionarioGeralAplicadoResposta> listaQuestionarioGeralAplicadoResposta { get; set; } = new System.Collections.Generic.List<QuestionarioGeralAplicadoResposta>();
    }
}
