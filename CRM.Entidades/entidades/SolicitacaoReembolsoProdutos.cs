using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOPRODUTOS")]
    public class SolicitacaoReembolsoProdutos : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOPRODUTOS")]
        public long IDSolicitacaoReembolsoProdutos { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
    }
}
