using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGERALDEPEDIDOSEMAFORO")]
    public class ConfiguradorGeralDePedidoSemaforo : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGERALDEPEDIDOSEMAFORO")]
        public long IDConfiguradorGeralDePedidoSemaforo { get; set; }
        [NotMapped]
        public string Cor { get; set; }
        [Column("FAIXAFIM")]
        public decimal FaixaFim { get; set; }
        [Column("FAIXAINICIO")]
        public decimal FaixaInicio { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }
        [Column("IDCONFIGURADORGERALDEPEDIDO")]
        public long? IDConfiguradorGeralDePedido { get; set; }
        [Column("IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO")]
        public long? IDConfiguradorGeralDePedidoSemaforoTabelaPreco { get; set; }
        [NotMapped]
        public long IDPVTabelaPreco { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDTABELAPRECO")]
        public long IDTabelaPreco { get; set; }
        [NotMapped]
        public List<ConfiguradorGeralDePedidoSemaforo> ListConfiguradorGeralDePedidoSemaforoGeral { get; set; }
        [Column("MARGEMNEGATIVA")]
        public bool? MargemNegativa { get; set; }
        [NotMapped]
        public decimal ValorMaximo { get; set; }
        [Column("VALORMINIMO")]
        public decimal ValorMinimo { get; set; }
    }
}
