namespace CRM.Entidades.container
{
    public class ContainerAtividadesAtendimento
    {
    }
}
