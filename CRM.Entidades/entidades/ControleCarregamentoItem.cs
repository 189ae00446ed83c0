using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLECARREGAMENTOITEM")]
    public class ControleCarregamentoItem : SyncEntity
    {
        [Key] [Column("IDCONTROLECARREGAMENTOITEM")]
        public long IDControleCarregamentoItem { get; set; }
        [Column("CCI")]
        public string Cci { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAOLOCALENTREGA")]
        public string DescricaoLocalEntrega { get; set; }
        [Column("IDCONTROLECARREGAMENTO")]
        public long? IDControleCarregamento { get; set; }
        [Column("IDLOCALENTREGA")]
        public long? IDLocalEntrega { get; set; }
        [Column("IDPVPEDIDOITEM")]
        public long? IDPVPedidoItem { get; set; }
        [Column("QUANTIDADEACARREGAR")]
        public decimal? Quantidadeacarregar { get; set; }
    }
}
