using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VISTORIAFENOESTOQUE")]
    public class VistoriaFenoEstoque : SyncEntity
    {
        [Key] [Column("IDVISTORIAFENOESTOQUE")]
        public long IDVistoriaFenoEstoque { get; set; }
        [Column("DATAESTOQUE")]
        public DateTime DataEstoque { get; set; }
        [NotMapped]
        public string DescricaoProduto { get; set; }
        [NotMapped]
        public decimal Estoque { get; set; }
        [Column("IDPRODUTOFENO")]
        public long IDProdutoFeno { get; set; }
        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }
        [NotMapped]
        public Produto ProdutoFenoEntidade { get; set; }
    }
}
