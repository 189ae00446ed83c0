using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORMARKETINGTABELAPRECO")]
    public class ConfiguradorMarketingTabelaPreco : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORMARKETINGTABELAPRECO")]
        public long IDConfiguradorMarketingTabelaPreco { get; set; }
        [Column("IDCONFIGURADORMARKETING")]
        public long? IDConfiguradorMarketing { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
    }
}
