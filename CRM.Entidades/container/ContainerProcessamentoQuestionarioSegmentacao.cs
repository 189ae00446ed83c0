namespace CRM.Entidades.container
{
    public class ContainerProcessamentoQuestionarioSegmentacao
    {
        public long? IDCONFIGURADORSEGMENTACAO { get; set; }
        public string PERIODO { get; set; }
        public string DESCRICAOCONFIGURADOR { get; set; }
        public int PERFILSEGMENTACAO { get; set; }
        public int? TIPOSEGMENTACAO { get; set; }
        public long? IDQUESTIONARIOGERAL { get; set; }
        public long? IDPARCEIRO { get; set; }
        public int? ORDEM { get; set; }
        public string DESCRICAOQUESTAO { get; set; }
        public decimal? PESO { get; set; }
        public string DESCRICAOOPCAO { get; set; }
        public string PONTUACAO { get; set; }
        public long IDUSUARIOQUESTIONARIOGERALAPLICADO { get; set; }
        public long IDQUESTIONARIOGERALAPLICADORESPOSTA { get; set; }
        public long? IDQUESTIONARIOGERALAPLICADO { get; set; }
        public long? IDQUESTIONARIOGERALQUESTAO { get; set; }
        public long? IDQUESTIONARIOGERALQUESTAOOPCAO { get; set; }
        public string PROCESSADO { get; set; }
        public long IDSEGMENTACAOQUESTIONARIOPARCEIRO { get; set; }
    }
}
