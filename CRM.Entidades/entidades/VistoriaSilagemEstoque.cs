using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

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
        [Column("DESCRICAOPRODUTO")]
        public string DescricaoProduto { get; set; }
        [Column("ESTOQUE")]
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
