namespace CRM.Entidades.container
{
    public class ContainerFechamentoSafraBusca
    {
    }
}
