namespace CRM.Entidades.container
{
    public class ContainerConsultaEscoamentoPeriodo
    {
        public string Periodo { get; set; }
        public long? IDEscoamentoParceiro { get; set; }
    }
}
