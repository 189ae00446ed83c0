using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA")]
    public class ConfiguradorAplicacaoQuestionarioPosVenda : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA")]
        public long IDConfiguradorAplicacaoQuestionarioPosVenda { get; set; }
        [Column("IDQUESTIONARIOGERAL")]
        public long? IDQuestionarioGeral { get; set; }
    }
}
