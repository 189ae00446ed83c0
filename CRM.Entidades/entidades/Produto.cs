using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTO")]
    public class Produto : SyncEntity
    {
        [Key] [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CATEGORIA")]
        public string Categoria { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("CODIGOBARRAS")]
        public string Codigobarras { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        /// <summary>Description of the product's class (the queries' DESCRICAO_CLASSEDEPRODUTO).</summary>
        [NotMapped]
        public string Descricao_ClasseDeProduto { get; set; }
        /// <summary>Sigla of the product's unit of measure.</summary>
        [NotMapped]
        public string Sigla_UnidadeDeMedida { get; set; }
        /// <summary>Description of the product's unit of measure.</summary>
        [NotMapped]
        public string Descricao_UnidadeDeMedida { get; set; }
        [Column("DISPONIVEL")]
        public int Disponivel { get; set; }
        [Column("DOSE")]
        public decimal Dose { get; set; }
        [Column("FATORCONVERSAO", TypeName = "NUMERIC")]
        public decimal? FatorConversao { get; set; }
        [Column("FATORCONVERSAOULTIMAATUALIZACAO")]
        public decimal? Fatorconversaoultimaatualizacao { get; set; }
        [NotMapped]
        public ProdutoGrupoRemessa GrupoRemessaEntidade { get; set; }
        [NotMapped]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDFILIALORIGEM")]
        public long? IDFilialOrigem { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDGRUPOREMESSA")]
        public long IDGrupoRemessa { get; set; }
        [Column("IDLINHAPRODUTO")]
        public long? IDLinhaProduto { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL")]
        public long? IDOportunidade_Funil { get; set; }
        [Column("IDPRODUTOSUPERIOR")]
        public long? IDProdutoSuperior { get; set; }
        [Column("IDREGISTRANTE")]
        public long? IDRegistrante { get; set; }
        [Column("IDREGISTRANTEMARCA")]
        public long? IDRegistranteMarca { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long? IDUnidadeDeMedida { get; set; }
        [Column("IDUNIDADEDEMEDIDAVENDA")]
        public long? IDUnidadeDeMedidaVenda { get; set; }
        [NotMapped] [JsonIgnore]
        public long IdProduto { get => IDProduto; set => IDProduto = value; }
        [Column("IDMODALIDADEFRETE")]
        public long? Idmodalidadefrete { get; set; }
        [Column("IDNATUREZAFISICA")]
        public long? Idnaturezafisica { get; set; }
        [Column("IDUNIDADE")]
        public long? Idunidade { get; set; }
        [Column("INDUSTRIALIZADO")]
        public int Industrializado { get; set; }
        [Column("IPP")]
        public string Ipp { get; set; }
        [Column("IPPOBSERVACAO")]
        public string Ippobservacao { get; set; }
        [Column("MAQUINARIO", TypeName = "NUMERIC")]
        public string Maquinario { get; set; }
        [Column("MARCA")]
        public string Marca { get; set; }
        /// <summary>The product is a raw material of the fertilizer formulator (null counts as one).</summary>
        [Column("MATERIAPRIMA")]
        public bool? MateriaPrima { get; set; }
        [Column("NATUREZAFISICA")]
        public string Naturezafisica { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("PESO")]
        public decimal Peso { get; set; }
        [Column("PESOBRUTOLITRAGEM")]
        public decimal? Pesobrutolitragem { get; set; }
        [Column("PESOLIQUIDO")]
        public decimal? Pesoliquido { get; set; }
        [Column("PRECO")]
        public decimal? Preco { get; set; }
        [NotMapped]
        public List<ProdutoClasse> ProdutoClasse { get; set; }
        [Column("PRODUTOSUPORTARMONITOR")]
        public int? ProdutoSuportarMonitor { get; set; }
        [Column("PRODUTOTIPO")]
        public int ProdutoTipo { get; set; }
        [Column("PRODUTOAGRICOLA")]
        public string Produtoagricola { get; set; }
        [Column("QUANTIDADEAPRESENTACAO")]
        public decimal QuantidadeApresentacao { get; set; }
        [Column("QUANTIDADEFRACAO")]
        public decimal? QuantidadeFracao { get; set; }
        [NotMapped]
        public Registrante RegistranteEntidade { get; set; }
        [Column("REQUERDADOSDEFERTILIZANTE")]
        public bool RequerDadosDeFertilizante { get; set; }
        [Column("REQUERSAFRA")]
        public int? RequerSafra { get; set; }
        [Column("SEMENTE")]
        public int? Semente { get; set; }
        [Column("TIPOFRETE")]
        public TabelaPrecoTipoFrete TipoFrete { get; set; }
        [Column("TIPOPRODUTO")]
        public TipoProduto TipoProduto { get; set; }
        [NotMapped]
        public UnidadeDeMedida UnidadeDeMedidaEntidade { get; set; }
        [NotMapped]
        public UnidadeDeMedida UnidadeDeMedidaVendaEntidade { get; set; }
        [Column("VERSAOLAYOUT")]
        public int VersaoLayout { get; set; }
        [Column("VOLUMECUBICO")]
        public decimal? VolumeCubico { get; set; }
        /// <summary>The product asks for the delivery date to be typed in the order item (not
        /// pre-filled).</summary>
        [Column("INFORMARDATAENTREGAMANUAL")]
        public bool? InformarDataEntregaManual { get; set; }

        /// <summary>The product's code in the ERP (its ERP key).</summary>
        [NotMapped]
        public string CodigoERP => ChaveErp;

        /// <summary>ICMS rate of the product in the current order (loaded for the order).</summary>
        [NotMapped]
        public decimal? AliquotaICMS { get; set; }
        /// <summary>Rate of the product's currency in the current order (1 = the order's currency).</summary>
        [NotMapped]
        public decimal CotacaoMoeda { get; set; } = 1m;
        /// <summary>The product leaves the branch on consignment (conditional output).</summary>
        [NotMapped]
        public bool CondicionalFilialSaida { get; set; }
        public override string ToString() => Descricao;
    }
}
