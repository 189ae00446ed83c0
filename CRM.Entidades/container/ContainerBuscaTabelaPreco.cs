namespace CRM.Entidades.container
{
    public class ContainerBuscaTabelaPreco
    {
    }
}
