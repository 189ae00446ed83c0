namespace CRM.Entidades.container
{
    public class ContainerBuscaSaldoEstoque
    {
    }
}
