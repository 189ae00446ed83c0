namespace CRM.Entidades.container
{
    public class ContainerBuscaFluxoDeAtividadeAcompanhamentoFiltroParam
    {
    }
}
