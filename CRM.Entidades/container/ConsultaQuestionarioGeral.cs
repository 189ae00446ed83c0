using System;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace CRM.Entidades.container
{
    /// <summary>
    /// A general questionnaire as the questionnaire screens list and open it: the model, the
    /// applied one (-1 when none was applied yet), its partner and, for post-sale and invoice
    /// questionnaires, the invoice and visit it comes from.
    /// </summary>
    public class ConsultaQuestionarioGeral
    {
        public long IDQuestionarioGeral { get; set; }
        public long IDQuestionarioGeralAplicado { get; set; } = -1;
        public string DescricaoQuestionarioGeral { get; set; }
        public QuestionarioGeralTipoQuestionario TipoQuestionario { get; set; }
        public string TipoQuestionarioDescricao { get; set; }
        public string Situacao { get; set; }
        public int QntQuestoes { get; set; }
        public DateTime DataSolicitacao { get; set; }
        public int SolicitarAplicacaoApos { get; set; }
        public DateTime? DataHoraCadastro { get; set; }
        public long IDParceiro { get; set; }
        public string NomeParceiro { get; set; }
        public string CodigoParceiro { get; set; }
        public string Email_Parceiro { get; set; }
        public string Filial_Parceiro { get; set; }
        public Parceiro ParceiroEntidade { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public DateTime? DataLocalNotaFiscal { get; set; }
        public DateTime? DataEntrega { get; set; }
        public DateTime? DataFaturamento { get; set; }
        public string ProdutoDescricao { get; set; }
        public decimal? QTDENotaFiscal { get; set; }
        public decimal? ValorUnitario { get; set; }
        public decimal? ValorTotal { get; set; }
        public string Descricao_Servico { get; set; }
        public string DescricaoPerfilSegmentacao { get; set; }
        /// <summary>The post-sale visit the questionnaire comes from (IDAtendimento -1 when none).</summary>
        public Atendimento AtendimentoPosVenda { get; set; } = new Atendimento { IDAtendimento = -1 };
    }
}
