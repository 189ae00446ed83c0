namespace CRM.Entidades.container
{
    public class ContainerBuscaSaldoEstoqueParam
    {
    }
}
