using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOTECNICAITEMPRODUTOAPLICADO")]
    public class AvaliacaoTecnicaItemProdutoAplicado : SyncEntity
    {
        [Key] [Column("IDAVALIACAOTECNICAITEMPRODUTOAPLICADO")]
        public long IDAvaliacaoTecnicaItemProdutoAplicado { get; set; }
        [Column("DESCRICAOPRODUTO")]
        public string DescricaoProduto { get; set; }
        [Column("IDAVALIACAOTECNICAITEMAPLICADO")]
        public long IDAvaliacaoTecnicaItemAplicado { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [Column("VALORTOTAL")]
        public decimal ValorTotal { get; set; }
        [Column("VALORUNITARIO")]
        public decimal ValorUnitario { get; set; }
    }
}
