using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCONDICAOPAGAMENTOPARCELA")]
    public class PVCondicaoPagamentoParcela : SyncEntity
    {
        [Key] [Column("IDPVCONDICAOPAGAMENTOPARCELA")]
        public long IDPVCondicaoPagamentoParcela { get; set; }
        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime DataHoraInicioVigencia { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime DataVencimento { get; set; }
        [Column("DIASVENCIMENTO")]
        public int DiasVencimento { get; set; }
        [Column("ENTRADA")]
        public bool Entrada { get; set; }
        [Column("IDPVCONDICAOPAGAMENTO")]
        public long IDPVCondicaoPagamento { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("PARCELA")]
        public string Parcela { get; set; }
    }
}
