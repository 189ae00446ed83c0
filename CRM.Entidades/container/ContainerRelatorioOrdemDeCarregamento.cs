namespace CRM.Entidades.container
{
    public class ContainerRelatorioOrdemDeCarregamento
    {
    }
}
