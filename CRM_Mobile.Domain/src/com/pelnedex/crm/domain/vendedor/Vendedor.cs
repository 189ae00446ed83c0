using System;
using SQLite;

namespace com.pelnedex.crm.domain.vendedor
{
    /// <summary>
    /// The logged-in user as salesperson: what the order screens allow and the fixed payment terms.
    /// </summary>
    public class Vendedor
    {
        [PrimaryKey, Column("IDUSUARIO")]
        public long idUsuario { get; set; }

        [Column("LOGIN")]
        public string login { get; set; }

        [Column("USUARIO")]
        public string usuario { get; set; }

        [Column("IDGRUPOEMPRESARIAL")]
        public long? idGrupoEmpresarial { get; set; }

        [Column("IDPROFISSAO")]
        public long? idProfissao { get; set; }

        [Column("DESCRICAO_PROFISSAO")]
        public string descricao_profissao { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime? dataInicioVigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime? dataFimVigencia { get; set; }

        [Column("DATAINICIOVIGENCIAVENDEDOR")]
        public DateTime? dataInicioVigenciaVendedor { get; set; }

        [Column("DATAFIMVIGENCIAVENDEDOR")]
        public DateTime? dataFimVigenciaVendedor { get; set; }

        [Column("ALTERAFRETE")]
        public bool alteraFrete { get; set; }

        [Column("VENDEPRODUTOSEMPRECO")]
        public bool vendeProdutoSemPreco { get; set; }

        [Column("CONSULTAESTOQUE")]
        public bool consultaEstoque { get; set; }

        [Column("CONSULTAESTOQUETABELAPRECOESTOQUE")]
        public bool consultaEstoqueTabelaPrecoEstoque { get; set; }

        [Column("CONDICAODEPAGAMENTOFIXA")]
        public bool condicaoDePagamentoFixa { get; set; }

        [Column("IDCONDICAODEPAGAMENTO")]
        public long? idCondicaoDePagamento { get; set; }

        [Column("CONDICAODEPAGAMENTO_CODIGO")]
        public string condicaoDePagamentoCodigo { get; set; }

        [Column("CONDICAODEPAGAMENTO_DESCRICAO")]
        public string condicaoDePagamentoDescricao { get; set; }

        [Column("CONDICAODEPAGAMENTO_NUMEROPARCELASFIXO")]
        public string condicaoDePagamentoNumeroParcelasFixo { get; set; }

        [Column("CONDICAODEPAGAMENTO_PRAZOMAXIMO")]
        public string condicaoDePagamentoPrazoMaximo { get; set; }

        [Column("CONDICAODEPAGAMENTO_TOLERANCIADIASDEVENCIMENTO")]
        public string condicaoDePagamentoToleranciaDiasDeVencimento { get; set; }

        [Column("DOCUMENTOCOBRANCAFIXO")]
        public bool documentoCobrancaFixo { get; set; }

        [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long? idTipoDocumentoCobranca { get; set; }

        [Column("VALORPARCELASFIXO")]
        public decimal? valorParcelasFixo { get; set; }

        [Column("PERCENTUALCORRECAO")]
        public decimal? percentualCorrecao { get; set; }

        [Column("DESCONTODEANTECIPACAO")]
        public decimal? descontoDeAntecipacao { get; set; }

        [Column("ACRESCIMODEPOSTERGACAO")]
        public decimal? acrescimoDePostergacao { get; set; }

        [Column("CALCULOCOMPOSTOANTECIPACAO")]
        public bool calculoCompostoAntecipacao { get; set; }

        [Column("CALCULOCOMPOSTOPOSTERGACAO")]
        public bool calculoCompostoPostergacao { get; set; }
    }
}
