using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORDEAREADEATUACAOUSUARIO")]
    public class ConfiguradorDeAreaDeAtuacaoUsuario : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORDEAREADEATUACAOUSUARIO")]
        public long IDConfiguradorDeAreaDeAtuacaoUsuario { get; set; }
    }
}
