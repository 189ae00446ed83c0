namespace CRM.Entidades.container
{
    public class ContainerConsultaOrdemServicoVeterinariaParam
    {
        public long? IDFilial { get; set; }
        public string PeriodoFinal { get; set; }
        public long? IDParceiro { get; set; }
        public long IDConsultor { get; set; }
        public string PeriodoInicial { get; set; }
    }
}
