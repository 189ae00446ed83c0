using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDODADOBANCARIO")]
    public class PVPedidoDadoBancario : SyncEntity
    {
        [Key] [Column("IDPVPEDIDODADOBANCARIO")]
        public long IDPVPedidoDadoBancario { get; set; }
        [NotMapped]
        public string Agencia { get; set; }
        [NotMapped]
        public Agencia AgenciaFechamentoEntidade { get; set; }
        [NotMapped]
        public BancoCooperativa BancoCooperativaEntidade { get; set; }
        [Column("CONTABANCARIA")]
        public string ContaBancaria { get; set; }
        [Column("IDAGENCIA")]
        public long? IDAgencia { get; set; }
        [Column("IDBANCOCOOPERATIVA")]
        public long IDBancoCooperativa { get; set; }
        [Column("IDMODALIDADEFINANCIAMENTO")]
        public long IDModalidadeFinanciamento { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; }
        [Column("IDPVPEDIDOPARCELA")]
        public long IDPVPedidoParcela { get; set; }
        [NotMapped]
        public ModalidadeFinanciamento ModalidadeFinanciamentoEntidade { get; set; }
        [NotMapped]
        public PVPedido PVPedidoEntidade { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
