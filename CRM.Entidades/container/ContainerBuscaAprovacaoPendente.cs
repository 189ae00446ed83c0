namespace CRM.Entidades.container
{
    public class ContainerBuscaAprovacaoPendente
    {
    }
}
