using CRM.Entidades.enums;

namespace CRM.Entidades.container
{
    public class ContainerRelatorioCampoDemonstrativoAvaliacoes
    {
        public long? IDQUESTIONARIOGERAL { get; set; }
        public string QUESTIONARIO_DESCRICAO { get; set; }
        public QuestionarioGeralQuestaoTipoOpcao TIPOOPCAO { get; set; }
        public string QUESTAO { get; set; }
        public long IDQUESTIONARIOGERALAPLICADORESPOSTA { get; set; }
        public string RESPOSTA { get; set; }
        public string LINHA { get; set; }
        public string COLUNA { get; set; }
        public string ORDEM_COLUNA { get; set; }
        public string ORDEM_LINHA { get; set; }
        public long? IDQUESTIONARIOGERALQUESTAO { get; set; }
        public string MULTIPLASOPCOES { get; set; }
        public string STATUSAVALIACAO { get; set; }
        public int? ORDEM { get; set; }
    }
}
