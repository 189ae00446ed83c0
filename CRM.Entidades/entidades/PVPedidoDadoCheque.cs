using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDODADOCHEQUE")]
    public class PVPedidoDadoCheque : SyncEntity
    {
        [Key] [Column("IDPVPEDIDODADOCHEQUE")]
        public long IDPVPedidoDadoCheque { get; set; }
        [Column("AGENCIABANCARIA")]
        public string AgenciaBancaria { get; set; }
        [NotMapped]
        public BancoCooperativa BancoCooperativaEntidade { get; set; }
        [Column("CPFCNPJEMISSOR")]
        public string CPFCNPJEmissor { get; set; }
        [Column("CPFCNPJPORTADOR")]
        public string CPFCNPJPortador { get; set; }
        [Column("CONTABANCARIA")]
        public string ContaBancaria { get; set; }
        [Column("IDBANCOCOOPERATIVA")]
        public long IDBancoCooperativa { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; }
        [Column("IDPVPEDIDOPARCELA")]
        public long IDPVPedidoParcela { get; set; }
        [Column("NUMEROCHEQUE")]
        public string NumeroCheque { get; set; }
        [Column("ORIGEM")]
        public PVPedidoDadoChequeOrigem Origem { get; set; }
        [NotMapped]
        public PVPedido PVPedidoEntidade { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [Column("VENCIMENTO")]
        public DateTime Vencimento { get; set; }
    }
}
