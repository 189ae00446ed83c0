using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VISTORIASILAGEMESTOQUE")]
    public class VistoriaSilagemEstoque : SyncEntity
    {
        [Key] [Column("IDVISTORIASILAGEMESTOQUE")]
        public long IDVistoriaSilagemEstoque { get; set; }
        [Column("DATAESTOQUE")]
        public DateTime DataEstoque { get; set; }
        [Column("DATAESTOQUEFUTURO")]
        public DateTime? DataEstoqueFuturo { get; set; }
        [NotMapped]
        public string DescricaoProduto { get; set; }
        [NotMapped]
        public decimal Estoque { get; set; }
        [Column("ESTOQUEFUTURO")]
        public decimal? EstoqueFuturo { get; set; }
        [Column("IDPRODUTOSILAGEM")]
        public long IDProdutoSilagem { get; set; }
        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }
        [NotMapped]
        public Produto ProdutoSilagemEntidade { get; set; }
    }
}
