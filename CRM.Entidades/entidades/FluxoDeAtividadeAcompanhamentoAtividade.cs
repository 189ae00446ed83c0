using CRM.Entidades.enums;

namespace CRM.Entidades.entidades
{
    public class FluxoDeAtividadeAcompanhamentoAtividade
    {
        private string chave, tabela;

        public FluxoDeAtividadeEtapaAtividadeAtividade Atividade { get; set; }
        /// <summary>The link table's column holding the record's id: the one set, else the activity's.</summary>
        public string Chave { get => string.IsNullOrEmpty(chave) ? TabelaDeVinculo(Atividade).Chave : chave; set => chave = value; }
        public long IDChave { get; set; }
        public long IDFluxoDeAtividadeAcompanhamento { get; set; }
        public long IDFluxoDeAtividadeEtapa { get; set; }
        public long IDSafra { get; set; }
        public long? IDTalhaoFisico { get; set; }
        public long IDVariedade { get; set; }
        public long IDVinculoImobiliario { get; set; }
        public FluxoDeAtividadeEtapaAtividadeModulo Modulo { get; set; }
        /// <summary>The flow's link table: the one set, else the activity's (null for an activity with none).</summary>
        public string Tabela { get => string.IsNullOrEmpty(tabela) ? TabelaDeVinculo(Atividade).Tabela : tabela; set => tabela = value; }

        /// <summary>The link table of each activity kind and the column holding the record's id.</summary>
        private static (string Tabela, string Chave) TabelaDeVinculo(FluxoDeAtividadeEtapaAtividadeAtividade Atividade)
        {
            switch (Atividade.ToString().ToUpperInvariant())
            {
                case "SERVICO":
                case "SERVICOATENDIMENTO": return ("FLUXODEATIVIDADEACOMPANHAMENTOSERVICO", "IDSERVICO");
                case "VISTORIA": return ("FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA", "IDVISTORIA");
                case "RECOMENDACAO":
                case "RECOMENDAR": return ("FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO", "IDRECOMENDACAO");
                case "PLANTIO":
                case "PLANTIOCOLHEITA": return ("FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO", "IDPLANTIO");
                case "COLHEITA":
                case "FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA": return ("FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA", "IDCOLHEITA");
                case "PREPLANTIO": return ("FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO", "IDPREPLANTIO");
                case "OCORRENCIA":
                case "OCORRENCIAIDENTIFICADA": return ("FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA", "IDOCORRENCIAIDENTIFICADA");
                default: return (null, null);
            }
        }
    }
}
