using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGERALDEPEDIDOVENDARECOMPOSICAO")]
    public class ConfiguradorGeralDePedidoVendaRecomposicao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGERALDEPEDIDOVENDARECOMPOSICAO")]
        public long IDConfiguradorGeralDePedidoVendaRecomposicao { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDCONFIGURADORGERALDEPEDIDO")]
        public long? IDConfiguradorGeralDePedido { get; set; }
    }
}
