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
        [NotMapped]
        public long IDClasseDeProduto { get; set; }
        [NotMapped]
        public long IDProduto { get; set; }
        [Column("MARGEMNEGATIVA")]
        public string MargemNegativa { get; set; }
    }
}
