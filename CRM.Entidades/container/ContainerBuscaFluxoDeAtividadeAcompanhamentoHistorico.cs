namespace CRM.Entidades.container
{
    public class ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico
    {
    }
}
