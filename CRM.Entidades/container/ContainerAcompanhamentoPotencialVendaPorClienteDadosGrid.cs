namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoPotencialVendaPorClienteDadosGrid
    {
    }
}
