using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPEDIDOMULTISELECAOTIPODEORDEM")]
    public class ConfiguradorPedidoMultiSelecaoTipoDeOrdem : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPEDIDOMULTISELECAOTIPODEORDEM")]
        public long IDConfiguradorPedidoMultiSelecaoTipoDeOrdem { get; set; }
        [Column("IDCONFIGURADORPEDIDOMULTISELECAO")]
        public long? IDConfiguradorPedidoMultiSelecao { get; set; }
    }
}
