namespace CRM.Entidades.container
{
    public class ContainerConsultaEscoamentoParceiro
    {
    }
}
