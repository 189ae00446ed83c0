using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ESTOQUE")]
    public class Estoque : SyncEntity
    {
        [Key] [Column("IDESTOQUE")]
        public long IDEstoque { get; set; }
        [Column("DATAHORAATUALIZACAO")]
        public DateTime? DataHoraAtualizacao { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [NotMapped]
        public long IDCidade { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("IDESTADO")]
        public long IDEstado { get; set; }
        [Column("IDESTOQUECICLO")]
        public long? IDEstoqueCiclo { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPAIS")]
        public long IDPais { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
        [Column("REGIAO")]
        public string Regiao { get; set; }
    }
}
