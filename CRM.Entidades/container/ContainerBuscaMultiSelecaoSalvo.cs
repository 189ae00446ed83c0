namespace CRM.Entidades.container
{
    public class ContainerBuscaMultiSelecaoSalvo
    {
    }
}
