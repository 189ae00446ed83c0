using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAOTABELAPRECOCAMPANHA")]
    public class CondicaoTabelaPrecoCampanha : SyncEntity
    {
        [Key] [Column("IDCONDICAOTABELAPRECOCAMPANHA")]
        public long IDCondicaoTabelaPrecoCampanha { get; set; }
        [Column("DESCONTOMIX")]
        public decimal? Descontomix { get; set; }
        [Column("DESCONTOMIXCOMPLEMENTAR")]
        public decimal? Descontomixcomplementar { get; set; }
        [Column("DESCRICAOMIX")]
        public string Descricaomix { get; set; }
        [Column("IDCONDICAOTABELAPRECO")]
        public long? IDcondicaotabelapreco { get; set; }
        [Column("PONTUALIDADE")]
        public DateTime? Pontualidade { get; set; }
        [Column("QUANTIDADEMINIMA")]
        public decimal? QuantidadeMinima { get; set; }
        [Column("QUANTIDADEPRODUTO")]
        public decimal? Quantidadeproduto { get; set; }
    }
}
