namespace CRM.Entidades.container
{
    public class ContainerBuscaSaldoEstoqueFilial
    {
    }
}
