using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGERALPEDIDOSAVISTAPARACLIENTESBLOQUEADOS")]
    public class ConfiguradorGeralPedidosAVistaParaClientesBloqueados : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGERALPEDIDOSAVISTAPARACLIENTESBLOQUEADOS")]
        public long IDConfiguradorGeralPedidosAVistaParaClientesBloqueados { get; set; }
        [Column("IDCONFIGURADORGERALDEPEDIDO")]
        public long? IDConfiguradorGeralDePedido { get; set; }
    }
}
