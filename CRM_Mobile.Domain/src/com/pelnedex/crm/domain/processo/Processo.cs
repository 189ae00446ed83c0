/*
 * Defines a process and two kinds of margin ranges tied to a process stage, one per price table
 * and one per product class. Each range has a start and end bound plus a validity period. The
 * ranges carry IDEtapaProcesso, not a process id. Processo itself holds many decimal switch
 * columns and a few optional ids.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.processo
{
    public class FaixaMargemTabelaDePreco
    {
        /// <summary>
        /// Both range classes start their key at -1 until one is assigned.
        /// </summary>
        [PrimaryKey]
        [Column("IDFAIXAMARGEMTABELADEPRECO")]
        public long IDFaixaMargemTabelaDePreco { get; set; } = -1;

        [Column("IDETAPAPROCESSO")]
        public long IDEtapaProcesso { get; set; }

        [Column("IDTABELADEPRECO")]
        public long IDTabelaDePreco { get; set; }

        /// <summary>
        /// FaixaInicial and FaixaFinal give the lower and upper bounds; for example 10 and 20
        /// describe margins from 10 to 20.
        /// </summary>
        [Column("FAIXAINICIAL")]
        public decimal FaixaInicial { get; set; }

        [Column("FAIXAFINAL")]
        public decimal FaixaFinal { get; set; }

        /// <summary>
        /// Both validity dates are non-nullable DateTime, so an unset end reads as
        /// DateTime.MinValue.
        /// </summary>
        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataIniciovigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime DataFimvigencia { get; set; }        
    }

    /// <summary>
    /// Same shape as FaixaMargemTabelaDePreco, but keyed by IDClasseDeProduto instead of
    /// IDTabelaDePreco.
    /// </summary>
    public class FaixaMargemSubGrupoProduto
    {
        [PrimaryKey]
        [Column("IDFAIXAMARGEMSUBGRUPOPRODUTO")]
        public long IDFaixaMargemSubGrupoProduto { get; set; } = -1;

        [Column("IDETAPAPROCESSO")]
        public long IDEtapaProcesso { get; set; }

        [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }

        [Column("FAIXAINICIAL")]
        public decimal FaixaInicial { get; set; }

        [Column("FAIXAFINAL")]
        public decimal FaixaFinal { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataIniciovigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime DataFimvigencia { get; set; }        
    }

    public class Processo
    {
        /// <summary>
        /// Starts at -1 until a key is assigned.
        /// </summary>
        [PrimaryKey]
        [Column("IDPROCESSO")]
        public long Idprocesso { get; set; } = -1;

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Codigo, Processodesconto and Menorfaixadescontovigente are nullable decimals and may be
        /// absent, while the other decimal columns read 0 when unset.
        /// </summary>
        [Column("CODIGO")]
        public decimal? Codigo { get; set; }

        [Column("ATIVO")]
        public decimal Ativo { get; set; }

        [Column("IDTIPONEGOCIACAOAPROVACAODIRETA")]
        public long? Idtiponegociacaoaprovacaodireta { get; set; }

        [Column("PROCESSODESCONTO")]
        public decimal? Processodesconto { get; set; }

        [Column("PROCESSOFAIXADESCONTO")]
        public decimal Processofaixadesconto { get; set; }

        [Column("PROCESSODESCONTOEDADOSCADASTRAIS")]
        public decimal ProcessoDescontoEDadosCadastrais { get; set; }

        [Column("PROCESSOFAIXALIMITE")]
        public decimal Processofaixalimite { get; set; }

        [Column("PROCESSOEDICAOFAIXACOMISSAO")]
        public decimal Processoedicaofaixacomissao { get; set; }

        [Column("PROCESSOAPROVACAOFAIXACOMISSAO")]
        public decimal Processoaprovacaofaixacomissao { get; set; }

        [Column("PROCESSOFAIXACOMISSAO")]
        public decimal Processofaixacomissao { get; set; }

        [Column("PROCESSOFAIXADESCONTOGERAL")]
        public decimal ProcessofaixadescontoGeral { get; set; }

        [Column("PROCESSOFAIXADESCONTOSUBGRUPO")]
        public decimal ProcessofaixadescontoSubGrupo { get; set; }

        [Column("MENORFAIXADESCONTOVIGENTE")]
        public decimal? Menorfaixadescontovigente { get; set; }

        /// <summary>
        /// DataValidade is an int, not a DateTime, as are LocalRestrito and PrecoAlvo.
        /// </summary>
        [Column("DATAVALIDADE")]
        public int DataValidade { get; set; }

        [Column("LOCALRESTRITO")]
        public int LocalRestrito { get; set; }

        [Column("PRECOALVO")]
        public int PrecoAlvo { get; set; }

        [Column("PROCESSOFAIXAMARGEMSUBGRUPO")]
        public decimal ProcessoFaixaMargemSubGrupo { get; set; }

        [Column("PROCESSOFAIXAMARGEMTABELADEPRECO")]
        public decimal ProcessoFaixaMargemTabelaDePreco { get; set; }

        /// <summary>
        /// Held as a decimal, unlike the long ids above.
        /// </summary>
        [Column("IDPOTENCIALFATURAMENTOANUAL")]
        public decimal idpotencialfaturamentoanual { get; set; }

    }
}
