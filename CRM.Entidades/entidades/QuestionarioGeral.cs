using System.Collections.Generic;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERAL")]
    public class QuestionarioGeral : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERAL")]
        public long IDQuestionarioGeral { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("INCLUIRANEXOS")]
        public bool IncluirAnexos { get; set; }
        [Column("MODOGERACAOQUESTIONARIO")]
        public string Modogeracaoquestionario { get; set; }
        [Column("RESPOSTAOBRIGATORIAMOVEL")]
        public bool RespostaObrigatoriaMovel { get; set; }
        [Column("TIPOQUESTIONARIO")]
        public int? TipoQuestionario { get; set; }
        [NotMapped]
        public List<QuestionarioGeralQuestao> listaQuestionarioGeralQuestao { get; set; }
        [Column("UTILIZADOCUMENTORELACIONADO")]
        public bool UtilizaDocumentoRelacionado { get; set; }
        [NotMapped]
        public System.Collections.Generic.List<QuestionarioGeralDocumentoRelacionado> listaQuestionarioGeralDocumentoRelacionado { get; set; } = new System.Collections.Generic.List<QuestionarioGeralDocumentoRelacionado>();
    }
}
