using System;

namespace CRM.Entidades.container
{
    public class ContainerListaResponderAvaliacaoCampoDemonstrativo
    {
        public string CampoDemonstrativoCodigo { get; set; }
        public string ParceiroNome { get; set; }
        public string UsuarioNome { get; set; }
        public string PropriedadeDescricao { get; set; }
        public string SituacaoDescricao { get; set; }
        public decimal? AreaTotalPropriedade { get; set; }
        public string SafraDescricao { get; set; }
        public DateTime? DataHoraAtualizacao { get; set; }
        public long IDQuestionarioGeralAplicado { get; set; }
        public long IDQuestionarioGeral { get; set; }
        public long IDCampoDemonstrativo { get; set; }
    }
}
