using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGERALDEPEDIDOEMAILSTATUSENVIO")]
    public class ConfiguradorGeralDePedidoEmailStatusEnvio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGERALDEPEDIDOEMAILSTATUSENVIO")]
        public long IDConfiguradorGeralDePedidoEmailStatusEnvio { get; set; }
        [Column("IDCONFIGURADORGERALDEPEDIDO")]
        public long? IDConfiguradorGeralDePedido { get; set; }
    }
}
