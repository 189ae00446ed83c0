using System;

namespace CRM.Entidades.container
{
    public class ContainerAvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao
    {
        public long? IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA { get; set; }
        public long? IDQUESTIONARIOGERALAPLICADO { get; set; }
        public long IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO { get; set; }
        public string JUSTIFICATIVA { get; set; }
        public string DADOSCORRECAO { get; set; }
        public DateTime? DATAHORA { get; set; }
        public long? IDUSUARIO { get; set; }
        public int? SITUACAO { get; set; }
        public string MOTIVO { get; set; }
        public string PAPELPROCESSODESCRICAO { get; set; }
    }
}
