namespace CRM.Entidades.container
{
    public class ContainerConsultaEscoamento
    {
    }
}
