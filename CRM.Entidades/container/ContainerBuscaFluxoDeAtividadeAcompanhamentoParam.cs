namespace CRM.Entidades.container
{
    public class ContainerBuscaFluxoDeAtividadeAcompanhamentoParam
    {
    }
}
