namespace CRM.Entidades.container
{
    public class ContainerBuscaClassesDeServicos
    {
    }
}
