/*
 * Maps one product line of a Solicitacao with batch, manufacture date, quantities, disposal text,
 * invoice number and packaging, and declares SolicitacaoSeguidor, an unmapped record tying a user
 * and a feedback flag to a Solicitacao.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.solicitacaoproduto
{
    public class SolicitacaoProduto
    {
        /// <summary>
        /// Defaults to -1 until a row or caller supplies the key.
        /// </summary>
        [ColumnAttribute("IDSOLICITACAOPRODUTO")]
        public long IDSolicitacaoProduto { get; set; } = -1;


        [ColumnAttribute("IDSOLICITACAO")]
        public long IDSolicitacao { get; set; }

        [ColumnAttribute("IDPRODUTO")]
        public long IDProduto { get; set; }

        [ColumnAttribute("LOTE")]
        public string Lote { get; set; }

        [ColumnAttribute("DATAFABRICACAO")]
        public DateTime? DataFabricacao { get; set; }

        /// <summary>
        /// Quantidade and QuantidadeFracao are both nullable, so a line may carry either, both or
        /// neither.
        /// </summary>
        [ColumnAttribute("QUANTIDADE")]
        public decimal? Quantidade { get; set; }

        [ColumnAttribute("DISPOSICAOIMEDIATA")]
        public string DisposicaoImediata { get; set; }

        [ColumnAttribute("NUMERONOTAFISCAL")]
        public string NumeroNotaFiscal { get; set; }

        [ColumnAttribute("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }

        [ColumnAttribute("NOMEPRODUTO")]
        public string NomeProduto { get; set; }

        [ColumnAttribute("EMBALAGEM")]
        public string Embalagem { get; set; }

        [ColumnAttribute("QUANTIDADEFRACAO")]
        public decimal? QuantidadeFracao { get; set; }

    }

    public class SolicitacaoSeguidor
    {
        public long IDSolicitacaoSeguidor { get; set; } = -1;
        public long IDSolicitacao { get; set; }
        /// <summary>
        /// Feedback is a bool here, while SolicitacaoNota.Feedback is a nullable int.
        /// </summary>
        public Boolean Feedback { get; set; }
        public long IDUsuario { get; set; }
        public string NomeUsuario { get; set; }
        public DateTime DataHoraCadastro { get; set; }
    }
}
