namespace CRM.Entidades.container
{
    public class ContainerAtividadeVistoriaDetalhe
    {
    }
}
