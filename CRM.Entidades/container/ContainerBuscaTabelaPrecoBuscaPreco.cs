namespace CRM.Entidades.container
{
    public class ContainerBuscaTabelaPrecoBuscaPreco
    {
    }
}
