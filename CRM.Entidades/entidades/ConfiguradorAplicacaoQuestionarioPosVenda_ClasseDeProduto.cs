using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_CLASSEDEPRODUTO")]
    public class ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_CLASSEDEPRODUTO")]
        public long IDConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
    }
}
