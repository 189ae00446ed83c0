using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEMOTIVONAOFECHAMENTO")]
    public class OportunidadeMotivoNaoFechamento : SyncEntity
    {
        public OportunidadeMotivoNaoFechamento() { }

        /// <summary>
        /// A reason with every field given, in the order the opportunity screen passes them; an
        /// id not given is stored as 0.
        /// </summary>
        public OportunidadeMotivoNaoFechamento(long? idBancoCooperativa, long? idDepartamentoGeradorInsatisfacao, long? idDiferencialCondicaoDePagamento,
                                               long? idEmpresaconcorrente, long? idGRupo, long? idMarca, long? idMotivoDesistencia, long idOportunidade,
                                               long idOportunidadeMotivo, long idOportunidadeMotivoNaoFechamento, long? idOrigemCompra, long? idProduto,
                                               long? idTipoIndeferimentoCredito, long? idTipoInsatisfacao, string descricaoMotivoNaoFechamento,
                                               bool comprouDaConcorrencia, int? ano, int indisponibilidadeDeEstoque, decimal? precoConcorrente,
                                               bool pretendeComprarNoFuturo, bool programarAlerta, int? tempoMes, long? idProdutoConcorrente)
        {
            IDBancoCooperativa = idBancoCooperativa ?? 0;
            IDDepartamentoGeradorInsatisfacao = idDepartamentoGeradorInsatisfacao ?? 0;
            IDDiferencialCondicaoDePagamento = idDiferencialCondicaoDePagamento ?? 0;
            IDEmpresaconcorrente = idEmpresaconcorrente ?? 0;
            IDGRupo = idGRupo ?? 0;
            IDMarca = idMarca ?? 0;
            IDMotivoDesistencia = idMotivoDesistencia ?? 0;
            IDOportunidade = idOportunidade;
            IDOportunidadeMotivo = idOportunidadeMotivo;
            IDOportunidadeMotivoNaoFechamento = idOportunidadeMotivoNaoFechamento;
            IDOrigemCompra = idOrigemCompra ?? 0;
            IDProduto = idProduto ?? 0;
            IDTipoIndeferimentoCredito = idTipoIndeferimentoCredito ?? 0;
            IDTipoInsatisfacao = idTipoInsatisfacao ?? 0;
            DescricaoMotivoNaoFechamento = descricaoMotivoNaoFechamento;
            ComprouDaConcorrencia = comprouDaConcorrencia;
            Ano = ano;
            IndisponibilidadeDeEstoque = indisponibilidadeDeEstoque;
            PrecoConcorrente = precoConcorrente ?? 0;
            PretendeComprarNoFuturo = pretendeComprarNoFuturo;
            ProgramarAlerta = programarAlerta;
            TempoMes = tempoMes;
            IDProdutoConcorrente = idProdutoConcorrente ?? 0;
        }

        [Key] [Column("IDOPORTUNIDADEMOTIVONAOFECHAMENTO")]
        public long IDOportunidadeMotivoNaoFechamento { get; set; }
        [Column("ANO")]
        public int? Ano { get; set; }
        [Column("COMPROUDACONCORRENCIA")]
        public bool ComprouDaConcorrencia { get; set; }
        [Column("DESCRICAOMOTIVONAOFECHAMENTO")]
        public string DescricaoMotivoNaoFechamento { get; set; }
        [Column("IDBANCOCOOPERATIVA")]
        public long IDBancoCooperativa { get; set; }
        [NotMapped]
        public string IDBancoCooperativaDescricao { get; set; }
        [Column("IDDEPARTAMENTOGERADORINSATISFACAO")]
        public long IDDepartamentoGeradorInsatisfacao { get; set; }
        [NotMapped]
        public string IDDepartamentoGeradorInsatisfacaoDescricao { get; set; }
        [Column("IDDIFERENCIALCONDICAODEPAGAMENTO")]
        public long IDDiferencialCondicaoDePagamento { get; set; }
        [NotMapped]
        public string IDDiferencialCondicaoDePagamentoDescricao { get; set; }
        [Column("IDEMPRESACONCORRENTE")]
        public long IDEmpresaconcorrente { get; set; }
        [NotMapped]
        public string IDEmpresaconcorrenteDescricao { get; set; }
        [Column("IDGRUPO")]
        public long IDGRupo { get; set; }
        [NotMapped]
        public string IDGRupoDescricao { get; set; }
        [Column("IDMARCA")]
        public long IDMarca { get; set; }
        [NotMapped]
        public string IDMarcaDescricao { get; set; }
        [Column("IDMOTIVODESISTENCIA")]
        public long IDMotivoDesistencia { get; set; }
        [NotMapped]
        public string IDMotivoDesistenciaDescricao { get; set; }
        [Column("IDOPORTUNIDADE")]
        public long IDOportunidade { get; set; }
        [Column("IDOPORTUNIDADEMOTIVO")]
        public long IDOportunidadeMotivo { get; set; }
        [NotMapped]
        public string IDOportunidadeMotivoDescricao { get; set; }
        [Column("IDORIGEMCOMPRA")]
        public long IDOrigemCompra { get; set; }
        [NotMapped]
        public string IDOrigemCompraDescricao { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDPRODUTOCONCORRENTE")]
        public long IDProdutoConcorrente { get; set; }
        [NotMapped]
        public string IDProdutoConcorrenteDescricao { get; set; }
        [NotMapped]
        public string IDProdutoDescricao { get; set; }
        [Column("IDTIPOINDEFERIMENTOCREDITO")]
        public long IDTipoIndeferimentoCredito { get; set; }
        [NotMapped]
        public string IDTipoIndeferimentoCreditoDescricao { get; set; }
        [Column("IDTIPOINSATISFACAO")]
        public long IDTipoInsatisfacao { get; set; }
        [NotMapped]
        public string IDTipoInsatisfacaoDescricao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("INDISPONIBILIDADEDEESTOQUE")]
        public int IndisponibilidadeDeEstoque { get; set; }
        [Column("PRECOCONCORRENTE")]
        public decimal PrecoConcorrente { get; set; }
        [Column("PRETENDECOMPRARNOFUTURO")]
        public bool PretendeComprarNoFuturo { get; set; }
        [Column("PROGRAMARALERTA")]
        public bool ProgramarAlerta { get; set; }
        [Column("TEMPOMES")]
        public int? TempoMes { get; set; }
    }
}
