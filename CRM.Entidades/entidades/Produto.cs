using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTO")]
    public class Produto : SyncEntity
    {
        [Key] [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DOSE")]
        public decimal Dose { get; set; }
        [NotMapped]
        public object GrupoRemessaEntidade { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }
        [Column("IDFILIALORIGEM")]
        public long? IDFilialOrigem { get; set; }
        [Column("IDGRUPOREMESSA")]
        public long IDGrupoRemessa { get; set; }
        [Column("IDPRODUTOSUPERIOR")]
        public long? IDProdutoSuperior { get; set; }
        [Column("IDREGISTRANTE")]
        public long? IDRegistrante { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long? IDUnidadeDeMedida { get; set; }
        [Column("IDUNIDADEDEMEDIDAVENDA")]
        public long? IDUnidadeDeMedidaVenda { get; set; }
        [Column("IDPRODUTO")]
        public long IdProduto { get; set; }
        [Column("INDUSTRIALIZADO")]
        public int Industrializado { get; set; }
        [Column("PESO")]
        public decimal Peso { get; set; }
        [NotMapped]
        public List<object> ProdutoClasse { get; set; }
        [Column("QUANTIDADEAPRESENTACAO")]
        public decimal QuantidadeApresentacao { get; set; }
        [Column("QUANTIDADEFRACAO")]
        public decimal? QuantidadeFracao { get; set; }
        [Column("REGISTRANTEENTIDADE")]
        public string RegistranteEntidade { get; set; }
        [Column("REQUERDADOSDEFERTILIZANTE")]
        public bool RequerDadosDeFertilizante { get; set; }
        [Column("TIPOFRETE")]
        public int TipoFrete { get; set; }
        [Column("TIPOPRODUTO")]
        public int TipoProduto { get; set; }
        [NotMapped]
        public UnidadeDeMedida UnidadeDeMedidaEntidade { get; set; }
        [NotMapped]
        public object UnidadeDeMedidaVendaEntidade { get; set; }
        [Column("VERSAOLAYOUT")]
        public int VersaoLayout { get; set; }
    }
}
