using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_PERFILACESSOWEB")]
    public class ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_PERFILACESSOWEB")]
        public long IDConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB { get; set; }
        [Column("IDPERFILACESSOWEB")]
        public long? IDPerfilAcessoWEB { get; set; }
    }
}
