namespace CRM.Entidades.container
{
    public class ContainerFechamentoSafraPropriedade
    {
    }
}
