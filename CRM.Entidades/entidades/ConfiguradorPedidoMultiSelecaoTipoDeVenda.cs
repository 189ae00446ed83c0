using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPEDIDOMULTISELECAOTIPODEVENDA")]
    public class ConfiguradorPedidoMultiSelecaoTipoDeVenda : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPEDIDOMULTISELECAOTIPODEVENDA")]
        public long IDConfiguradorPedidoMultiSelecaoTipoDeVenda { get; set; }
        [Column("CAI")]
        public string Cai { get; set; }
        [Column("IDCONFIGURADORPEDIDOMULTISELECAO")]
        public long? IDConfiguradorPedidoMultiSelecao { get; set; }
    }
}
