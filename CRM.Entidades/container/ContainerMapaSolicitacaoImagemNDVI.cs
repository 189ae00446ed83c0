namespace CRM.Entidades.container
{
    public class ContainerMapaSolicitacaoImagemNDVI
    {
    }
}
