namespace CRM.Entidades.container
{
    public class ContainerAtividadeVistoriaDetalheImagem
    {
    }
}
