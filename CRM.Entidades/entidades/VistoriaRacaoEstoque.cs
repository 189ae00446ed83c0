using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("VISTORIARACAOESTOQUE")]
    public class VistoriaRacaoEstoque : SyncEntity
    {
        [Key] [Column("IDVISTORIARACAOESTOQUE")]
        public long IDVistoriaRacaoEstoque { get; set; }
        [Column("DATAESTOQUE")]
        public DateTime DataEstoque { get; set; }
        [Column("DESCRICAOPRODUTO")]
        public string DescricaoProduto { get; set; }
        [Column("ESTOQUE")]
        public decimal Estoque { get; set; }
        [Column("IDPRODUTORACAO")]
        public long IDProdutoRacao { get; set; }
        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }
        [NotMapped]
        public Produto ProdutoRacaoEntidade { get; set; }
    }
}
