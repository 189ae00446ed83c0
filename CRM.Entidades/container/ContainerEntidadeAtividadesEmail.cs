namespace CRM.Entidades.container
{
    public class ContainerEntidadeAtividadesEmail
    {
    }
}
