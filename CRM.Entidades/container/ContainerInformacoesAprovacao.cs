using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerInformacoesAprovacao
    {
        public List<ContainerInformacoesAprovacaoEtapa> InformacoesEtapa { get; set; }
        public string DataHoraAprovacao { get; set; }
        public string Situacao { get; set; }
    }
}
