using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO")]
    public class ConfiguradorGeralDePedidoSemaforoTabelaPreco : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO")]
        public long IDConfiguradorGeralDePedidoSemaforoTabelaPreco { get; set; }
        [Column("IDCONFIGURADORGERALDEPEDIDO")]
        public long? IDConfiguradorGeralDePedido { get; set; }
        [NotMapped]
        public long IDPVTabelaPreco { get; set; }
        [Column("IDTABELAPRECO")]
        public long IDTabelaPreco { get; set; }
        [Column("ISCLASSEDEPRODUTO")]
        public bool? IsClasseDeProduto { get; set; }
        [Column("ISPRODUTO")]
        public bool? IsProduto { get; set; }
        [NotMapped]
        public List<ConfiguradorGeralDePedidoSemaforo> ListConfiguradorGeralDePedidoSemaforoGeral { get; set; }
    }
}
