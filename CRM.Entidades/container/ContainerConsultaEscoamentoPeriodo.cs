namespace CRM.Entidades.container
{
    public class ContainerConsultaEscoamentoPeriodo
    {
    }
}
