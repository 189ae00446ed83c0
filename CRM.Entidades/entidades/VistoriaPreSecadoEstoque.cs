using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("VISTORIAPRESECADOESTOQUE")]
    public class VistoriaPreSecadoEstoque : SyncEntity
    {
        [Key] [Column("IDVISTORIAPRESECADOESTOQUE")]
        public long IDVistoriaPreSecadoEstoque { get; set; }
        [Column("DATAESTOQUE")]
        public DateTime DataEstoque { get; set; }
        [Column("DESCRICAOPRODUTO")]
        public string DescricaoProduto { get; set; }
        [Column("ESTOQUE")]
        public decimal Estoque { get; set; }
        [Column("IDPRODUTOPRESECADO")]
        public long IDProdutoPreSecado { get; set; }
        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }
        [NotMapped]
        public Produto ProdutoPreSecadoEntidade { get; set; }
    }
}
