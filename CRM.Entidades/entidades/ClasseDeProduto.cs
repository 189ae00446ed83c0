using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CLASSEDEPRODUTO")]
    public class ClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CLASSE")]
        public string Classe { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("FINANCIAMENTOOBRIGATORIO")]
        public string Financiamentoobrigatorio { get; set; }
        [Column("IDCLASSEDEPRODUTOSUPERIOR")]
        public long? IDClasseDeProdutoSuperior { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("ICONE")]
        public string Icone { get; set; }
        [Column("INFORMARDATAENTREGAMANUAL")]
        public bool? InformarDataEntregaManual { get; set; }
        [Column("MAQUINARIO", TypeName = "NUMERIC")]
        public string Maquinario { get; set; }
        [NotMapped]
        public string Nome { get; set; }
        [Column("ORDENACAO_COMFILTRO")]
        public string Ordenacao_comfiltro { get; set; }
        [Column("PERCENTUALCORRECAO")]
        public decimal? PercentualCorrecao { get; set; }
        [Column("QUANTIDADEPADRAO", TypeName = "NUMERIC")]
        public decimal? Quantidadepadrao { get; set; }
        [Column("QUANTIDADEPADRAOULTIMAATUALIZACAO")]
        public decimal? Quantidadepadraoultimaatualizacao { get; set; }
        [Column("SOLICITAPAGADORTRANSFERENCIADOCUMENTAL")]
        public bool SolicitaPagadorTransferenciaDocumental { get; set; }
        [NotMapped]
        public string Superiores { get; set; }
        [Column("LISTAREMFORNECEDORDOPARCEIRO")]
        public bool? ListarEmFornecedorDoParceiro { get; set; }
        public override string ToString() => Descricao;
    }
}
