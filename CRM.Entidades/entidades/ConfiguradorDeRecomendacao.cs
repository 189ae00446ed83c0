using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORDERECOMENDACAO")]
    public class ConfiguradorDeRecomendacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORDERECOMENDACAO")]
        public long IDConfiguradorDeRecomendacao { get; set; }
        [Column("TIPORECOMENDACAO")]
        public TipoDeRecomendacaoEnum TipoRecomendacao { get; set; }
    }
}
