namespace CRM.Entidades.container
{
    public class ContainerExibirMargemParam
    {
    }
}
