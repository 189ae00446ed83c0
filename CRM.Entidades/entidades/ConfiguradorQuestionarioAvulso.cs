using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORQUESTIONARIOAVULSO")]
    public class ConfiguradorQuestionarioAvulso : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORQUESTIONARIOAVULSO")]
        public long IDConfiguradorQuestionarioAvulso { get; set; }
        [Column("CQA")]
        public string Cqa { get; set; }
    }
}
