using System;
namespace CRM.Entidades.container
{
    public class ContainerConsultaOrdemServicoVeterinariaParam
    {
        public long? IDFilial { get; set; }
        public DateTime? PeriodoFinal { get; set; }
        public long? IDParceiro { get; set; }
        public long IDConsultor { get; set; }
        public DateTime? PeriodoInicial { get; set; }
    }
}
