using System;

namespace CRM.Entidades.container.AprovacaoReembolsoDespesas
{
    public class ContainerAprovacaoReembolsoDespesasListagem
    {
        public long? IDSOLICITACAOREEMBOLSO { get; set; }
        public DateTime? DATAATIVIDADE { get; set; }
        public long IDSOLICITANTE { get; set; }
        public string SOLICITANTENOME { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string PARCEIRONOME { get; set; }
        public long IDATIVIDADE { get; set; }
        public string ATIVIDADEDESCRICAO { get; set; }
        public int? SITUACAO { get; set; }
        public decimal? INVESTIMENTOTOTAL { get; set; }
        public string ERROINTEGRACAO { get; set; }
    }
}
