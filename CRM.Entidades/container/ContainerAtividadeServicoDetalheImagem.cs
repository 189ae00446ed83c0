namespace CRM.Entidades.container
{
    public class ContainerAtividadeServicoDetalheImagem
    {
    }
}
