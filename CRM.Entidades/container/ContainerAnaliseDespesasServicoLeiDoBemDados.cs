namespace CRM.Entidades.container
{
    public class ContainerAnaliseDespesasServicoLeiDoBemDados
    {
    }
}
