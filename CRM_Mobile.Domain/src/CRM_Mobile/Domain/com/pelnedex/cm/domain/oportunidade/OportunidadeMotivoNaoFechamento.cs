/*
 * A plain holder without sqlite-net attributes. The full constructor copies its 23 arguments onto
 * like-named properties, and the parameterless one leaves every property at its default. A second
 * group of string properties holds a description beside each id. Besides the key, IDOportunidade,
 * IDOportunidadeMotivo and IDUsuarioCadastro are the only non-nullable ids, so all the others can
 * hold null.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade
{
    public class OportunidadeMotivoNaoFechamento
    {
        /// <summary>
        /// Keeps IDOportunidadeMotivoNaoFechamento at -1 and every other value at its type default,
        /// leaving callers to set properties one by one.
        /// </summary>
        public OportunidadeMotivoNaoFechamento() { }

        /// <summary>
        /// A reason with every field given, in the order the opportunity screen passes them.
        /// </summary>
        public OportunidadeMotivoNaoFechamento(long? idBancoCooperativa, long? idDepartamentoGeradorInsatisfacao, long? idDiferencialCondicaoDePagamento,
                                               long? idEmpresaconcorrente, long? idGRupo, long? idMarca, long? idMotivoDesistencia, long idOportunidade,
                                               long idOportunidadeMotivo, long idOportunidadeMotivoNaoFechamento, long? idOrigemCompra, long? idProduto,
                                               long? idTipoIndeferimentoCredito, long? idTipoInsatisfacao, string descricaoMotivoNaoFechamento,
                                               bool comprouDaConcorrencia, int? ano, int indisponibilidadeDeEstoque, decimal? precoConcorrente,
                                               bool pretendeComprarNoFuturo, bool programarAlerta, int? tempoMes, long? idProdutoConcorrente)
        {
            // Parameters come in an order unlike the property order (IDBancoCooperativa first,
            // IDProdutoConcorrente last). Many share the type long?, so a positional call with two
            // of them swapped still compiles and stores each value in the wrong property.
            IDBancoCooperativa = idBancoCooperativa;
            IDDepartamentoGeradorInsatisfacao = idDepartamentoGeradorInsatisfacao;
            IDDiferencialCondicaoDePagamento = idDiferencialCondicaoDePagamento;
            IDEmpresaconcorrente = idEmpresaconcorrente;
            IDGRupo = idGRupo;
            IDMarca = idMarca;
            IDMotivoDesistencia = idMotivoDesistencia;
            IDOportunidade = idOportunidade;
            IDOportunidadeMotivo = idOportunidadeMotivo;
            // The passed key replaces the -1 initializer, so a caller passing 0 gets 0, not the -1
            // the parameterless form keeps.
            IDOportunidadeMotivoNaoFechamento = idOportunidadeMotivoNaoFechamento;
            IDOrigemCompra = idOrigemCompra;
            IDProduto = idProduto;
            IDTipoIndeferimentoCredito = idTipoIndeferimentoCredito;
            IDTipoInsatisfacao = idTipoInsatisfacao;
            DescricaoMotivoNaoFechamento = descricaoMotivoNaoFechamento;
            ComprouDaConcorrencia = comprouDaConcorrencia;
            Ano = ano;
            // IndisponibilidadeDeEstoque is a plain int while Ano and TempoMes are int?, so only
            // those two can arrive as null.
            IndisponibilidadeDeEstoque = indisponibilidadeDeEstoque;
            PrecoConcorrente = precoConcorrente;
            PretendeComprarNoFuturo = pretendeComprarNoFuturo;
            ProgramarAlerta = programarAlerta;
            TempoMes = tempoMes;
            // IDUsuarioCadastro, DataHoraCadastro and every description property are not
            // parameters, so after this constructor they stay at 0, DateTime.MinValue and null
            // until set separately.
            IDProdutoConcorrente = idProdutoConcorrente;
        }

        public long IDOportunidadeMotivoNaoFechamento { get; set; } = -1;
        public long IDOportunidade { get; set; }
        public long IDOportunidadeMotivo { get; set; }
        public string DescricaoMotivoNaoFechamento { get; set; }
        public long? IDGRupo { get; set; }
        public long? IDMarca { get; set; }
        public long? IDProduto { get; set; }
        public bool ComprouDaConcorrencia { get; set; }
        public long? IDEmpresaconcorrente { get; set; }
        public decimal? PrecoConcorrente { get; set; }
        public int IndisponibilidadeDeEstoque { get; set; }
        public long? IDOrigemCompra { get; set; }
        public int? Ano { get; set; }
        public long? IDDiferencialCondicaoDePagamento { get; set; }
        public long? IDMotivoDesistencia { get; set; }
        public bool PretendeComprarNoFuturo { get; set; }
        public int? TempoMes { get; set; }
        public bool ProgramarAlerta { get; set; }
        public long? IDTipoInsatisfacao { get; set; }
        public long? IDDepartamentoGeradorInsatisfacao { get; set; }
        public long? IDTipoIndeferimentoCredito { get; set; }
        public long? IDBancoCooperativa { get; set; }
        public long IDUsuarioCadastro { get; set; }
        public DateTime DataHoraCadastro { get; set; }
        public long? IDProdutoConcorrente { get; set; }

        #region CamposEnviadosPelaAPI

        /// <summary>
        /// Neither constructor sets these strings. Each pairs with the id of the same stem, such as
        /// IDMarcaDescricao beside IDMarca, and nothing here checks that the two agree.
        /// </summary>
        public string IDOportunidadeMotivoDescricao { get; set; }
        public string IDGRupoDescricao { get; set; }
        public string IDMarcaDescricao { get; set; }
        public string IDProdutoDescricao { get; set; }
        public string IDEmpresaconcorrenteDescricao { get; set; }
        public string IDOrigemCompraDescricao { get; set; }
        public string IDDiferencialCondicaoDePagamentoDescricao { get; set; }
        public string IDMotivoDesistenciaDescricao { get; set; }
        public string IDTipoInsatisfacaoDescricao { get; set; }
        public string IDDepartamentoGeradorInsatisfacaoDescricao { get; set; }
        public string IDTipoIndeferimentoCreditoDescricao { get; set; }
        public string IDBancoCooperativaDescricao { get; set; }
        public string IDProdutoConcorrenteDescricao { get; set; }

        #endregion

    }
}
