using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VISTORIARACAOESTOQUE")]
    public class VistoriaRacaoEstoque : SyncEntity
    {
        [Key] [Column("IDVISTORIARACAOESTOQUE")]
        public long IDVistoriaRacaoEstoque { get; set; }
        [Column("DATAESTOQUE")]
        public DateTime DataEstoque { get; set; }
        [NotMapped]
        public string DescricaoProduto { get; set; }
        [NotMapped]
        public decimal Estoque { get; set; }
        [Column("IDPRODUTORACAO")]
        public long IDProdutoRacao { get; set; }
        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }
        [NotMapped]
        public Produto ProdutoRacaoEntidade { get; set; }
    }
}
