using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOPARCELA")]
    public class PVPedidoParcela : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOPARCELA")]
        public long IDPVPedidoParcela { get; set; }
        [Column("COMPOEVALORENTRADA")]
        public CompoeValorDeEnum CompoeValorEntrada { get; set; }
        /// <summary>
        /// Whether the instalment makes up the down payment, as a selector entry (key and
        /// ChaveString = the CompoeValorDeEnum value) unless one was set.
        /// </summary>
        [NotMapped]
        public EntidadeGenerica CompoeValorEntradaSeletor
        {
            get => _CompoeValorEntradaSeletor ?? new EntidadeGenerica
            {
                Chave = (long)CompoeValorEntrada,
                ChaveString = CompoeValorEntrada.ToString(),
                Valor = CompoeValorEntrada.ToString()
            };
            set => _CompoeValorEntradaSeletor = value;
        }
        private EntidadeGenerica _CompoeValorEntradaSeletor;
        [NotMapped]
        public List<PVPedidoDadoBancario> DadosBancarios { get; set; }
        [NotMapped]
        public List<PVPedidoDadoCheque> DadosCheques { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; }
        [Column("IDPVTIPODOCUMENTOCOBRANCA")]
        public long? IDPVTipoDocumentoCobranca { get; set; }
        [NotMapped]
        public List<PVPedidoMaquinarioUsado> MaquinariosUsado { get; set; }
        [Column("NUMERO")]
        public int Numero { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [NotMapped]
        public PVPedido PVPedidoEntidade { get; set; }
        [NotMapped]
        public PVTipoDocumentoCobranca PVTipoDocumentoCobrancaEntidade { get; set; }
        [NotMapped]
        public bool RecalculaParcela { get; set; }
        [NotMapped]
        public Entrega SiloEntregaEntidade { get; set; }
        [Column("TAXADEJUROS")]
        public decimal? TaxaDeJuros { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [Column("VENCIMENTO")]
        public DateTime Vencimento { get; set; }
    }
}
