using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VISTORIAPRESECADOESTOQUE")]
    public class VistoriaPreSecadoEstoque : SyncEntity
    {
        [Key] [Column("IDVISTORIAPRESECADOESTOQUE")]
        public long IDVistoriaPreSecadoEstoque { get; set; }
        [Column("DATAESTOQUE")]
        public DateTime DataEstoque { get; set; }
        [NotMapped]
        public string DescricaoProduto { get; set; }
        [NotMapped]
        public decimal Estoque { get; set; }
        [Column("IDPRODUTOPRESECADO")]
        public long IDProdutoPreSecado { get; set; }
        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }
        [NotMapped]
        public Produto ProdutoPreSecadoEntidade { get; set; }
    }
}
