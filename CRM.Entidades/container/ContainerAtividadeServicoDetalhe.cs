namespace CRM.Entidades.container
{
    public class ContainerAtividadeServicoDetalhe
    {
    }
}
