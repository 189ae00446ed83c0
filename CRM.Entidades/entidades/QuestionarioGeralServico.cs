using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIOGERALSERVICO")]
    public class QuestionarioGeralServico : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIOGERALSERVICO")]
        public long IDQuestionarioGeralServico { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDQUESTIONARIOGERAL")]
        public long? IDQuestionarioGeral { get; set; }
        [Column("IDSERVICO")]
        public long? IDServico { get; set; }
    }
}
