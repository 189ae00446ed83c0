using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEMOTIVONAOFECHAMENTO")]
    public class OportunidadeMotivoNaoFechamento : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEMOTIVONAOFECHAMENTO")]
        public long IDOportunidadeMotivoNaoFechamento { get; set; }
        [Column("ANO")]
        public string Ano { get; set; }
        [Column("COMPROUDACONCORRENCIA")]
        public string ComprouDaConcorrencia { get; set; }
        [Column("DESCRICAOMOTIVONAOFECHAMENTO")]
        public string DescricaoMotivoNaoFechamento { get; set; }
        [Column("IDBANCOCOOPERATIVA")]
        public long IDBancoCooperativa { get; set; }
        [NotMapped]
        public long IDBancoCooperativaDescricao { get; set; }
        [Column("IDDEPARTAMENTOGERADORINSATISFACAO")]
        public long IDDepartamentoGeradorInsatisfacao { get; set; }
        [NotMapped]
        public long IDDepartamentoGeradorInsatisfacaoDescricao { get; set; }
        [Column("IDDIFERENCIALCONDICAODEPAGAMENTO")]
        public long IDDiferencialCondicaoDePagamento { get; set; }
        [NotMapped]
        public long IDDiferencialCondicaoDePagamentoDescricao { get; set; }
        [Column("IDEMPRESACONCORRENTE")]
        public long IDEmpresaconcorrente { get; set; }
        [NotMapped]
        public long IDEmpresaconcorrenteDescricao { get; set; }
        [Column("IDGRUPO")]
        public long IDGRupo { get; set; }
        [NotMapped]
        public long IDGRupoDescricao { get; set; }
        [Column("IDMARCA")]
        public long IDMarca { get; set; }
        [NotMapped]
        public long IDMarcaDescricao { get; set; }
        [Column("IDMOTIVODESISTENCIA")]
        public long IDMotivoDesistencia { get; set; }
        [NotMapped]
        public long IDMotivoDesistenciaDescricao { get; set; }
        [Column("IDOPORTUNIDADE")]
        public long IDOportunidade { get; set; }
        [Column("IDOPORTUNIDADEMOTIVO")]
        public long IDOportunidadeMotivo { get; set; }
        [NotMapped]
        public long IDOportunidadeMotivoDescricao { get; set; }
        [Column("IDORIGEMCOMPRA")]
        public long IDOrigemCompra { get; set; }
        [NotMapped]
        public long IDOrigemCompraDescricao { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDPRODUTOCONCORRENTE")]
        public long IDProdutoConcorrente { get; set; }
        [NotMapped]
        public long IDProdutoConcorrenteDescricao { get; set; }
        [NotMapped]
        public long IDProdutoDescricao { get; set; }
        [Column("IDTIPOINDEFERIMENTOCREDITO")]
        public long IDTipoIndeferimentoCredito { get; set; }
        [NotMapped]
        public long IDTipoIndeferimentoCreditoDescricao { get; set; }
        [Column("IDTIPOINSATISFACAO")]
        public long IDTipoInsatisfacao { get; set; }
        [NotMapped]
        public long IDTipoInsatisfacaoDescricao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("INDISPONIBILIDADEDEESTOQUE")]
        public int IndisponibilidadeDeEstoque { get; set; }
        [Column("PRECOCONCORRENTE")]
        public decimal PrecoConcorrente { get; set; }
        [Column("PRETENDECOMPRARNOFUTURO")]
        public string PretendeComprarNoFuturo { get; set; }
        [Column("PROGRAMARALERTA")]
        public string ProgramarAlerta { get; set; }
        [Column("TEMPOMES")]
        public string TempoMes { get; set; }
    }
}
