namespace CRM.Entidades.container
{
    public class ContainerBuscaAprovacaoPropostaCreditoParam
    {
    }
}
